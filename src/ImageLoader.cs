using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс загрузки картинок. Все картинки в магазине и в шмоточнике грузятся через этот класс.
/// </summary>
[ExecuteInEditMode]
public class ImageLoader : MonoBehaviour
{
	/* Имя бандла, например "items" */
	public string bundleName = "";

	/* Имя кусочка пака, например "WardrobeItems1" */
	public string assetName = "";

	/* Имя спрайта внутри пака, например "Pitchfork" */
	public string imageName = "";

	/* Полный путь к спрайту, например "Assets/Bundled/Items/WardrobeITems1.prefab/Pitchfork" */
	public string fullPath = "";

	/* Такой спрайт ставится в картинке, когда указанного спрайта еще нет. Исползуется для плавного перехода. */
	public Sprite bundledSprite = null;

	/* Значение прозрачности картинки */
	public float spriteAlpha = 1.0f;

	/* Флаг - показывать картинку сразу после загрузки, без анимации появления. */
	public bool isShowImmediate = false;

	/* Флаг - если можно грузить из бандла в асинхронном режиме, то грузить только в этом режиме */
	public bool isCanAsyncLoad = true;

	/* Флаг - требуется ли грузить при старте игры. По умолчанию - требуется. */
	public bool isNeedLoadAtAwake = true;

	/* Флаг - необходимо обновить UV для содержимого Raw Image компонента */
	public bool isNeedUpdateUVAfterLoading = false;

	/* Флаг - требуется ли отдельный шейдер для загрузки спрайта с отдельным альфа каналом */
	public bool isSeparateAlpha;
	/* Указывает загружена ли картинка */
	public bool isLoaded = false;

	/* Цвет спрайта при входе/выходе из магазина */
	public Color workColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/* Для нормального ухода и прихода картинок */
	private float alphaScaler = 1.0f;

	/* Интерфейс изменения альфы, нужно для анимации */
	public delegate void OnChangeAlpha(float newAlpha);
	public event OnChangeAlpha onChangeAlphaEvent;

	/* Таймер анимации картинок */
	private TimerUnit showing_timer = null;

	/* Делегат постобработки */
	public delegate void OnFinishShowing();
	private OnFinishShowing onFinishShowing = null;
	public Action<ImageLoader> onFinishShowingWhat = null;

	/* Делегат постобработки по наступлению видимости */
	public Action onFinishAppearing = null;

	/* Буферы в которые записываются данные из префаба */
	private Image imageComponent = null;
	private RawImage rawImageComponent = null;
	private RawImageCrop rawImageCrop = null;
	private Material separateMaterial = null;

