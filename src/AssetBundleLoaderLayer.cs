/*
 * Runs the loading screen shown while content bundles download. It shows a splash, moves the
 * showcase bundles to the front of the download list and builds each matching tab as its bundle
 * finishes. Once the Karl bundle arrives and the progress bar is on, the background fades to black
 * and the tabs play in a fixed loop of fades. Update is a timed state machine over TabState, and
 * DarkenTab and RevealTab share one colour-fade coroutine. That coroutine's flag,
 * isTabTransparentOrChanging, also gates CreateTab and Update's early exit. Most state is static
 * and shared with the static callbacks, which reach scene objects through instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleLoaderLayer : BaseLayer
{
    #region [1] Fields

    /// <summary>
    /// Order of the showcase: Karl, lords, Girl, Monster, KarlSkills, then Endless alternating
    /// skills and monsters; Skills returns to Girl when its panels run out.
    /// </summary>
    private enum TabState
    {
        Start, Karl, lords, Girl, Monster, KarlSkills, Skills, Endless
    };
    public static readonly float[] DESC_SIZE = new float[] { 45f, 55f };

    /// <summary>
    /// Last panel index, not a count: Update moves on only once the index exceeds it, so indices 0
    /// to 9 give ten panels.
    /// </summary>
    private const int lordsCount = 9;
    private const int monstrCount = 9;
    private const int skillsCount = 8; 

    /// <summary>
    /// Set in Init; every static method that touches scene objects dereferences it, so they need
    /// Init to have run.
    /// </summary>
    private static AssetBundleLoaderLayer instance;
    public GirlTabComponent girlTab;
    public KarlTabComponent karlTab;
    public MonstrTabComponent monstrTab;
    public SkillTabComponent skillTab;

    public ProgressBar downloadBar;                 // Полоска хода загрузки

    private static Image backImage;                 // Задний фон
    private static GameObject back;                 // Задний фон
    /// <summary>
    /// True while a fade runs and after a darken leaves the tab black; only a finished reveal
    /// clears it.
    /// </summary>
    private static bool isTabTransparentOrChanging = true;
    private static float loadingPercent = 0f;
    private static TabState tabState = TabState.Start;
    /// <summary>
    /// Seconds each panel stays fully shown before Update starts the next fade.
    /// </summary>
    private static float tabViewTime = 10f;
    private static bool isLocalizationsLoaded = false;
    private static bool isContentStarted = false;
    private static bool isGirlLoaded = false;
    private static bool isTitlesLoaded = false;
    private static bool isSkillsLoaded = false;
    private int tabIndex = 0;
    private int endlessIndex = 0;
    /// <summary>
    /// Counts only while is_tab_showed is true; each reveal callback resets it to 0 and sets the
    /// flag again.
    /// </summary>
    private static float tab_show_timer = 0f;
    private static bool is_tab_showed = false;

    #endregion [1] Fields
    #region [2] Methods
    protected override void Init()
    {
        instance = this;
                    isContentStarted = false;
            isGirlLoaded = false;
            backImage = transform.FindChild("Background").GetComponent<Image>();
            instance = this;
            // Gives BundleManager two hooks: a reorder of the download list and a per-bundle
            // callback that starts building the matching tab.
            BundleManager.changeLoadOrder = SortBundlesForPreloader;
            BundleManager.bundleLoaded = CheckLoadedAtlas;
    }

    protected override void OnShow() {
        OnResize ();
        LoadSplash();
        CheckLocalizations();
    }

    public static void CheckLocalizations() {
        // The static flag keeps localization files from being requested again on later shows of
        // the layer; Update waits for it.
        if (!isLocalizationsLoaded) {
            ServerOperations.PreloadLocalizationFiles(delegate () {
                isLocalizationsLoaded = true;
            }
            );
        }
    }

    private void LoadSplash() {
        backImage.sprite = Resources.Load<Sprite>(@"Splash/" + (BaseFunctions.IsLowRAMDevice() ? @"SvS_andr_splash_vert_fit_low" : @"SvS_andr_splash_vert_fit"));
    }

    protected override void OnFinishHiding () {
        // Drops the splash sprite so UnloadUnusedAssets can free it once the layer has hidden.
        backImage.sprite = null;
        Resources.UnloadUnusedAssets ();

    }
    
    public static void EnableProgressBar()
    {
        if (instance.downloadBar != null)
        {
            // Turning the bar on is also what lets FadeBackground proceed.
            instance.downloadBar.gameObject.SetActive(true);
        }
        GoogleAnalytics.SetScreen("load_bundles_screen");
        
    }

    public static void LoadingProgress(float loadedPercent) {
        if (instance.downloadBar != null) {
            // Label is the rounded percent, e.g. 0.456 gives "46%".
            instance.downloadBar.SetProgressValue(loadedPercent, (loadedPercent * 100f).ToString("###") + "%", 0f, 0f);
        }
        // Kept so Update can stop the tab show once loading passes 99%.
        loadingPercent = loadedPercent;
    }

    public static void CheckLoadedAtlas(string atlas) {
        // Both quality variants of each showcase bundle lead to the same tab builder; other names
        // are ignored.
        switch (atlas) {
        case "newui_girl.hd":
        case "newui_girl.low":
            {
                instance.StartCoroutine (CreateGirlContent());
                break;
            }
        case "newui_karl.hd":
        case "newui_karl.low":
            {
                instance.StartCoroutine (CreateKarlContent());
                break;
            }
        case "newui_titles.hd":
        case "newui_titles.low":
            {
                instance.StartCoroutine (CreateAvatarContent());
                break;
            }
        case "newui_itemicons_skills.hd":
        case "newui_itemicons_skills.low":
            {
                instance.StartCoroutine(CreateSkillsContent());
                break;
            }
        default:
            {
                break;
            }
        }
        
    }

    private static IEnumerator CreateTab(System.Action action) {
		// Waits until a reveal has finished, so a tab is never rebuilt mid-fade or while darkened.
		while (isTabTransparentOrChanging) {
			yield return new WaitForEndOfFrame();
		}
        action.Invoke();
		yield break;
	}

    private static IEnumerator CreateGirlContent () {
        yield return new WaitForSeconds(1f);
        BundleManager.GetAssetBundleAsync("newui_girl",
            new OnFinishLoad(() => {
				// The flag keeps the girl tab from being set up twice when the bundle callback
				// fires more than once.
				if (!isGirlLoaded) {
					instance.girlTab.SetTab ();
					isGirlLoaded = true;
				}
            }
        ));
    }

    private static IEnumerator CreateKarlContent()
    {
        yield return new WaitForSeconds(1f);
        BundleManager.GetAssetBundleAsync("newui_karl", 
            new OnFinishLoad(() => {
				// The first Karl bundle starts the whole showcase; later callbacks are ignored.
				if (!isContentStarted) {
					instance.karlTab.SetTab(0);
					isContentStarted = true;
					instance.StartCoroutine (FadeBackground());
				}
			}
        ));
    }

    private static IEnumerator CreateAvatarContent()
    {
        yield return new WaitForSeconds(5f);
        BundleManager.GetAssetBundleAsync("newui_titles",
            new OnFinishLoad(() => {
                // Skipped when the layer is inactive; the lords tab is filled only after a reveal
                // completes, and then the four showcase bundles are force-unloaded.
                if (!isTitlesLoaded && instance.gameObject.activeSelf)
                {
					instance.StartCoroutine (CreateTab( () => {
						instance.monstrTab.SetLord(0);
						isTitlesLoaded = true;
						UnloadTabBundles ();
					}));
				}
			}
        ));
    }

	private static IEnumerator CreateSkillsContent() {
		// Waits longer than the other builders before fetching the skill icons.
		yield return new WaitForSeconds(10f);
		BundleManager.GetAssetBundleAsync("newui_itemicons_skills",
			new OnFinishLoad(() => {
				if (!isSkillsLoaded && instance.gameObject.activeSelf) {
					instance.StartCoroutine (CreateTab( () => {
						instance.skillTab.SetSkill(0);
						isSkillsLoaded = true;
					}));
				}
			}
		));
	}
	
	/// <summary>
	/// Resets BundleManager's unload counter after forcing the four showcase bundles out and
	/// freeing unused assets.
	/// </summary>
	private static void UnloadTabBundles() {
		BundleManager.ForceUnloadAssetBundle("newui_karl");
		BundleManager.ForceUnloadAssetBundle("newui_girl");
		BundleManager.ForceUnloadAssetBundle("newui_titles");
		BundleManager.ForceUnloadAssetBundle("newui_itemicons_skills");
		Resources.UnloadUnusedAssets();
		BundleManager.unloadedCount = 0;
	}

    private static IEnumerator FadeBackground()
    {
        // Polls once a second until EnableProgressBar has shown the bar; the fade only starts
        // after that.
        while (!instance.downloadBar.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1f);
        }
        float animTime = 1.2f;
        float t = 0f;
        while (t < animTime)
        {
            // Fades white to black over 1.2 s; the colour is then set to black exactly, because
            // the last frame stops short of t = 1.2.
            backImage.color = Color.Lerp(Color.white, Color.black, t / 1.2f);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime;
        }
        backImage.color = Color.black;
		// Puts the Karl tab in view, waits a second, then reveals it over 2.1 s; the reveal
		// callback starts Update's panel timer.
		RenderTab (instance.karlTab.gameObject);
		yield return new WaitForSeconds(1f);
		instance.ChangeTabState (TabState.Karl);
			RevealTab (2.1f, instance.karlTab.gameObject, delegate () {
			is_tab_showed = true;
		});
    }

    void Update () {
        // && binds before ||, so this returns when loading is past 99% with no fade running or a
        // tab darkened, or when localizations are missing, or during a connection problem.
        if (loadingPercent > 0.99f && !isTabTransparentOrChanging || !isLocalizationsLoaded || BundleManager.isConnectionProblem) {
            return;
        }
        if (is_tab_showed) {
            // Clearing is_tab_showed stops the timer until the next reveal callback re-arms it, so
            // only one transition starts per panel.
            if (tab_show_timer > tabViewTime) {
                is_tab_showed = false;
                if (tabState == TabState.Karl) {
                    if (isTitlesLoaded) {
                        // Lords need the titles bundle; until it is ready the Karl tab stays up.
                        DarkenTab(1.7f, karlTab.gameObject, delegate () {
                            karlTab.gameObject.SetActive(false);
                            monstrTab.gameObject.SetActive(true);
                            monstrTab.SetLord(tabIndex);
                            if (tabIndex == 0) {
                                RenderTab(monstrTab.gameObject);
                            }
                            // this != null uses Unity's destroyed-object check, so a reveal is not
                            // started on a destroyed layer.
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, monstrTab.gameObject, delegate () {
                                        ChangeTabState(TabState.lords);
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }
                                      
                            );
							
                        });
                    } else {
                        is_tab_showed = true;
                        // Re-arms one second short of tabViewTime, so the bundle check repeats
                        // about a second later instead of after a full 10 s.
                        tab_show_timer = tabViewTime - 1f;
                    }
                }
                if (tabState == TabState.lords) {
                    DarkenTab(1.7f, monstrTab.gameObject, delegate () {
                        monstrTab.gameObject.SetActive(false);
                        tabIndex++;
                        // After ten lords, tabIndex goes back to 0 and the girl tab follows.
                        if (tabIndex > lordsCount) {
                            tabIndex = 0;
                            girlTab.gameObject.SetActive(true);
                            girlTab.SetTab();
                            RenderTab(girlTab.gameObject);
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, girlTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                        ChangeTabState(TabState.Girl);
                                    });
                                }
                            }
                                      
                            );
                        } else {
                            // Each later lord reuses the tab already placed by RenderTab, so only
                            // its content changes.
                            monstrTab.gameObject.SetActive(true);
                            monstrTab.SetLord(tabIndex);
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, monstrTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }
                                      
                            );
                        }
						
                    });
                }
				// Steps through the skill panels, then returns to the girl tab.
				if (tabState == TabState.Skills) {
					DarkenTab(1.7f, skillTab.gameObject, delegate () {
						skillTab.gameObject.SetActive(false);
						tabIndex++;
						if (tabIndex > skillsCount) {
							tabIndex = 0;
							girlTab.gameObject.SetActive(true);
							girlTab.SetTab();
							RenderTab(girlTab.gameObject);
							Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, girlTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                        ChangeTabState(TabState.Girl);
                                    });
                                }
                                }
                                          
                                );
						}
						else {
							skillTab.gameObject.SetActive(true);
							skillTab.SetSkill(tabIndex);
							Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, skillTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                                }
                                          
                                );
						}
					});
				}
                if (tabState == TabState.Girl) {
                    // Monsters also wait for the titles bundle; tabIndex is already 0 here after
                    // the lords loop reset it.
                    if (isTitlesLoaded) {
                        DarkenTab(1.7f, girlTab.gameObject, delegate () {
                            girlTab.gameObject.SetActive(false);
                            monstrTab.gameObject.SetActive(true);
                            monstrTab.SetMonstr(tabIndex);
                            if (tabIndex == 0) {
                                RenderTab(monstrTab.gameObject);
                            }
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, monstrTab.gameObject, delegate () {
                                        ChangeTabState(TabState.Monster);
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }

                                      
                            );
                        });
                    } else {
                        is_tab_showed = true;
                        tab_show_timer = tabViewTime - 1f;
                    }
                }
				if (tabState == TabState.KarlSkills) {
					// The skills stage waits for the skill icons; until then the Karl tab stays up
					// and is checked again about a second later.
					if (isSkillsLoaded) {
						DarkenTab(1.7f, karlTab.gameObject, delegate () {
							karlTab.gameObject.SetActive(false);
							skillTab.gameObject.SetActive(true);
							skillTab.SetSkill(tabIndex);
							if (tabIndex == 0) {
								RenderTab(skillTab.gameObject);
							}
							Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, skillTab.gameObject, delegate () {
                                        // The first skill panel already belongs to Endless, whose
                                        // counter starts at 0.
                                        ChangeTabState(TabState.Endless);
                                        endlessIndex = 0;
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }

                                          
                                    );
							
						});
					} else {
						is_tab_showed = true;
						tab_show_timer = tabViewTime - 1f;
					}
				}
                if (tabState == TabState.Monster) {
                    DarkenTab(1.7f, monstrTab.gameObject, delegate () {
                        tabIndex++;
                        if (tabIndex > monstrCount) {
                            tabIndex = 0;
                            monstrTab.gameObject.SetActive(false);
                            karlTab.gameObject.SetActive(true);
                            // After ten monsters the Karl tab returns, set up with 1 instead of
                            // the 0 used at start, and leads into KarlSkills.
                            karlTab.SetTab(1);
                            RenderTab(karlTab.gameObject);
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, karlTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                        ChangeTabState(TabState.KarlSkills);
                                    });
                                }
                            }
                                      
                            );
                        } else {
                            monstrTab.SetMonstr(tabIndex);
                            Timer.Add(1f, delegate () {
                                if (this != null) {
                                    RevealTab(2.1f, monstrTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }
                                      
                            );
                        }
                    });
                    

                }
				if (tabState == TabState.Endless) {
					// Even endlessIndex runs the skill panels and odd runs the monsters; each pass
					// ends when tabIndex exceeds that tab's limit.
					bool isSkillsCycle = endlessIndex % 2 ==0;
					DarkenTab(1.7f, isSkillsCycle ? skillTab.gameObject : monstrTab.gameObject, delegate () {
						tabIndex++;
						if (tabIndex > (isSkillsCycle ? skillsCount : monstrCount)) {
							endlessIndex ++;
							if (isSkillsCycle) {
								skillTab.gameObject.SetActive(false);
								monstrTab.gameObject.SetActive(true);
							}
							else {
								skillTab.gameObject.SetActive(true);
								monstrTab.gameObject.SetActive(false);
							}
							// Flips the captured local, so the delayed reveal below shows the
							// newly activated tab, not the one just darkened.
							isSkillsCycle = !isSkillsCycle;
							tabIndex = 0;
							ChangeTabState(TabState.Endless);
						}
						if (isSkillsCycle) {
							skillTab.SetSkill(tabIndex);
						}
						else {
							monstrTab.SetMonstr(tabIndex);
						}

						Timer.Add(1f, delegate () {
                            if (this != null) {
                                if (isSkillsCycle) {
                                    RevealTab(2.1f, skillTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                } else {
                                    RevealTab(2.1f, monstrTab.gameObject, delegate () {
                                        tab_show_timer = 0f;
                                        is_tab_showed = true;
                                    });
                                }
                            }
                                      
                        }
                                  
                        );
					});

				}


            }
            // Advances after the checks, counting only while a panel is fully shown.
            tab_show_timer += Time.deltaTime;
        }
    }

    private static void RevealTab(float animTime, GameObject tab, System.Action callBack) {
        // If the layer is inactive no fade starts and the callback never runs, so the show stops
        // there.
        if (instance.gameObject.activeSelf) {
            ImageLoader[] images = tab.GetComponentsInChildren<ImageLoader>();
            Text[] texts = tab.GetComponentsInChildren<Text>();
            instance.StartCoroutine(TabRevealCoroutine(true, animTime, tab, callBack));
        }
    }

    public void DarkenTab(float animTime, GameObject tab, System.Action callBack) {
        ImageLoader[] images = tab.GetComponentsInChildren<ImageLoader>();
        Text[] texts = tab.GetComponentsInChildren<Text>();
        StartCoroutine(TabRevealCoroutine(false, animTime, tab, callBack));
    }
    
    /// <summary>
    /// Fades images and texts between black and white; a monster tab uses its own image array, and
    /// its first background image fades to or from originalColor instead.
    /// </summary>
    private static IEnumerator TabRevealCoroutine(bool isReveal, float animTime, GameObject tab, System.Action callBack) {
        isTabTransparentOrChanging = true;
        
        Color startColor = isReveal ? Color.black : Color.white;
        Color endColor = isReveal ? Color.white : Color.black;
        Color m_tab_color_end = Color.black;
        Color m_tab_color_start = Color.black;
        ImageLoader[] images = null;
        ImageLoader monstrBack = null;
        Text[] texts = tab.GetComponentsInChildren<Text>();
        MonstrTabComponent m_tab = tab.GetComponent<MonstrTabComponent>();
        if (m_tab != null) {
            images = m_tab.imageArray;
            monstrBack = m_tab.imageBack[0];
            m_tab_color_start = isReveal ? Color.black : m_tab.originalColor;
            m_tab_color_end = isReveal ? m_tab.originalColor : Color.black;
        }
        else {
            images = tab.GetComponentsInChildren<ImageLoader>();
        }
        float tm = 0;
        while (tm < animTime)
        {
        	for (int i = 0; i < images.Length; i++)
            {
                // Linear by elapsed time, e.g. at 1.05 s of 2.1 every colour is halfway.
                images[i].SetImageColor(Color.Lerp(startColor, endColor, tm / animTime));
            }
            if (monstrBack != null) {
                monstrBack.SetImageColor(Color.Lerp(m_tab_color_start, m_tab_color_end, tm / animTime));
            }
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = Color.Lerp(startColor, endColor, tm / animTime);
            }
            yield return new WaitForEndOfFrame();
            tm += Time.deltaTime;
        }
        // Snaps to the end colours, since the last loop pass stops with tm / animTime below 1.
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetImageColor(endColor);
        }
        if (monstrBack != null)
        {
            monstrBack.SetImageColor(m_tab_color_end);
        }
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = endColor;
        }
        // After a reveal the flag clears, which lets CreateTab callbacks run; after a darken it
        // stays true.
        isTabTransparentOrChanging = !isReveal;
        if (callBack != null) {
            callBack();
        }
    }
    
    

    public static void SortBundlesForPreloader() {
        // Bundle names carry the same quality suffix that CheckLoadedAtlas matches.
        string ext = BundleManager.isLowRamDevice ? ".low" : ".hd";
        string lastBundleName = "newui_titles" + ext;
        string lastBundleName2 = "newui_itemicons_skills" + ext;
        string lastBundleName3 = "newui_girl" + ext;
        string lastBundleName4 = "newui_karl" + ext;
        // Each row found is moved to the front in turn, so the list ends as karl, girl, skills,
        // titles, then the rest; a missing row is skipped.
        BundleRow bundle_row = BundleManager.bundleRowsInManifest.Find(delegate (BundleRow row) {
            return row.bundleName == lastBundleName;
        });
        if (bundle_row != null) {
            BundleManager.bundleRowsInManifest.Remove(bundle_row);
            BundleManager.bundleRowsInManifest.Insert(0, bundle_row);
        }
        BundleRow bundle_row2 = BundleManager.bundleRowsInManifest.Find(delegate (BundleRow row) {
            return row.bundleName == lastBundleName2;
        });
        if (bundle_row2 != null) {
            BundleManager.bundleRowsInManifest.Remove(bundle_row2);
            BundleManager.bundleRowsInManifest.Insert(0, bundle_row2);
        }
        BundleRow bundle_row3 = BundleManager.bundleRowsInManifest.Find(delegate (BundleRow row) {
            return row.bundleName == lastBundleName3;
        });
        if (bundle_row3 != null) {
            BundleManager.bundleRowsInManifest.Remove(bundle_row3);
            BundleManager.bundleRowsInManifest.Insert(0, bundle_row3);
        }
        BundleRow bundle_row4 = BundleManager.bundleRowsInManifest.Find(delegate (BundleRow row) {
            return row.bundleName == lastBundleName4;
        });
        if (bundle_row4 != null) {
            BundleManager.bundleRowsInManifest.Remove(bundle_row4);
            BundleManager.bundleRowsInManifest.Insert(0, bundle_row4);
        }
    }

    public static void RenderTab(GameObject tab) {
        RectTransform rt = tab.GetComponent <RectTransform>();
        // Keeps x and sets y to 0, the position a tab is shown at.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, 0f);
    }

    private void ChangeTabState(TabState _state) {
        // tabState is static, so the step of the show is shared across instances of this layer.
        tabState = _state;
    }

    protected override void OnResize() {
        // Monster and skill tabs resize themselves; the girl and Karl descriptions get a font size
        // from DynamicFont based on the screen aspect.
        monstrTab.Resize ();
        skillTab.Resize();
        girlTab.Description.fontSize = DynamicFont.GetFontSizeByAspect(45f, 50f);
        karlTab.Description.fontSize = DynamicFont.GetFontSizeByAspect(45f, 50f);
    }
#endregion [2] Methods
}
