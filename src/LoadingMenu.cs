/*
 * Shows a full-screen loading overlay made of a fading splash sprite, fourteen dark tiles that
 * grow in at staggered times, and a row of five pulsing dots. OpenMenu stores the operation,
 * builds the overlay once through CreateMenu, and then Show plays the opening animation through
 * Timer. When that animation ends, Update's pulse takes over the dots and the stored operation
 * runs. Hide reverses the animation and then deactivates the root. Everything is static except
 * dotAnimationTime, which lives on the one component held in menuObject.
 */
using System;
using UnityEngine;

public class LoadingMenu : MonoBehaviour
{
	public static LoadingMenu menuObject;

	private static UnityEngine.GameObject loadingSprite;

	private static UnityEngine.GameObject loadingBackground;

	public static string interfaceName;

	/// <summary>
	/// Set when Show's animation completes and cleared by Hide; while it is true, Update drives the
	/// dot scales and Hide is allowed to run.
	/// </summary>
	private static bool needDotAnimation;

	/// <summary>
	/// Phase of the dot pulse. Update advances it by 9 per second and wraps it from above 5π back
	/// to -π, which is also where it starts.
	/// </summary>
	private float dotAnimationTime = -3.1415927f;

	private static GameObject[] loadRect;

	/// <summary>
	/// One entry per dot in loadRect. Update keeps each entry between 0.8 and 1.2, and both
	/// animations multiply their dot scale by it.
	/// </summary>
	private static float[] loadSize;

	/// <summary>
	/// Tile i takes its size, position, colour and delay from entry i of rectSize, rectPosition,
	/// colors and startTime, so all five arrays must keep fourteen entries.
	/// </summary>
	private static GameObject[] mapRect;

	/// <summary>
	/// Read only when Show's timer finishes, so a later OpenMenu call made before then replaces the
	/// operation that runs.
	/// </summary>
	public static LoadingMenu.LoadingOperation loadingOperation;

	public static readonly Vector2[] rectSize;

	public static readonly Vector3[] rectPosition;

	public static readonly Color[] colors;

	public static float[] startTime;

	static LoadingMenu()
	{
		LoadingMenu.interfaceName = "LoadingMenu";
		LoadingMenu.needDotAnimation = false;
		LoadingMenu.loadRect = new UnityEngine.GameObject[5];
		LoadingMenu.loadSize = new float[]
		{
			1f,
			1f,
			1f,
			1f,
			1f
		};
		LoadingMenu.mapRect = new UnityEngine.GameObject[14];
		LoadingMenu.rectSize = new Vector2[]
		{
			new Vector2(9.6f, 6.8f),
			new Vector2(4.2f, 4.2f),
			new Vector2(5f, 3.4f),
			new Vector2(6f, 6f),
			new Vector2(7f, 6f),
			new Vector2(7f, 6f),
			new Vector2(10f, 6f),
			new Vector2(6f, 8f),
			new Vector2(6f, 4f),
			new Vector2(4f, 4f),
			new Vector2(5f, 5f),
			new Vector2(6f, 4f),
			new Vector2(3.8f, 4f),
			new Vector2(3.8f, 4f)
		};
		LoadingMenu.rectPosition = new Vector3[]
		{
			new Vector3(0f, 0.4f, -72f),
			new Vector3(5.1f, 2.1f, -72.5f),
			new Vector3(8f, 0.5f, -73.5f),
			new Vector3(6.5f, -5.2f, -72.5f),
			new Vector3(6.3f, -2.2f, -72f),
			new Vector3(10f, -3.5f, -73f),
			new Vector3(1f, -6f, -71f),
			new Vector3(8f, 5f, -72f),
			new Vector3(2f, 5f, -71.5f),
			new Vector3(-2.4f, 5.2f, -73f),
			new Vector3(-6.5f, 3.2f, -73.5f),
			new Vector3(-6.2f, 0f, -71.5f),
			new Vector3(-5f, -3.9f, -71.3f),
			new Vector3(-8f, -3.9f, -71.1f)
		};
		LoadingMenu.colors = new Color[]
		{
			new Color(0f, 0f, 0f),
			new Color(0.051f, 0.051f, 0.051f),
			new Color(0.098f, 0.098f, 0.098f),
			new Color(0.098f, 0.098f, 0.098f),
			new Color(0.074f, 0.074f, 0.074f),
			new Color(0f, 0f, 0f),
			new Color(0.074f, 0.074f, 0.074f),
			new Color(0f, 0f, 0f),
			new Color(0.098f, 0.098f, 0.098f),
			new Color(0.074f, 0.074f, 0.074f),
			new Color(0.051f, 0.051f, 0.051f),
			new Color(0.098f, 0.098f, 0.098f),
			new Color(0.051f, 0.051f, 0.051f),
			new Color(0.074f, 0.074f, 0.074f)
		};
		LoadingMenu.startTime = new float[]
		{
			0f,
			0.8f,
			0.2f,
			0.5f,
			0.9f,
			0.4f,
			0.1f,
			0.2f,
			0.7f,
			0.4f,
			0.3f,
			0.1f,
			0.4f,
			0.5f
		};
	}

