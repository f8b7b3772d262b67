/*
 * Downloads an image by URL in a coroutine hosted by BaseComponentClass.instanceForCoroutine and
 * applies it as a renderer's main texture. The renderer is then scaled to the image's aspect;
 * paths ending in anything other than lowercase ".png" or ".jpg" get a fallback material instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PhotoLoader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    public static void setPhotoUrl(string urlForLoad, bool isNeedSavePhotoToLocalStore, Renderer destinateRenerer)
    {

        BaseComponentClass.instanceForCoroutine.StartCoroutine(loadWWWTextureToMaterial(urlForLoad, isNeedSavePhotoToLocalStore, destinateRenerer));

    }

    public static IEnumerator loadWWWTextureToMaterial(string path, bool isNeedSavePhotoToLocalStore, Renderer destinateRenerer)
    {
		// The query string is removed before the extension check; "?"[0] is the char '?'.
		string local_path = path.Split ("?"[0])[0];
		// Paths of four characters or fewer do nothing, and the renderer is left untouched.
		if (local_path.Length > 4) 
		{
			if (local_path [local_path.Length - 4] == '.' && local_path [local_path.Length - 3] == 'p' && local_path [local_path.Length - 2] == 'n' && local_path [local_path.Length - 1] == 'g' ||
				local_path [local_path.Length - 4] == '.' && local_path [local_path.Length - 3] == 'j' && local_path [local_path.Length - 2] == 'p' && local_path [local_path.Length - 1] == 'g') {
			

				if(local_path[local_path.Length - 5] == 'q')
				{
					// This replaces every "q." in the full URL, not only the one before the
					// extension.
					path = path.Replace("q.", "n.");
				}

				WWW www = new WWW (path);
				yield return www;

				// This is a 2x2 placeholder that LoadImageIntoTexture resizes to the downloaded
				// image.
				Texture2D temp = new Texture2D (2, 2, TextureFormat.RGBA32, false);
				www.LoadImageIntoTexture (temp);
				www.Dispose ();
				
                if (destinateRenerer != null) 
                {
                    destinateRenerer.material.mainTexture = temp;

                    // The shorter side is scaled down relative to the other. For example, 200x100
                    // gives scale (1, 0.5, 1), and a square image leaves the scale unchanged.
                    if ((float)temp.width/ (float)temp.height < 1)
                        destinateRenerer.transform.localScale = new Vector3((float)temp.width/ (float)temp.height, 1, 1);
				
                    if ((float)temp.height/ (float)temp.width < 1)
                        destinateRenerer.transform.localScale = new Vector3(1, (float)temp.height/ (float)temp.width, 1);
                }

			}else if (destinateRenerer != null)
			{
				destinateRenerer.material = Resources.Load("Interface/Materials/NoAvatar") as Material;
			}
		}
	}

}
