/*
 * Applies one action to every matching component in this object's hierarchy: the ImageLoader async
 * flag and show or hide, GoldDigitsComponent clear or create, HotLocalize text refresh and
 * WhiteButton styling. Image show and hide include inactive children, and any child found inactive
 * is switched on for the call and switched off again afterwards, so it ends in its former state.
 * The language update writes the static language shared by every HotLocalize before refreshing, so
 * each SetText reads the new value.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс для упраления всей графикой внутри слоя главного экрана.
/// </summary>
[ExecuteInEditMode]
public class LayerImageControl : MonoBehaviour 
{
	#region PUBLIC FUNCTIONS
	public void SetAsyncFlag(bool newValue)
	{
		ImageLoader[] allLoaders = GetComponentsInChildren<ImageLoader> (true);

		for(int i = 0; i < allLoaders.Length; i++)
		{
			allLoaders[i].isCanAsyncLoad = newValue;
		}
	}

	/* Показать все изображения в слое */
	public void ShowAllImages()
	{
		ImageLoader[] allLoaders = GetComponentsInChildren<ImageLoader>(true);

		for(int i = 0; i < allLoaders.Length; i++)
		{
			// activeSelf is checked rather than activeInHierarchy, so a loader that is active
			// itself but under an inactive parent is called without toggling.
			if (!allLoaders [i].gameObject.activeSelf) {
				allLoaders [i].gameObject.SetActive (true);
                allLoaders[i].ShowImage();
                allLoaders[i].gameObject.SetActive(false);
			} else {
                allLoaders[i].ShowImage();
            }
		}
	}		

	/* Убрать все изображения из слоя */
	public void HideAllimages()
	{
		ImageLoader[] allLoaders = GetComponentsInChildren<ImageLoader>(true);

		for(int i = 0; i < allLoaders.Length; i++)
		{
			if (!allLoaders [i].gameObject.activeSelf) {
				allLoaders [i].gameObject.SetActive (true);
                allLoaders[i].HideImage();
                allLoaders[i].gameObject.SetActive(false);
			} else {
                allLoaders[i].HideImage();
            }
		}
	}

	/* Очистить все цифры из слоя */
	public void ClearAllDigits()
	{
		GoldDigitsComponent[] allLoaders = GetComponentsInChildren<GoldDigitsComponent>(true);

		for(int i = 0; i < allLoaders.Length; i++)
		{
			allLoaders[i].ClearDigits();
		}
	}

	/* Показать все цифры из слоя */
	public void ShowAllDigits()
	{
		GoldDigitsComponent[] allLoaders = GetComponentsInChildren<GoldDigitsComponent>(true);

		for(int i = 0; i < allLoaders.Length; i++)
		{
			allLoaders[i].Create();
		}
	}

	/* Обновить язык во всех текстах внутри слоя */
	public void UpdateAllTextWithLanguage(BaseFunctions.SystemLanguages newLanguage)
	{
		HotLocalize.languageForHotLocalize = newLanguage;
		// Without the includeInactive argument only active HotLocalize components are refreshed
		// here; inactive ones keep their old text.
		HotLocalize[] hotCompomnets = GetComponentsInChildren<HotLocalize>();

		for(int i = 0; i < hotCompomnets.Length; i++)
		{
			hotCompomnets[i].SetText();
		}	

		// Runs only after every text and scale has been updated. With the default options Unity
		// logs an error if no component on this object receives the message.
		gameObject.SendMessage ("SetContentPositions");
	}
	#endregion

	public void ApplyButtonStyles()
	{
		WhiteButton[] allLoaders = GetComponentsInChildren<WhiteButton>(true);

		for (int i = 0; i < allLoaders.Length; i++)
        {
			if (allLoaders[i].isOldStyle) 
			{
				// Old-style buttons lose their gradient object and get a fully transparent white
				// background; nothing happens if the gradient is already gone.
				if (allLoaders[i].gradient != null) 
				{
					/* Уничтожаем градиент в картинке и выставляем её прозрачность в ноль. */
					DestroyImmediate (allLoaders[i].gradient.gameObject);
					allLoaders[i].gradient = null;
					allLoaders[i].backgroundImage.color = new Color (1, 1, 1, 0);
				}
			}
			else 
			{
				// A missing gradient is created before the colored background is applied, so both
				// branches end with SetColoredBackground.
				if (allLoaders[i].gradient == null)
				{
					allLoaders[i].CreateGradient ();
					allLoaders[i].SetColoredBackground ();
				}
				else 
				{
					allLoaders[i].SetColoredBackground ();
				}
			}
        }
    }
}