	public static void OpenMenu(LoadingMenu.LoadingOperation newOperation)
	{
		LoadingMenu.loadingOperation = newOperation;
		if (LoadingMenu.menuObject == null)
		{
			LoadingMenu.CreateMenu();
		}
		LoadingMenu.OnMenuShowing();
	}

	public static void CreateMenu()
	{
		if (LoadingMenu.menuObject == null)
		{
            UnityEngine.GameObject menuRoot = new UnityEngine.GameObject(LoadingMenu.interfaceName);
			LoadingMenu.menuObject = menuRoot.AddComponent<LoadingMenu>();
            // Sized by getRealSizeX(2) and getRealSizeY(2) and turned into a button whose handler
            // ignores every event.
            UnityEngine.GameObject dummyCollider = new UnityEngine.GameObject("DummyColliderObject");
			ZeroLevelMenu.SetParentAndPosition(menuRoot, dummyCollider, new Vector3(0f, 0f, -75f), false);
			MouseInput.MakeButton(dummyCollider, SpriteCreator.getRealSizeX(2f), SpriteCreator.getRealSizeY(2f), delegate (UnityEngine.GameObject obj, MouseInput.MouseState mouseState)
			{
			});
            UnityEngine.Material spriteMaterial = Resources.Load("Splash/ArenaLoading") as UnityEngine.Material;
			Vector2 spriteSizeByMaterial = SpriteCreator.GetSpriteSizeByMaterial(spriteMaterial);
			LoadingMenu.loadingSprite = SpriteCreator.createTexturedSprite("Loading", spriteSizeByMaterial, spriteMaterial, false, new Vector2(0.5f, 0.5f), false, false);
			ZeroLevelMenu.SetParentAndPosition(menuRoot, LoadingMenu.loadingSprite, new Vector3(0f, 0.3f, -75f), false);
			// The sprite starts transparent and the tiles and dots start at zero scale, so the
			// root shows nothing until Show animates it.
			LoadingMenu.loadingSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
			for (int i = 0; i < LoadingMenu.mapRect.Length; i++)
			{
                UnityEngine.Material material = new UnityEngine.Material(UnityEngine.Shader.Find("Added/Colored"));
				material.color = LoadingMenu.colors[i];
				LoadingMenu.mapRect[i] = SpriteCreator.createTexturedSprite("Back_" + i.ToString(), LoadingMenu.rectSize[i], material, false, new Vector2(0.5f, 0.5f), false, false);
				ZeroLevelMenu.SetParentAndPosition(menuRoot, LoadingMenu.mapRect[i], LoadingMenu.rectPosition[i], false);
				LoadingMenu.mapRect[i].transform.localScale = Vector3.zero;
			}
            UnityEngine.Material dotMaterial = new UnityEngine.Material(UnityEngine.Shader.Find("Added/Colored"));
			dotMaterial.color = new Color(0.051f, 0.051f, 0.051f);
			for (int j = 0; j < LoadingMenu.loadRect.Length; j++)
			{
				LoadingMenu.loadRect[j] = SpriteCreator.createTexturedSprite("Load_dot_" + j.ToString(), new Vector2(0.2f, 0.2f), dotMaterial, false, new Vector2(0.5f, 0.5f), false, false);
				// x = (j − 2)·0.8 centres the row at -1.6, -0.8, 0, 0.8 and 1.6.
				ZeroLevelMenu.SetParentAndPosition(menuRoot, LoadingMenu.loadRect[j], new Vector3((float)(j - 2) * 0.8f, -4.2f, -74f), false);
				LoadingMenu.loadRect[j].transform.localScale = Vector3.zero;
			}
			SpriteCreator.MakeInterfaceLayer(menuRoot, "Interface");
			// Keeps the root across scene loads, so the static references stay valid and the build
			// runs only once.
			UnityEngine.Object.DontDestroyOnLoad(menuRoot);
		}
	}

