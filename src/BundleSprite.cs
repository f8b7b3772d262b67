/*
 * Loads sprites out of asset bundles and caches them per bundle in shared static tables, so later
 * requests for the same sprite skip the bundle fetch. An instance remembers one bundle, asset and
 * texture name and hands its sprite to a callback, keeping it after the first load. The static
 * loaders fetch the bundle through BundleManager and run its coroutine. Each returned sprite goes
 * into loadedAtlases, with its list index recorded in spriteNamesInAtlases; RemoveAsset and
 * RemoveWithExclude clear both tables. The remaining helpers build SpriteRenderer objects,
 * including a row of digit sprites with shadows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BundleSprite
{
	public delegate void FinishLoadAtlas();

	public string bundle_name = string.Empty;
	public string asset_name = string.Empty;
	public string texture_name = string.Empty;

	private Sprite _sprite;
	private Action<Sprite> sprite_load_delegate;

	/// <summary>
	/// Sprites per atlas key, in load order; the index stored in spriteNamesInAtlases for a sprite
	/// name points into this list, so the two tables must be added to and removed from together.
	/// </summary>
	public static Dictionary<string, List<Sprite>> loadedAtlases = new Dictionary<string, List<Sprite>>();
	public static Dictionary<string, Dictionary<string, int>> spriteNamesInAtlases = new Dictionary<string, Dictionary<string, int>>();
	/// <summary>
	/// Cleared by RemoveAsset; nothing in this file adds to it.
	/// </summary>
	public static List<string> atlasLoadedToFull = new List<string>();
	public static Dictionary<string, Action> atlasesInLoading = new Dictionary<string, Action>();

	/// <summary>
	/// Keys are collected first and removed afterwards because removing from loadedAtlases while
	/// enumerating it would throw; with an empty excludeNames every loaded atlas is removed.
	/// </summary>
	public static void RemoveWithExclude (string[] excludeNames)
	{
		// Пройдясь по списку загруженных атласов, проверяются наличие текстур, указанных в excludeNames.
		// Если таковых нет в списке загруженных, то выходят из цикла и по выходе удаляют атлас из памяти.
		// Пройдясь по списку excludeNames и не найдя ни одной текстуры в загруженных - удаляют атлас.

		List<string> asset_names = new List<string>();
		foreach (var pair in loadedAtlases)
		{
			bool need_remove = true;
			for (int i = 0; i < excludeNames.Length; ++i)
			{
				string asset_name_for_exclude = ImageLoader.GetAssetNameByDeviceRam(excludeNames[i]);
				if (pair.Key == asset_name_for_exclude)
				{
					need_remove = false;
					break;
				}
			}
			if (need_remove)
			{
				asset_names.Add(pair.Key);
			}
		}

		foreach (var name in asset_names)
		{
			RemoveAsset(name);
		}
	}

	/// <summary>
	/// Maps the name with GetAssetNameByDeviceRam before the lookup, unloads each cached sprite,
	/// then drops the atlas from all three tables; a name that is not loaded does nothing.
	/// </summary>
	public static void RemoveAsset(string asset_name)
	{
		asset_name = ImageLoader.GetAssetNameByDeviceRam(asset_name);
		if (loadedAtlases.ContainsKey(asset_name))
		{
			var sprites = loadedAtlases[asset_name].ToArray();
			for (int i = 0; i < sprites.Length; ++i)
			{
				Resources.UnloadAsset(sprites[i]);
			}
			loadedAtlases.Remove(asset_name);
			atlasLoadedToFull.Remove(asset_name);
			spriteNamesInAtlases.Remove(asset_name);
		}
	}

	/// <summary>
	/// Uses the texture name as the asset name as well.
	/// </summary>
	public static BundleSprite Create(string bundle_name, string texture_name)
	{
		return Create(bundle_name, texture_name, texture_name);
	}

	public static BundleSprite Create(string bundle_name, string asset_name, string texture_name)
	{
		BundleSprite bs = new BundleSprite();
		bs.bundle_name = bundle_name;
		bs.asset_name = asset_name;
		bs.texture_name = texture_name;
		return bs;
	}

	/** Loads sprite if it already not loaded, and call answer with loaded sprite */
	public void LoadOn(Action<Sprite> answer)
	{
		// A cached sprite is answered synchronously; otherwise only the latest answer is stored,
		// so two LoadOn calls before a load finishes make both pending loads call that latest
		// answer.
		if (_sprite != null)
		{
			answer(_sprite);
		}
		else
		{
			sprite_load_delegate = answer;
			GetSpriteFromAsset(bundle_name, asset_name, texture_name, (result) =>
			{
				_sprite = result;
				// Null after CallOff, in which case the sprite is still cached in _sprite but no
				// one is notified.
				if(sprite_load_delegate != null)
				{
					sprite_load_delegate(_sprite);
				}
			});
		}
	}
	
	/** just cancel call of sprite_load_delegate after sprite is loaded in background */
	public void CallOff () 
	{
		// A load already in flight still stores its result in _sprite.
		sprite_load_delegate = null;
	}

	public static bool IsAtlasLoaded(string atlasName)
	{
		return loadedAtlases.ContainsKey(atlasName);
	}

	public static void GetSpriteFromAsset(string bundle_name, string asset_name, string texture_name, Action<Sprite> result_action) 
	{
		// Outside play mode the answer comes at once from GetSpriteInEditor, which returns null.
		if(!Application.isPlaying)
		{
			result_action(GetSpriteInEditor(GetFullPath(bundle_name, texture_name), texture_name));
			return;
		}

		// A sprite already indexed under bundle_name is answered synchronously; otherwise the
		// bundle is fetched and result_action runs later from the coroutine callback.
		if(IsAtlasLoaded(bundle_name) && spriteNamesInAtlases[bundle_name].ContainsKey(texture_name))
		{
			result_action(GetSpriteFromAsset(asset_name, texture_name, bundle_name));
		}
		else
		{
			BundleManager.GetAssetBundleAsync(bundle_name, () => {
				BundleManager.Instance.StartCoroutine(BundleManager.Instance.SpriteFromAssetAsync(bundle_name, texture_name, 
					(returnedSprites) => 
					{
						if(returnedSprites != null)
						{
							if(!IsAtlasLoaded(bundle_name))
							{
								// Both tables are created together for the first sprite of a
								// bundle, keeping the name-to-index invariant.
								loadedAtlases[bundle_name] = new List<Sprite>();
								spriteNamesInAtlases[bundle_name] = new Dictionary<string, int>();
							}

							// A name already indexed is not added again, so its earlier index is
							// reused.
							if(!spriteNamesInAtlases[bundle_name].ContainsKey(returnedSprites.name))
							{
								loadedAtlases[bundle_name].Add(returnedSprites);
								// The index is the count before adding, which equals the sprite's
								// list position: the first sprite gets 0, the second gets 1.
								spriteNamesInAtlases[bundle_name].Add(returnedSprites.name, spriteNamesInAtlases[bundle_name].Count);
							}

							// Looks up by the requested texture_name, not by the returned sprite's
							// name.
							result_action(loadedAtlases[bundle_name][spriteNamesInAtlases[bundle_name][texture_name]]);
						}
						else
						{
							// On a null sprite result_action is called with null so callers
							// waiting on it still get an answer.
							Debug.Log("SpriteFromAssetAsync return NULL! bundle_name:" + bundle_name + ", texture_name:" + texture_name);
							result_action(null);
						}
					}));
				});
		}
	}

	/// <summary>
	/// Splits bundle_name at its first underscore into two folders: "Windows.UI_Main" with asset
	/// "Icon" gives "Assets/Resources_assets/Windows.UI/Main/Icon"; with no underscore, index is -1
	/// and Substring throws ArgumentOutOfRangeException.
	/// </summary>
	private static string GetFullPath(string bundle_name, string asset_name)
	{
		// bundle_name == "Windows.UI_Main" example
		string fullPath = "Assets/Resources_assets/";

		int index = bundle_name.IndexOf("_");
		fullPath += bundle_name.Substring(0, index) + "/";
		fullPath += bundle_name.Substring(index+1, bundle_name.Length - index - 1) + "/";
		fullPath += asset_name;

		return fullPath;
	}

	private static Sprite GetSpriteInEditor(string fullPath, string texture_name)
	{
		return null;
	}
	
	/// <summary>
	/// Adjusts the names through ImageLoader, then reads the sprite via the name-to-index table. An
	/// unloaded bundle logs an error and returns null; a loaded bundle lacking the name makes the
	/// dictionary indexer throw KeyNotFoundException.
	/// </summary>
	public static Sprite GetSpriteFromAsset(string asset_name, string texture_name, string bundle_name)
	{
		asset_name = ImageLoader.GetAssetNameByDeviceRam(asset_name);
		texture_name = ImageLoader.GetCorrectImageName(asset_name, texture_name);
		
		if (!Application.isPlaying)
		{
			return GetSpriteInEditor(GetFullPath(bundle_name, asset_name), texture_name);
		}

		Sprite _sprite = null;
		if (loadedAtlases.ContainsKey(bundle_name))
		{
			_sprite = loadedAtlases[bundle_name][spriteNamesInAtlases[bundle_name][texture_name]];
		}
		else
		{
			Debug.LogError(texture_name + " bundle not loaded");
		}
		return _sprite;
	}
	
	/* Load all assets from bundle_name atlas */
	public static void LoadAtlas(string bundle_name, string[] assetsName, Action result_action) 
	{
		if(!Application.isPlaying)
		{
			result_action();
			return;
		}

		// With assetsName null or the atlas not cached, the bundle is always fetched; otherwise
		// the fetch is skipped only when every listed name is indexed, so an empty array answers
		// at once.
		if(assetsName != null && IsAtlasLoaded(bundle_name))
		{
			// Проверяем есть ли в составе уже загруженного атласа, перечисленные в assetsName спрайты
			bool allSpritesAreExist = true;
			for(int i = 0; i < assetsName.Length; ++i)
			{
				if(!spriteNamesInAtlases[bundle_name].ContainsKey(assetsName[i]))
				{
					allSpritesAreExist = false;
					break;
				}
			}
			if(allSpritesAreExist)
			{
				result_action();
				return;
			}
		}

		BundleManager.GetAssetBundleAsync(bundle_name, () => 
		{
			// The bundle name is passed to the coroutine lowercased.
			BundleManager.Instance.StartCoroutine(BundleManager.Instance.SpritesFromAssetAsync(bundle_name.ToLower(), assetsName, () => 
			{
				result_action();
			}));
		});
	}

	/// <summary>
	/// Converts world-space bounds to pixels by multiplying by pixelsPerUnit and rounding: bounds
	/// of 1.28 units at 100 pixels per unit give 128.
	/// </summary>
	public static Vector2 GetSpriteSize(string asset_name, string texture_name, string bundle_name = "")
	{
		Sprite _sprite = GetSpriteFromAsset (asset_name, texture_name, bundle_name);
		return new Vector2(Mathf.Round(_sprite.bounds.size.x * _sprite.pixelsPerUnit), Mathf.Round(_sprite.bounds.size.y * _sprite.pixelsPerUnit));
	}

	public static Material SetSeparateMaterial(Sprite rgbSprite, Sprite alphaSprite, bool UIMode = true)
	{
		// A new Material copy is made on each call; UIMode picks which Resources material is
		// copied.
		Material lastMat = new Material(Resources.Load(UIMode ? "SeparateAlphaMaterial" : "SeparateAlphaMaterialSprite") as Material);

		float changeRgbPosX = (float)rgbSprite.texture.width / (float)alphaSprite.texture.width;
		float changeRgbPosY = (float)rgbSprite.texture.height / (float)alphaSprite.texture.height;
		lastMat.SetTexture("_AlphaTex", alphaSprite.texture);
		// xy shift alpha UVs relative to the rgb sprite, zw hold the size ratio: rgb texture 1024
		// wide, alpha 512 gives ratio 2; alpha rect x 256 and rgb rect x 512 give 0.5 - 0.5 * 2 =
		// -0.5.
		lastMat.SetVector("_SpriteData", new Vector4((alphaSprite.textureRect.x / alphaSprite.texture.width) - (rgbSprite.textureRect.x / rgbSprite.texture.width) * changeRgbPosX,
		                                             (alphaSprite.textureRect.y / alphaSprite.texture.height) - (rgbSprite.textureRect.y / rgbSprite.texture.height) * changeRgbPosY,
		                                             changeRgbPosX, changeRgbPosY));
		return lastMat;
	}
	public static GameObject CreateNewSprite(string assetName, string spriteName, string bundleName, bool isAlphaSeparated)
	{
		GameObject newSpriteObject = new GameObject(spriteName);
		SpriteRenderer newSpriteRend = newSpriteObject.AddComponent<SpriteRenderer>();
		newSpriteRend.sprite = GetSpriteFromAsset(assetName, spriteName, bundleName);	

		if(isAlphaSeparated)
			newSpriteRend.material = SetSeparateMaterial(newSpriteRend.sprite, GetSpriteFromAsset(assetName, spriteName + "_alpha8", bundleName), false);
		return newSpriteObject;
	}

	/// <summary>
	/// anchor.x sets which fraction of the total width sits at the parent origin: 0 puts the left
	/// edge there, 0.5 the centre, 1 the right edge.
	/// </summary>
	public static GameObject CreateDigitSprites(int number, Vector2 anchor, float size = 1f, string parentObjectName = "ParentDigitObject")
	{
		float letterSpacing = 0.1f * size;
		GameObject lastDigitsObject = new GameObject(parentObjectName);
		string digits = number.ToString();
		// The full width is measured before placement: gaps between digits plus each digit's
		// scaled width.
		float wholeSizeX = (digits.Length - 1) * letterSpacing;
		for(int d = 0; d < digits.Length; ++d)
		{
			string nameOfDigit = "number_" + digits[d].ToString() + "_big";
			Vector2 sizeOfDigit = GetSpriteSize("GoldDigits", nameOfDigit, "newui_gold_digits") * size * 0.0082f;
			wholeSizeX += sizeOfDigit.x;
		}

		float passedSizeX = 0;
		for(int d = 0; d < digits.Length; ++d)
		{
			if(d > 0)
				passedSizeX += letterSpacing;

			string nameOfDigit = "number_" + digits[d].ToString() + "_big";
			Vector2 sizeOfDigit = GetSpriteSize(string.Empty, nameOfDigit, "newui_gold_digits") * size * 0.0082f;

			GameObject digit = CreateNewSprite(string.Empty, nameOfDigit, "newui_gold_digits", true);
			digit.transform.SetParent(lastDigitsObject.transform, false);
			// Each digit's centre is the anchor offset plus the width already placed plus half its
			// own width: two digits 0.5 wide, spacing 0.1, anchor 0.5 give whole width 1.1 and
			// centres -0.3 and 0.3.
			digit.transform.localPosition = new Vector3(-wholeSizeX * anchor.x + passedSizeX + sizeOfDigit.x / 2, 0, 0);
			digit.transform.localScale = new Vector3(size, size, size);

			GameObject digitShadow = CreateNewSprite(string.Empty, nameOfDigit + "_shadow", "newui_gold_digits", false);
			digitShadow.transform.SetParent(digit.transform, false);
			// The shadow sits slightly below and behind its digit, scaled by 1.1 and tinted black.
			digitShadow.transform.localPosition = new Vector3(0, -0.01f * size, 0.1f);
			digitShadow.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			digitShadow.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);

			passedSizeX += sizeOfDigit.x;
		}
		return lastDigitsObject;
	}
}
