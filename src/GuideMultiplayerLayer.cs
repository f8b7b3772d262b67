/*
 * Multiplayer guide dialog with two modes chosen by the static Show. In hand mode, a copy of the
 * multiplayer navigation button sits over the real one, and only clicking it closes the guide and
 * opens MultiplayerMenu. Without the hand, only a click on the collider closes the guide, after
 * which the guide sequence loop resumes. When the player is not logged in to Facebook, a Facebook
 * button is offered that opens MultiplayerMenu and starts a login behind a wait overlay. The back
 * action opens the exit dialog in both modes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideMultiplayerLayer : BaseLayer
{
    [SerializeField]
    private DialogComponent dialog;
    [SerializeField]
    private Image girl;    
    [SerializeField]
    private Transform button_multiplayer;
    [SerializeField]
    private GuideHandComponent helpHand;
    [SerializeField]
    private Button facebookButton;
    [SerializeField]
    private GameObject facebookButtonObject;
    [SerializeField]
    private Text mainText;

    /// <summary>
    /// True in hand mode. It selects which click handler may close the layer and whether hiding
    /// resumes the guide sequence.
    /// </summary>
    private bool closeOnIcon;

    /// <summary>
    /// Entry point that sets the "multiplayer" guide entry to 9, shows the layer, then positions
    /// the button copy and the hand over NavigationLayer's multiplayer button. The statistics event
    /// carries 0 for hand mode and 1 otherwise.
    /// </summary>
    public static void Show(bool showHand)
    {
		PlayerData.preferences.guides["multiplayer"] = 9;
        GuideMultiplayerLayer guideMultiplayerLayer = BaseLayer.Show<GuideMultiplayerLayer> ();
        Vector2 pos = NavigationLayer.instance.button_Multiplayer.transform.position;
        guideMultiplayerLayer.button_multiplayer.position = pos;
        // The scale is taken from the Profile button, not the Multiplayer button.
        guideMultiplayerLayer.button_multiplayer.localScale = NavigationLayer.instance.button_Profile.transform.localScale;
        guideMultiplayerLayer.helpHand.transform.position = pos;
        if (showHand)
        {
            guideMultiplayerLayer.closeOnIcon = true;
            guideMultiplayerLayer.button_multiplayer.gameObject.SetActive(true);
        } else
        {
            guideMultiplayerLayer.closeOnIcon = false;
            guideMultiplayerLayer.button_multiplayer.gameObject.SetActive(false);
        }
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideMultiplayer, showHand ? 0 : 1);
    }

    protected override void Init()
    {
        depth_level = 50;
    }

    protected override void OnResize()
    {
        mainText.fontSize = DynamicFont.GetFontSizeByAspect(32, 40);
        MetaMenu.instance.RecalcAspectRatioK();
        button_multiplayer.localScale = Vector3.one * MetaMenu.aspect_ratio_k;
    }

    protected override void OnShow()
    {
        OnResize();
        helpHand.gameObject.SetActive(false);
        dialog.gameObject.SetActive(false);
        girl.gameObject.SetActive(false);
        girl.color = new Color(1f,1f,1f, 0f);
        Timer.Add(0.5f, delegate ()
        {
            dialog.gameObject.SetActive(true);
            // The hand appears only in hand mode, and only after the dialog finishes showing.
            dialog.ShowContent(delegate ()
            {
                if (closeOnIcon)
                {
                    helpHand.gameObject.SetActive(true);
                    helpHand.HideHand(1f);
                    helpHand.StartUsualClickAnimation();                    
                }
            });
            girl.gameObject.SetActive(true);
            girl.color = new Color(1f,1f,1f,0f);
            Timer.Add(0.6f, delegate (float anim)
            {
                girl.color = new Color(1f, 1f, 1f, anim);
            },
            delegate()
            {
                girl.color = new Color(1f,1f,1f,1f);
            }
            );
        });
        HandleBackAction();
        // Only the GooglePlay and AmaznStore store names get a new text; with other stores the
        // text is left as it was, and the Facebook controls are hidden either way.
        if (LoginManager.isFacebookLogined)
        {
            if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.GooglePlay)
            {
                mainText.text = Localizations.GetString(LocalizationEnum.annotationGuideMultiplayerAndroid);
            }
            if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.AmaznStore)
            {
                mainText.text = Localizations.GetString(LocalizationEnum.annotationGuideMultiplayerKindle);
            }
            facebookButton.gameObject.SetActive(false);
            facebookButtonObject.SetActive(false);           
        }
        else
        {
            facebookButton.gameObject.SetActive(true);
            facebookButtonObject.SetActive(true);
        }
    }

    protected override void OnFinishHiding()
    {
        // In hand mode the guide sequence is not resumed here, since that path ends by opening
        // MultiplayerMenu.
        if (!closeOnIcon)
        {
            GuideManager.GuidesSequenceLoop();
        }
    }

    /// <summary>
    /// Fades only the girl image and the hand; callers hide the dialog themselves and hide the
    /// layer from its callback.
    /// </summary>
    private void HideAll()
    {
        Timer.Add(0.6f, delegate (float anim)
        {
            girl.color = new Color(1f, 1f, 1f, 1 - anim);
        }, delegate ()
        {
            girl.color = new Color(1f, 1f, 1f, 0f);
        });        
        this.helpHand.StartHidingAnimation();
    }

    /// <summary>
    /// Ignored in hand mode, where only the button copy can close the guide.
    /// </summary>
    public void OnColliderButtonClick()
    {
        if (closeOnIcon)
        {
            return;
        }
        HideAll();        
        dialog.HideContent(delegate ()
        {
            Hide();
        });
    }

    /// <summary>
    /// Ignored outside hand mode.
    /// </summary>
    public void OnMultiplayerButtonClick()
    {
        if (!closeOnIcon)
        {
            return;
        }
        HideAll();
        dialog.HideContent(delegate ()
        {
            Hide();
            BaseMenu.ShowGround<MultiplayerMenu>();
        });
    }

    public override bool OnBackActionApply()
    {
        ExitDialogLayer.ShowExitLayer();
        return true;
    }

        public void OnFacebookButtonClick()
		{
            HideAll();
      dialog.HideContent(delegate ()
      {
      Hide();
      BaseMenu.ShowGround<MultiplayerMenu>();
      // The connect callback is installed before the wait overlay appears and the login starts, so
      // a connect clears the overlay.
      LoginManager.onConnectCallBack = delegate ()
      {
       WaitAsyncOperationLayer.HideIfExist();
      };      
      WaitAsyncOperationLayer waol = BaseLayer.Show<WaitAsyncOperationLayer>();
      // The wait overlay's quad is placed at the fixed position (60, -410, 0).
      waol.SetQuadRectPos(new Vector3(60, -410, 0));            
      FacebookLogic.FacebookLogin(null);
      });
			ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedEquipSkill);
		}
}