	/* Свойство, возвращающее имеющийся в классе компонент управляемой картинки */
	public Image ImageComponent
	{
		get
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// this guards calls made after destruction.
			if(this == null)
			{
				return null;
			}

			// Caches the Image on first use and adds one if missing, so every branch that falls
			// through to this property ends up with an Image on the object.
			if(imageComponent == null)
			{
				imageComponent = GetComponent<Image>();
				if(imageComponent == null)
					imageComponent = gameObject.AddComponent<Image>();
			}
			return imageComponent;
		}
	}

	/*
	================================================================================
	EVENTS
	================================================================================
	*/
	#region EVENTS
	/* Предварительный инициализатор */
	void Awake()
	{
		alphaScaler = 1.0f;

		imageComponent = GetComponent<Image>();
		rawImageComponent = GetComponent<RawImage>();

		rawImageCrop = GetComponent <RawImageCrop>();

		// In the editor the image always loads; in play mode only when isNeedLoadAtAwake is set,
		// and only if no sprite or texture is assigned yet.
		if((Application.isPlaying && isNeedLoadAtAwake) || (!Application.isPlaying))
		{
            if (imageComponent && !imageComponent.sprite || (rawImageComponent && !rawImageComponent.texture))
            {
                ShowImage();
            }
        }
	}

	/* Инициализатор */
	void Start()
	{
	}
	#endregion


	/* Проверяет, что компонент, который должен содержать изображение, не null и возвращает результат */
	public bool IsImageComponentNotNull()
	{
		if(this == null)
			return false;

		if(gameObject == null)
			return false;

		// Cached references are tried first; the lookups below run only when both are still null.
		if((imageComponent != null)||(rawImageComponent != null))
			return true;

        imageComponent = GetComponent<Image>();
        rawImageComponent = GetComponent<RawImage>();

        if((imageComponent != null)||(rawImageComponent != null))
			return true;

		return false;
	}
	

	/* Устанавливает спрайт в изображение */
	public void SetImageComponentSprite(Sprite newSprite)
	{
		if(imageComponent != null)
		{
			imageComponent.sprite = newSprite;
		}
		else if (rawImageComponent != null) // Кастомные UI RawImage должны иметь аттрибут UV
		{
			// A RawImage has no sprite slot, so the whole atlas texture is assigned and the
			// sprite's pixel rect is turned into a normalized UV rect.
			rawImageComponent.texture = newSprite.texture;

			/* UV Rectangle должен быть относительным размеру текстуры */
			Rect spriteRect = newSprite.textureRect;
			// Example: a 128x64 sprite at (256, 0) in a 1024x512 atlas gives UV (0.25, 0, 0.125,
			// 0.125).
			spriteRect.x = (spriteRect.x/newSprite.texture.width);
			spriteRect.y = (spriteRect.y/newSprite.texture.height);
			spriteRect.width = (spriteRect.width/newSprite.texture.width);
			spriteRect.height = (spriteRect.height/newSprite.texture.height);

			// When a RawImageCrop is present it recomputes uvRect from the texture size and crop
			// settings, and the computed sprite rect is not used.
			if (rawImageCrop != null)
				rawImageCrop.SetSpriteUV(spriteRect);
			else
				rawImageComponent.uvRect = spriteRect;
		}
		else
		{
			ImageComponent.sprite = newSprite;
		}
	}

	/* Устанавливает материал в изображение */
	public void SetImageComponentMaterial(Material newMaterial)
	{
		if(imageComponent != null)
		{
			imageComponent.material = newMaterial;
		}
		else if(rawImageComponent != null)
		{
			rawImageComponent.material = newMaterial;	
		}
		else 
		{
			ImageComponent.material = newMaterial;
		}
	}

	/* Устанавливает нативные размеры компонента */
	public void SetImageComponentNativeSize()
	{
		if(imageComponent != null)
		{
			// The Image path sizes the RectTransform from the preferred size, which doubles it on
			// low-RAM devices.
			SetImageSize(1.0f);
		}
		else if(rawImageComponent != null)
		{
			rawImageComponent.SetNativeSize();
		}
		else
		{
			ImageComponent.SetNativeSize();
		}
	}

	/* Метод получения связанного с компонентом GameObject */
	public System.Object GetImageObject()
	{
		if(imageComponent != null)
		{
			return imageComponent.gameObject;
		}

		if(rawImageComponent != null)
		{
			return rawImageComponent.gameObject;
		}
		else 
		{
			return ImageComponent.gameObject;
		} 
	}

	/* Заполнить данные для показа с запасного спрайта */
	public void FillDataByBundledSprite()
	{
		
	}
	/*
	================================================================================
	ПОКАЗАТЬ, УБРАТЬ КАРТИНКУ, СПРАЙТ
	================================================================================
	*/

	#region ПОКАЗАТЬ, УБРАТЬ КАРТИНКУ, СПРАЙТ
	/* Спрятать изображение */
	public void HideImage()
	{
		if (IsImageComponentNotNull())
		{
			if (bundledSprite != null)
			{
				FillDataByBundledSprite();
			}

			if (imageComponent != null)
			{
				// Remembers the working alpha before zeroing it, so a later fade-in returns to
				// that value.
				spriteAlpha = workColor.a;
				SetImgeColorAlpha(0.0f);
				imageComponent.sprite = null;
			}
			else if (rawImageComponent != null)
			{

				spriteAlpha = workColor.a;
				SetImgeColorAlpha(0.0f);
				rawImageComponent.texture = null;
			}
		}
	}

	/* Показать изображение сразу же */
	public void ShowImmediate()
	{
		isShowImmediate = true;

		if(showing_timer != null)
			showing_timer.ForceComplete();
	}
    #endregion

    public void ShowFromBSprite(BundleSprite bsprite, OnFinishShowing newOnFinishShowigDelegate = null)
    {
        bundleName = bsprite.bundle_name;
        assetName = bsprite.asset_name;
        imageName = bsprite.texture_name;

        ShowImage(() =>
        {
            SetImageComponentNativeSize();
            if(newOnFinishShowigDelegate != null)
                newOnFinishShowigDelegate();
        });
    }

    /* Показать изображение */
    public void ShowImage(OnFinishShowing newOnFinishShowigDelegate = null)
    {
        // Either resolved name may differ from assetName and imageName, so the loads below are
        // made with the resolved names.
        string resolvedAssetName = GetAssetNameByDeviceRam (assetName);
        string resolvedImageName = GetCorrectImageName (resolvedAssetName, imageName);

        // Replaces any earlier callback, so only the latest caller is told when the sprite
        // arrives.
        onFinishShowing = newOnFinishShowigDelegate;

        /* Вначале устанавливаем прозрачность в нулевую */
        if (!string.IsNullOrEmpty(bundleName) && !string.IsNullOrEmpty (assetName) && !string.IsNullOrEmpty (resolvedImageName) && Application.isPlaying)
        {
            // The image goes transparent before the load starts, so the old picture does not flash
            // while the new one arrives.
            if(isCanAsyncLoad)
            {
                SetImgeColorAlpha(0.0f);
					
				// The alpha companion sprite is looked up under the image name with the "_alpha8"
				// suffix.
				string tempImage = resolvedImageName + "_alpha8";
				BundleSprite.GetSpriteFromAsset(bundleName, resolvedAssetName, resolvedImageName, (Sprite resultSprite) =>
				{
                    // With separate alpha the material must get the alpha texture before the
                    // sprite is shown, so the second load nests inside the first.
                    if (isSeparateAlpha && resultSprite != null) {

                        BundleSprite.GetSpriteFromAsset (bundleName, tempImage, tempImage, (resultSpriteAplha) =>
                            {
                                if (resultSpriteAplha != null)
                                    SetSeparateMaterial (resultSprite, resultSpriteAplha);
                                AssignSprite (resultSprite);
                            }
                        );
                    }
                    else {
                        AssignSprite (resultSprite);
                    }
				});
            } 
            else
            {
                // The synchronous path works only when the atlas is already in memory; otherwise
                // it only logs an error.
                if(BundleSprite.IsAtlasLoaded(resolvedAssetName))
                {
                    AssignSprite(BundleSprite.GetSpriteFromAsset(bundleName, resolvedImageName, resolvedAssetName));
                }
                else
                {
                    Debug.LogError("ATTENTION pnite petyu 2 " + bundleName + " " + imageName + " " + assetName);
                }
            }
        }
    }

    public void SetSeparateMaterial(Sprite rgbSprite, Sprite alphaSprite)
    {
        // Each call builds a new material instance, so textures set here do not touch the shared
        // asset.
        if (separateMaterial != null)
            Destroy(separateMaterial);
        separateMaterial = new Material(Resources.Load("SeparateAlphaMaterial") as Material);
        ImageComponent.material = separateMaterial;
        ImageComponent.material.SetTexture ("_AlphaTex", alphaSprite.texture);
        // Ratio of the RGB texture size to the alpha texture size, used to map the RGB UVs into
        // the alpha texture.
        float rectW = (float)rgbSprite.texture.width / (float)alphaSprite.texture.width;
        float rectH = (float)rgbSprite.texture.height / (float)alphaSprite.texture.height;
        // The XY offset is the alpha sprite's normalized origin minus the RGB origin scaled by
        // that ratio; ZW holds the ratio itself.
        ImageComponent.material.SetVector ("_SpriteData", new Vector4 ((float)alphaSprite.textureRect.x / (float)alphaSprite.texture.width - (float)rgbSprite.textureRect.x / (float)rgbSprite.texture.width * rectW, (float)alphaSprite.textureRect.y / (float)alphaSprite.texture.height - (float)rgbSprite.textureRect.y / (float)rgbSprite.texture.height * rectH, rectW, rectH));
    }

    /* Выполняем асинхронную загрузку картинки из бандла */
    #region АСИНХРОННАЯ ЗАГРУЗКА КАРТИНКИ ИЗ БАНДЛА
    IEnumerator AsyncLoadImage(AssetBundle bundle)
    {
        string asset_name = ImageLoader.GetAssetNameByDeviceRam (assetName);
        string image_name = ImageLoader.GetCorrectImageName (asset_name, imageName);

        Sprite loadedSprite = null;

        /* Если грузить асинхронно, и имя ассета равно имени спрайта - грузим как спрайт */
        if(isCanAsyncLoad && (assetName == image_name))
        {
            /* Стартуем загрузку */
            AssetBundleRequest assetRequest = bundle.LoadAssetAsync<Sprite>(image_name);

            /* Ждем завершения */
            yield return assetRequest;

            /* Забираем спрайт */
            loadedSprite = assetRequest.asset as Sprite;
        } 
        else
        {
            /* Если имя ассета равно имени спрайта, но грузить синхронно */
            if(assetName == image_name)
            {
                /* Грузим как спрайт */
                loadedSprite = bundle.LoadAsset<Sprite>(image_name);
            }
            /* Если не имя ассета отличается от имени спрайта, грузим все спрайты из ассета и выбираем нужный */
            else
            {
                // Otherwise every sprite in the bundle is loaded and searched by name; if none
                // matches, loadedSprite stays null and AssignSprite does nothing.
                Sprite[] allSprites = bundle.LoadAllAssets<Sprite>();

                for(int i = 0; i < allSprites.Length; i++)
                {    
                    if(allSprites[i].name == image_name)
                    {
                        loadedSprite = allSprites[i];
                        break;
                    }
                }
            }
        }

        /* Присваиваем загруженный спрайт */
        AssignSprite(loadedSprite);
    }

    private void AssignSprite(Sprite loadedSprite)
    {
        // A null sprite or a missing image component leaves isLoaded, the callbacks and the alpha
        // unchanged.
        if ((loadedSprite != null) && (IsImageComponentNotNull()))
        {
            /* Заполняем текстуру загруженным спрайтом */
            SetImageComponentSprite(loadedSprite);

            /* После загрузки спрайта, вызываем делегат постобработки */
            if (onFinishShowing != null)
                onFinishShowing();

            /* После загрузки спрайта, вызываем делегат постобработки */
            if (onFinishShowingWhat != null)
            {
                // The per-object callback fires once and is cleared, so a later load does not call
                // it again.
                onFinishShowingWhat(this);
                onFinishShowingWhat = null;
            }
                
            // Only the asynchronous path restores its alpha; when isCanAsyncLoad is false the
            // sprite is set and marked loaded while the alpha stays as it was.
            if(isCanAsyncLoad) // Если грузим асинхронно
            {
                if(isShowImmediate) // Если требуется сразу - заканчиваем и показываем
                {
                    isLoaded = true;
                    SetImgeColorAlpha(spriteAlpha);
                    if(onFinishAppearing != null)
                        onFinishAppearing();

                    if(rawImageComponent != null && isNeedUpdateUVAfterLoading)
                    {
                        // Reads RawImageUV without a null check, so isNeedUpdateUVAfterLoading
                        // requires that component on the object.
                        rawImageComponent.GetComponent<RawImageUV>().GetImageSize();
                    }
                }
                else // Если НЕ требуется сразу - начиаем анимацию
                {
                    /* Выставляем прозрачность на 0 и меняем его */
                    isLoaded = true;
                    SetImgeColorAlpha(0.0f);

                    if(rawImageComponent != null && isNeedUpdateUVAfterLoading)
                    {
                        rawImageComponent.GetComponent<RawImageUV>().GetImageSize();
                    }

                    // Half-second fade from 0 to spriteAlpha; while showing_timer is set,
                    // SetSpriteAlpha only stores the value.
                    showing_timer = Timer.Add(0.5f, 
                        (float animationTime) => 
                        {
                            // The timer keeps running after the object is destroyed, so each tick
                            // checks the component first.
                            if(IsImageComponentNotNull()) // Если в едиторе удаляется объект, проверяем, что еще дергается делегат
                            {
                                float newAlpha = Mathf.SmoothStep(0, spriteAlpha, animationTime);
                                SetImgeColorAlpha(newAlpha);
                            }
                        },
                        () =>
                        {
                            // Cleared before onFinishAppearing runs, so SetSpriteAlpha applies
                            // immediately from inside that callback.
                            showing_timer = null;
                            if(onFinishAppearing != null)
                                onFinishAppearing();
                        }
                    );
                }
            }
            else
            {
                isLoaded = true;
            }
        }
    }
    #endregion  

	/* Убрать спрайт */
	public void DiscardSprite()
	{
		// Notifies and clears the same one-shot callback as a finished load, then deactivates the
		// object.
		if (onFinishShowingWhat != null)
		{
			onFinishShowingWhat(this);
			onFinishShowingWhat = null;
		}

		gameObject.SetActive (false);
	}

	/* Установить цвет */
	public void SetImageColor(Color newColor)
	{
		/* Обновляем внутреннюю переменную, чтобы при включении магазина цвет восстановился */
		workColor = newColor;

		Color fixedColor = newColor;
		// The color is multiplied by the current fade level, so a color change during a fade-in
		// keeps the fade.
		fixedColor.a *= alphaScaler;

		if(imageComponent != null)
		{
			imageComponent.color = fixedColor;
		}
		else if(rawImageComponent != null)
		{
			rawImageComponent.color = fixedColor;	
		}
		else 
		{
			ImageComponent.color = fixedColor;
		}                 
	}

	/* Установить прозрачность */
	public void SetSpriteAlpha(float alpha)
	{
		spriteAlpha = alpha;

		// Before loading, or while fading, the value is only stored and is applied when the fade
		// ends.
		if(isLoaded && (showing_timer == null))
		{
			SetImgeColorAlpha(alpha);
		} // Иначе установим алфу после загрузки
	}

	/* Временный сеттер прозрачности */
	public void SetImgeColorAlpha(float alpha)
	{
		// Remembered as the fade level that SetImageColor multiplies into later colors.
		alphaScaler = alpha;

		Color newColor = workColor;
		// Alpha replaces workColor's alpha instead of multiplying it; the RGB comes from
		// workColor.
		newColor.a = alphaScaler;

		if(imageComponent != null)
		{
			imageComponent.color = newColor;	
		}
		else if(rawImageComponent != null)
		{
			rawImageComponent.color = newColor;	
		}
		else 
		{
			ImageComponent.color = newColor;
		}

		if(onChangeAlphaEvent != null)
		{
			onChangeAlphaEvent(newColor.a);
		}
	}


	/* Сетим размер изображения под размер спрайта */
	public void SetImageSize(float scaleFactor)
	{
		if (ImageComponent != null)
		{
			RectTransform rt = GetComponent<RectTransform>();
            
			// Low-RAM devices double the preferred size, so a smaller source texture fills the
			// same screen area.
			if (BundleManager.isLowRamDevice)
			{
                rt.sizeDelta = new Vector2 (ImageComponent.preferredWidth * 2 * scaleFactor, ImageComponent.preferredHeight * 2 * scaleFactor);
			}
			else
			{
                rt.sizeDelta = new Vector2 (ImageComponent.preferredWidth * scaleFactor,ImageComponent.preferredHeight * scaleFactor);
			}
		}
	}

	public static string GetAssetNameByDeviceRam (string _assetName) {
			return _assetName;			
	}

	public static string GetCorrectImageName (string _assetName, string _imageName) {
		// Adds "_low" only on low-RAM devices, and only when the asset name is exactly the image
		// name plus "_low".
		if (BundleManager.isLowRamDevice && _assetName == _imageName + "_low"){
			return _imageName + "_low";
		} else {
			return _imageName;
		}
	}


    void OnDestroy()
    {
        onFinishShowingWhat = null;
        onFinishAppearing = null;

        // Drops the material made by SetSeparateMaterial; the loader calls OnDestroy on every
        // object, even one that never loaded.
        if (isSeparateAlpha)
        {
            ImageComponent.material = null;
        }

        if (separateMaterial != null)
            Destroy(separateMaterial);
    }
}