	/// <summary>
	/// Poses the opening animation at progress a, from 0 to 1. The sprite fades in and grows from
	/// 0.9 to 1.0 while a goes from 0.75 to 1. Tile i scales by the square of clamp(3a −
	/// startTime[i]), so the tile with delay 0.9 grows between a = 0.3 and 0.633. Dot j starts at a
	/// = (3 − 0.1j)/4, so dot 4 appears first at 0.65 and dot 0 last at 0.75.
	/// </summary>
	private static void SetForwardAnimation(float animationTime)
	{
		LoadingMenu.loadingSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, Mathf.Max(0f, Mathf.Min(1f, -3f + animationTime * 4f))));
		LoadingMenu.loadingSprite.transform.localScale = Vector3.one * (0.9f + Mathf.Lerp(0f, 1f, Mathf.Max(0f, Mathf.Min(1f, -3f + animationTime * 4f) * 0.1f)));
		for (int i = 0; i < LoadingMenu.mapRect.Length; i++)
		{
			float tileProgress = Mathf.Max(0f, Mathf.Min(1f, -LoadingMenu.startTime[i] + animationTime * 3f));
			LoadingMenu.mapRect[i].transform.localScale = new Vector3(1f, 1f, 1f) * Mathf.Lerp(0f, 1f, tileProgress * tileProgress);
		}
		for (int j = 0; j < LoadingMenu.loadRect.Length; j++)
		{
			float dotProgress = Mathf.Max(0f, Mathf.Min(1f, -3f + (float)j * 0.1f + animationTime * 4f));
			LoadingMenu.loadRect[j].transform.localScale = new Vector3(1f, 1f, 1f) * Mathf.Lerp(0f, 1f, dotProgress * dotProgress * LoadingMenu.loadSize[j]);
		}
	}

	public static void Show()
	{
		// At -6 every dot rests at 0.8 until the phase reaches -π/2, so each opening starts the
		// pulse from the same point.
		LoadingMenu.menuObject.dotAnimationTime = -6f;
		LoadingMenu.menuObject.gameObject.SetActive(true);
		Timer.Add(0.8f, delegate(float animationTime)
		{
			// The timer value is stretched by 1.05 and capped at 1, so the final pose is reached
			// slightly before the value itself does.
			LoadingMenu.SetForwardAnimation(Mathf.Min(animationTime * 1.05f, 1f));
		}, delegate
		{
			// Set before the operation runs, so an operation that calls Hide, as OpenSkillMenu's
			// does, passes Hide's check.
			LoadingMenu.needDotAnimation = true;
			LoadingMenu.SetForwardAnimation(1f);
			if (LoadingMenu.loadingOperation != null)
			{
				LoadingMenu.loadingOperation();
			}
		});
	}

	/// <summary>
	/// Hide does nothing unless Show has finished. Clearing the flag makes a repeat call do nothing
	/// and stops Update from overwriting the dot scales. After 0.05 s, a 0.6 s timer fades the
	/// sprite over its first third and shrinks the tiles with the largest startTime first, so the
	/// delay-0 tile shrinks between t = 0.5 and 1. The dots go right to left, with dot 0 shrinking
	/// from about 0.13 to 0.47.
	/// </summary>
	public static void Hide()
	{
		if (LoadingMenu.needDotAnimation)
		{
			LoadingMenu.needDotAnimation = false;
			Timer.Add(0.05f, delegate
			{
				Timer.Add(0.6f, delegate(float animationTime)
				{
					if (LoadingMenu.loadingSprite != null)
					{
						LoadingMenu.loadingSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, Mathf.Max(0f, Mathf.Min(1f, 0f + animationTime * 3f))));
						for (int i = 0; i < LoadingMenu.mapRect.Length; i++)
						{
							float tileProgress = Mathf.Max(0f, Mathf.Min(1f, -(1f - LoadingMenu.startTime[i]) + animationTime * 2f));
							LoadingMenu.mapRect[i].transform.localScale = new Vector3(1f, 1f, 1f) * Mathf.Lerp(1f, 0f, tileProgress * tileProgress);
						}
						for (int j = 0; j < LoadingMenu.loadRect.Length; j++)
						{
							float dotRemaining = 1f - Mathf.Max(0f, Mathf.Min(1f, -(float)(LoadingMenu.loadRect.Length - 1 - j) * 0.1f + animationTime * 3f));
							LoadingMenu.loadRect[j].transform.localScale = new Vector3(1f, 1f, 1f) * Mathf.Lerp(0f, 1f, dotRemaining * dotRemaining * LoadingMenu.loadSize[j]);
						}
					}
				}, delegate
				{
					LoadingMenu.menuObject.gameObject.SetActive(false);
				});
			});
		}
	}

	public static void OnMenuShowing()
	{
		LoadingMenu.Show();
	}

	/// <summary>
	/// Dot i peaks at 1.2 when the phase equals iπ and rests at 0.8 outside iπ ± π/2, so the pulse
	/// runs left to right. A lap from -π to 5π takes 6π/9, about 2.1 s.
	/// </summary>
	private void Update()
	{
		this.dotAnimationTime += Time.deltaTime * 9f;
		if (this.dotAnimationTime > 15.707964f)
		{
			this.dotAnimationTime = -3.1415927f;
		}
		for (int i = 0; i < LoadingMenu.loadRect.Length; i++)
		{
			LoadingMenu.loadSize[i] = Mathf.Cos(Mathf.Min(3.1415927f, Mathf.Max(-3.1415927f, (this.dotAnimationTime - (float)i * 3.1415927f) * 2f)));
			LoadingMenu.loadSize[i] = 1f + LoadingMenu.loadSize[i] * 0.2f;
		}
		if (LoadingMenu.needDotAnimation)
		{
			for (int j = 0; j < LoadingMenu.loadRect.Length; j++)
			{
				LoadingMenu.loadRect[j].transform.localScale = new Vector3(1f, 1f, 1f) * LoadingMenu.loadSize[j];
			}
		}
	}

	public delegate void LoadingOperation();
}
