/*
 * Builds textured quads, text labels and atlas sprites for an orthographic camera, sizing them
 * from pixel dimensions against a 1080-pixel reference height. A static camera captured in Awake
 * drives the normalized-to-world conversions: InicializeNormalizeData caches the visible width and
 * height, and each getReal* call retries it until it succeeds. Atlas descriptions are deserialized
 * from XML into loadedAtlasData, keyed by lowercase path, from Resources or from an asset bundle
 * file. Sprite creation finds the atlas entry, builds a quad with createMeshForSprite and maps its
 * corners into the atlas with SetUVFromAtlas.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public class SpriteCreator : MonoBehaviour
{
    /// <summary>
    /// Shared by every static helper. Awake sets it from whichever SpriteCreator sits on a camera
    /// object, and the last one to wake wins.
    /// </summary>
    public static Camera orthoCamera;
    public static Font defaultFont;
    /// <summary>
    /// Cached by ArialFont on first use.
    /// </summary>
    private static Font arialFont;

    /// <summary>
    /// World-space width and height of the visible area, cached by InicializeNormalizeData. They
    /// stay 0 until a camera is available.
    /// </summary>
    private static float screenWidth;
    private static float screenHeight;

    /// <summary>
    /// Reference pixel height. A sprite that is this many pixels tall spans the full camera height.
    /// </summary>
    public static float baseScreenHeight = 1080f;
    public static float baseAspectRatio = 1.94117f;
    /// <summary>
    /// Pixels trimmed from every edge of an atlas sprite, both when sizing the quad and when
    /// computing its UVs.
    /// </summary>
    public static float texturePixelCrop = 2f;

    /// <summary>
    /// Cache of loaded atlases, searched linearly by atlasPath. Keys are lowercased by
    /// LoadAtlasInfo, and most lookups lowercase their argument before comparing.
    /// </summary>
    public static List<AtlasData> loadedAtlasData = new List<AtlasData>();

    public class AtlasData
    {
        /// <summary>
        /// Lowercased path used as the lookup key. For atlases loaded from a TextAsset it is also
        /// the Resources folder used to find the material.
        /// </summary>
        public string atlasPath;
        public AtlasInfo atlasXmlData;
        public Material atlasMaterial;
        public AssetBundle bundleLink;

        /// <summary>
        /// On low-RAM devices this first tries the "_low" folder and falls back to the plain folder
        /// if nothing loads there. On other devices the postfix is empty, so both attempts use the
        /// same path.
        /// </summary>
        public void LoadMaterial()
        {
            string postfix = string.Empty;
            if (BaseFunctions.IsLowRAMDevice())
            {
                postfix = "_low";
            }

            atlasMaterial = Resources.Load(atlasPath + postfix + "/AtlasMaterial") as Material;
            if (atlasMaterial == null)
            {
                atlasMaterial = Resources.Load(atlasPath + "/AtlasMaterial") as Material;
            }
        }
    }

    /// <summary>
    /// Root &lt;TextureAtlas&gt; element with imagePath, width and height attributes and repeated
    /// &lt;sprite&gt; children. width and height are the atlas size in pixels and serve as the UV
    /// divisors.
    /// </summary>
    [System.Serializable]
    [XmlRootAttribute("TextureAtlas")]
    public class AtlasInfo
    {
        [System.Xml.Serialization.XmlAttributeAttribute("imagePath")]
        public string path;
        [System.Xml.Serialization.XmlAttributeAttribute("width")]
        public float width;
        [System.Xml.Serialization.XmlAttributeAttribute("height")]
        public float height;
        [System.Xml.Serialization.XmlElementAttribute("sprite")]
        public SriteInfo[] sprite;
    }

    /// <summary>
    /// One atlas entry: pixel rectangle x, y, w, h, measured with y running down from the top of
    /// the atlas, plus an optional rotation flag r.
    /// </summary>
    [System.Serializable]
    public class SriteInfo
    {
        [System.Xml.Serialization.XmlAttributeAttribute("n")]
        public string name;
        [System.Xml.Serialization.XmlAttributeAttribute("x")]
        public float left;
        [System.Xml.Serialization.XmlAttributeAttribute("y")]
        public float top;
        [System.Xml.Serialization.XmlAttributeAttribute("w")]
        public float width;
        [System.Xml.Serialization.XmlAttributeAttribute("h")]
        public float height;
        [System.Xml.Serialization.XmlAttributeAttribute("r")]
        public string rotateFlag;

        /// <summary>
        /// True only when the r attribute is exactly "y". A missing or empty attribute means the
        /// sprite is not rotated.
        /// </summary>
        public bool isRotated
        {
            get
            {
                if (!string.IsNullOrEmpty(rotateFlag) && rotateFlag == "y")
                {
                    return true;
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Loads the font from Resources on first access and reuses it afterwards. It reloads only if
    /// the cached reference is null.
    /// </summary>
    public static Font ArialFont
    {
        get
        {
            if (arialFont == null)
            {
                arialFont = Resources.Load("Fonts/arialuni") as Font;
            }
            return arialFont;
        }
    }

    /// <summary>
    /// Does nothing while orthoCamera is null, which leaves isNormalizeDataReady false so later
    /// getReal* calls try again.
    /// </summary>
    public static void InicializeNormalizeData()
    {
        if (orthoCamera != null)
        {
            // Width is the camera's visible width with the aspect clamped between 1.3333 and
            // 1.7777. Example: orthographicSize 5 and aspect 2.0 give min(20, 17.777) = 17.777,
            // then max(17.777, 13.333) = 17.777, so screenWidth is 17.777 and screenHeight is 10.
            screenWidth = Mathf.Max(Mathf.Min(orthoCamera.aspect * orthoCamera.orthographicSize * 2f, orthoCamera.orthographicSize * 2f * 1.7777f), orthoCamera.orthographicSize * 2f * 1.3333f);
            screenHeight = orthoCamera.orthographicSize * 2;
            // The flag must be set before the bars are built, because createTexturedSprite below
            // calls getRealSizeY, which would otherwise call this method again and recurse.
            isNormalizeDataReady = true;

            // The two black bars are built once and survive scene loads. They mark the edges of
            // the widest supported aspect.
            if (blackLimiter == null)
            {
                blackLimiter = new GameObject("BlackLimiter");

                // An anchor of (1, 0.5) puts the quad's right edge on its origin, so this 10-unit
                // bar extends leftward from the limit. The right bar uses (0, 0.5) and extends
                // rightward. Both are one full screen height tall.
                GameObject leftBlack = createTexturedSprite("LeftBlackPart", new Vector2(10, getRealSizeY(1)), Resources.Load("Interface/Materials/Black") as Material, false, new Vector2(1f, 0.5f), false);
                leftBlack.transform.parent = blackLimiter.transform;
                // Placed at x = ±orthographicSize × 1.7777, for example ±8.8885 when
                // orthographicSize is 5. z = -90 sets them well in front of z = 0.
                leftBlack.transform.localPosition = new Vector3(-orthoCamera.orthographicSize * 1.7777f, 0, -90);
                leftBlack.layer = LayerMask.NameToLayer("Interface");

                GameObject rightBlack = createTexturedSprite("RightBlackPart", new Vector2(10, getRealSizeY(1)), Resources.Load("Interface/Materials/Black") as Material, false, new Vector2(0f, 0.5f), false);
                rightBlack.transform.parent = blackLimiter.transform;
                rightBlack.transform.localPosition = new Vector3(orthoCamera.orthographicSize * 1.7777f, 0, -90);
                rightBlack.layer = LayerMask.NameToLayer("Interface");

                DontDestroyOnLoad(blackLimiter);
            }
        }
    }

    /// <summary>
    /// Only records the camera. Building the black bars waits for Start or for the first lazy
    /// getReal* call.
    /// </summary>
    private void Awake()
    {
        if (gameObject.GetComponent<Camera>() != null)
        {
            orthoCamera = gameObject.GetComponent<Camera>();
        }
    }

    // Use this for initialization
    void Start()
    {
        InicializeNormalizeData();
    }

    public static float getRealXCoordinate(float normalizedX)
    {
        if (!isNormalizeDataReady)
        {
            InicializeNormalizeData();
        }
        // Maps 0..1 to the left..right edge of the clamped width. Example: with screenWidth
        // 17.777, an input of 0.25 gives -8.8885 + 4.444 = -4.444.
        return -screenWidth / 2 + screenWidth * normalizedX;
    }

    public static float getRealYCoordinate(float normalizedY)
    {
        if (!isNormalizeDataReady)
        {
            InicializeNormalizeData();
        }
        // Maps 0..1 to the bottom..top of the view, centred on 0.
        return -screenHeight / 2 + screenHeight * normalizedY;
    }

    public static float getRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            InicializeNormalizeData();
        }
        // Scales by the clamped width, so the result depends on the device aspect only within the
        // 1.3333–1.7777 range.
        return screenWidth * normalizedSize;
    }

    // Размер с которым можно проскейлить цельный спрайт, не учитывая черные полосы сбоку, при вертикальным скролле
    public static float getTrueRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            InicializeNormalizeData();
        }
        // Ignores the camera aspect entirely. Example: screenHeight 10 and an input of 0.5 give 10
        // × 0.5 × 1.94117 ≈ 9.706.
        return screenHeight * normalizedSize * baseAspectRatio;
    }

    public static float getRealSizeY(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            InicializeNormalizeData();
        }
        return screenHeight * normalizedSize;
    }

    /// <summary>
    /// Does not initialize anything itself, so it requires orthoCamera to be set first.
    /// </summary>
    public static float GetLimitedAspect()
    {
        return Mathf.Max(Mathf.Min(orthoCamera.aspect, 1.7777f), 1.3333f);
    }

    public static GameObject createTextLabel(string labelName, string labelText, float textSize, TextAnchor textAnchor, TextAlignment textAlignment, Color textColor, Font font = null)
    {
        // -- New GameObject Will Be What Is Returned (Named After Function Call Param) --
        GameObject text = new GameObject(labelName);
        // Only this root object is moved to the Interface layer.
        text.layer = LayerMask.NameToLayer("Interface");

        // -- Defaults If Not Passed With Font ---
        if (defaultFont == null)
        {
            // Loaded lazily into the shared static and reused by every later label that passes no
            // font.
            defaultFont = Resources.Load("Fonts/LT_53664") as Font;
        }

        if (font == null)
        {
            font = defaultFont;
        }   

        // -- Default little bit Of Text Stuff --		
        TextMesh mesh = text.AddComponent<TextMesh>() as TextMesh;
        // -- Setup Needed Stuff About How Text Is Displayed On Screen		
        text.GetComponent<Renderer>().material = font.material;
        mesh.font = font;

        mesh.text = labelText;
        // characterSize is scaled by 0.4, so a textSize of 1 gives a characterSize of 0.4.
        mesh.characterSize = textSize * 0.4f;
        mesh.anchor = textAnchor;
        mesh.alignment = textAlignment;
        mesh.color = textColor;

        return text;
    }

    /// <summary>
    /// Shrinks the characterSize in steps of 0.004 until the rendered width drops below maxSize.
    /// Example: starting at 0.4 it tries 0.396, 0.392 and so on. If the text never fits, the loop
    /// stops after the last size above 0.04 and leaves the text at that smallest tried size. Null
    /// input, or an object without a renderer, is returned unchanged.
    /// </summary>
    public static TextMesh ResizeTextMesh(TextMesh text, float maxSize)
    {
        if (text == null)
        {
            return text;
        }

        Renderer sizeRenderer = text.gameObject.GetComponent<Renderer>();
        if (sizeRenderer != null)
        {
            for (float i = text.characterSize; i > 0.04f; i -= 0.004f)
            {
                text.characterSize = i;
                if (sizeRenderer.bounds.size.x < maxSize)
                {
                    return text;
                }
            }
        }

        return text;
    }

    public static GameObject createTexturedSprite(string planeName, Vector2 spriteSize, Material spriteMaterial, bool isNeedCollider = false)
    {
        // Uses a centred anchor and no flipping.
        return createTexturedSprite(planeName, spriteSize, spriteMaterial, isNeedCollider, new Vector2(0.5f, 0.5f));
    }

    public static GameObject createTexturedSprite(string planeName, Vector2 spriteSize, Material spriteMaterial, bool isNeedCollider, Vector2 spriteAnchor, bool isNeedFlipHorizontal = false, bool isNeedFlipVertical = false)
    {
        GameObject newPlane = new GameObject(planeName);

        MeshRenderer renderer = newPlane.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        renderer.castShadows = false;
        renderer.receiveShadows = false;
        renderer.sharedMaterial = spriteMaterial;

        MeshFilter newMesh = newPlane.AddComponent(typeof(MeshFilter)) as MeshFilter;
        // The mesh gets plain 0..1 UVs covering the whole texture. The corner order follows the
        // two flip flags.
        createMeshForSprite(newMesh, spriteSize, spriteAnchor, isNeedFlipHorizontal, isNeedFlipVertical);


        if (isNeedCollider)
        {
            // The box collider is added after the mesh, so it can size itself to the mesh bounds.
            newPlane.AddComponent(typeof(BoxCollider)); // Add A Box Collider For Mouse Over And What Not
        }

        return newPlane;
    }

    public static GameObject CreateInterfaceSprite(Transform parent, Vector3 position, string spriteName, Vector2 pivot, float sizeMult = 1f, bool mirror = false)
    {
        // The object is named after the sprite with ".png" removed, but the atlas lookup uses the
        // full spriteName. The atlas path is lowercased inside CreateSpriteFromAtlas.
        GameObject spriteObj = CreateSpriteFromAtlas(spriteName.Replace(".png", string.Empty), "Atlases/Interface2", spriteName, pivot, sizeMult, false, mirror);
        spriteObj.transform.parent = parent;
        spriteObj.transform.localPosition = position;
        spriteObj.layer = LayerMask.NameToLayer("Interface");

        return spriteObj;
    }

    public static GameObject CreateSpriteFromAtlas(string newSpriteName, string atlasName, string spriteName, float sizeMultiplier = 1f)
    {
        return CreateSpriteFromAtlas(newSpriteName, atlasName , spriteName, new Vector2(0.5f, 0.5f), sizeMultiplier);
    }

    public static GameObject CreateSpriteFromAtlas(string newSpriteName, string atlasName, string spriteName, float sizeMultiplier, bool isNeedFlipHorizontal, bool isNeedFlipVertical)
    {
        return CreateSpriteFromAtlas(newSpriteName, atlasName, spriteName, new Vector2(0.5f, 0.5f), sizeMultiplier, isNeedFlipHorizontal, isNeedFlipVertical);
    }

    public static GameObject CreateSpriteFromAtlas(string newSpriteName, string atlasName, string spriteName, bool isNeedFlipHorizontal, bool isNeedFlipVertical)
    {
        return CreateSpriteFromAtlas(newSpriteName, atlasName, spriteName, new Vector2(0.5f, 0.5f), 1, isNeedFlipHorizontal, isNeedFlipVertical);
    }

    /// <summary>
    /// An override of -1 means "not set". The override sizes are world units and are not scaled by
    /// the pixel formula, though sizeMultiplier still applies to them. If the sprite is missing,
    /// the error is logged and the returned object has a renderer but an empty mesh.
    /// </summary>
    public static GameObject CreateSpriteFromAtlas(string newSpriteName, string atlasName, string spriteName, Vector2 spriteAnchor, float sizeMultiplier = 1, bool isNeedFlipHorizontal = false, bool isNeedFlipVertical = false, float overrideSizeX = -1, float overrideSizeY = -1)
    {
        // Lowercased so it matches the keys stored by LoadAtlasInfo.
        atlasName = atlasName.ToLower();
        GameObject newSprite = new GameObject(newSpriteName);

        MeshRenderer renderer = newSprite.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        // GetAtlasMaterial loads the atlas if it is not cached yet. That is why the list search
        // below can find an atlas that was never loaded explicitly.
        renderer.sharedMaterial = GetAtlasMaterial(atlasName);
        renderer.castShadows = false;
        renderer.receiveShadows = false;

        MeshFilter newMesh = newSprite.AddComponent(typeof(MeshFilter)) as MeshFilter;

        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasName)
            {
                for (int ai = 0; ai < loadedAtlasData[i].atlasXmlData.sprite.Length; ai++) 
                {
                    if (loadedAtlasData[i].atlasXmlData.sprite[ai].name == spriteName)
                    {
                        float relativeHeight = GetRelativeHeight(loadedAtlasData[i].atlasXmlData.sprite[ai].height - texturePixelCrop * 2, baseScreenHeight);
                        float height = orthoCamera.orthographicSize * 2 * relativeHeight;
                        // Example: a sprite of 204 × 104 px with a crop of 2 becomes 200 × 100.
                        // Its relative height is 100 / 1080 ≈ 0.0926, so with orthographicSize 5
                        // the height is ≈ 0.926 and the width is 200 / 100 × 0.926 ≈ 1.852.
                        float width = (loadedAtlasData[i].atlasXmlData.sprite[ai].width - texturePixelCrop * 2) / (loadedAtlasData[i].atlasXmlData.sprite[ai].height - texturePixelCrop * 2) * height;
                        // For rotated sprites the overrides are written to the swapped axis. After
                        // the swap below, overrideSizeX always ends up as the final mesh width and
                        // overrideSizeY as the final mesh height.
                        if (overrideSizeX != -1)
                        {
                            if (!loadedAtlasData[i].atlasXmlData.sprite[ai].isRotated)
                            {
                                width = overrideSizeX;
                            }
                            else
                            {
                                height = overrideSizeX;
                            }
                        }

                        if (overrideSizeY != -1)
                        {
                            if (!loadedAtlasData[i].atlasXmlData.sprite[ai].isRotated)
                            {
                                height = overrideSizeY;
                            }
                            else
                            {
                                width = overrideSizeY;
                            }
                        }

                        // A rotated entry is stored turned in the atlas, so the quad's axes are
                        // swapped to show it upright.
                        if (loadedAtlasData[i].atlasXmlData.sprite[ai].isRotated)
                        {
                            float  w = height;
                            height = width;
                            width = w;
                        }

                        createMeshForSprite(newMesh, new Vector2(width * sizeMultiplier, height * sizeMultiplier), spriteAnchor);
                        SetUVFromAtlas(newMesh, loadedAtlasData[i].atlasXmlData, loadedAtlasData[i].atlasXmlData.sprite[ai], isNeedFlipHorizontal, isNeedFlipVertical);

                        return newSprite;
                    }
                }
            }
        }

        Debug.LogError("Sprite " + spriteName + " in " + atlasName + " atlas not found");
        return newSprite;
    }

    /// <summary>
    /// Unlike CreateSpriteFromAtlas, this does not load the atlas, so it returns (0, 0) unless the
    /// atlas is already cached. The search does not stop at a match, so if a name repeats, the last
    /// entry sets the result. Overrides and multipliers are not applied.
    /// </summary>
    public static Vector2 GetSpriteSize(string atlasName, string spriteName)
    {
        atlasName = atlasName.ToLower();
        Vector2 outVec = new Vector2(0, 0);

        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasName)
            {
                for (int ai = 0; ai < loadedAtlasData[i].atlasXmlData.sprite.Length; ai++)
                {
                    if (loadedAtlasData[i].atlasXmlData.sprite[ai].name == spriteName)
                    {
                        float relativeHeight = GetRelativeHeight(loadedAtlasData[i].atlasXmlData.sprite[ai].height - texturePixelCrop * 2, baseScreenHeight);
                        outVec.y = orthoCamera.orthographicSize * 2 * relativeHeight;
                        outVec.x = (loadedAtlasData[i].atlasXmlData.sprite[ai].width - texturePixelCrop * 2) / (loadedAtlasData[i].atlasXmlData.sprite[ai].height - texturePixelCrop * 2) * outVec.y;
                        if (loadedAtlasData[i].atlasXmlData.sprite[ai].isRotated)
                        {
                            float w = outVec.x;
                            outVec.x = outVec.y;
                            outVec.y = w;
                        }
                    }
                }
            }
        }

        return outVec;
    }

    public static Vector2 GetSpriteSizeByMaterial(Material spriteMaterial)
    {
        Vector2 outVec = new Vector2(0, 0);

        // Uses the texture's full pixel size with no crop. Example: a texture 540 px tall gives a
        // relative height of 0.5, so the quad's height equals orthographicSize.
        float relativeHeight = GetRelativeHeight(spriteMaterial.mainTexture.height, baseScreenHeight);
        outVec.y = orthoCamera.orthographicSize * 2 * relativeHeight;
        outVec.x = (float)spriteMaterial.mainTexture.width / (float)spriteMaterial.mainTexture.height * outVec.y;

        return outVec;
    }

    /// <summary>
    /// Vertex order matches createMeshForSprite: 0 bottom-left, 1 top-left, 2 top-right, 3
    /// bottom-right. corners[k] names the vertex that receives UV corner k. The vertical flag
    /// reverses the order, the horizontal flag swaps 0↔1 and 2↔3, and both together give 2, 3, 0,
    /// 1.
    /// </summary>
    public static void SetUVFromAtlas(MeshFilter spriteMesh, AtlasInfo atlasData, SriteInfo spriteData, bool isNeedFlipHorizontal = false, bool isNeedFlipVertical = false)
    {
        int[] corners = new int[4];
        if (!isNeedFlipHorizontal && !isNeedFlipVertical)
        {
            corners[0] = 0; corners[1] = 1; corners[2] = 2; corners[3] = 3;
        }
        else if (!isNeedFlipHorizontal && isNeedFlipVertical)
        {
            corners[0] = 3; corners[1] = 2; corners[2] = 1; corners[3] = 0;
        }
        else if (isNeedFlipHorizontal && !isNeedFlipVertical)
        {
            corners[0] = 1; corners[1] = 0; corners[2] = 3; corners[3] = 2;
        }
        else if (isNeedFlipHorizontal && isNeedFlipVertical)
        {
            corners[0] = 2; corners[1] = 3; corners[2] = 0; corners[3] = 1;
        }

        // A rotated atlas entry shifts every UV corner one vertex along. Unflipped, this gives
        // vertex order 3, 0, 1, 2 for the four atlas corners.
        if (spriteData.isRotated)
        {
            int[] newCornerOrder = new int[] { corners[0], corners[1], corners[2], corners[3] };
            corners[0] = newCornerOrder[3]; corners[1] = newCornerOrder[0]; corners[2] = newCornerOrder[1]; corners[3] = newCornerOrder[2];
        }

        Vector2[] uvs = new Vector2[4];
        // Atlas y runs down from the top, while UV v runs up, so v is measured from
        // atlasData.height. Example: an atlas 1024 px tall, top 0, height 104 and crop 2 give a
        // bottom v of (1024 − 0 − 104 + 2) / 1024 = 922/1024 and a top v of 1022/1024.
        uvs[corners[0]] = new Vector2((spriteData.left + texturePixelCrop) / atlasData.width, (atlasData.height - spriteData.top - spriteData.height + texturePixelCrop) / atlasData.height);
        uvs[corners[1]] = new Vector2((spriteData.left + texturePixelCrop) / atlasData.width, (atlasData.height - spriteData.top - texturePixelCrop) / atlasData.height);
        uvs[corners[2]] = new Vector2((spriteData.left + spriteData.width - texturePixelCrop) / atlasData.width, (atlasData.height - spriteData.top - texturePixelCrop) / atlasData.height);
        uvs[corners[3]] = new Vector2((spriteData.left + spriteData.width - texturePixelCrop) / atlasData.width, (atlasData.height - spriteData.top - spriteData.height + texturePixelCrop) / atlasData.height);

        // This must run after createMeshForSprite, because it replaces the UVs that method set and
        // relies on the mesh already having four vertices.
        spriteMesh.mesh.uv = uvs;
    }

    public static float GetRelativeHeight(float spriteHeightInPixels, float baseScreenHeightInPixels)
    {
        // Screen.height cancels out, so the result is simply spriteHeightInPixels /
        // baseScreenHeightInPixels. For example, 540 over 1080 gives 0.5.
        float relativeHeight = spriteHeightInPixels / Screen.height;
        relativeHeight *= (float)Screen.height / baseScreenHeightInPixels;
        return relativeHeight;
    }

    public static void createMeshForSprite(MeshFilter filter, Vector2 Size, Vector2 anchor, bool isNeedFlipHorizontal = false, bool isNeedFlipVertical = false)
    {
        Vector3[] vertices = new Vector3[4];
        int[] indices = new int[6];
        Vector2[] uv = new Vector2[4];
        int[] corners = new int[4];

        if (!isNeedFlipHorizontal && !isNeedFlipVertical)
        {
            corners[0] = 0; corners[1] = 1; corners[2] = 2; corners[3] = 3;
        }
        else if (!isNeedFlipHorizontal && isNeedFlipVertical)
        {
            corners[0] = 3; corners[1] = 2; corners[2] = 1; corners[3] = 0;
        }
        else if (isNeedFlipHorizontal && !isNeedFlipVertical)
        {
            corners[0] = 1; corners[1] = 0; corners[2] = 3; corners[3] = 2;
        }
        else if (isNeedFlipHorizontal && isNeedFlipVertical)
        {
            corners[0] = 2; corners[1] = 3; corners[2] = 0; corners[3] = 1;
        }

        // The anchor is a fraction of the size that sits at the local origin. Example: size (2, 1)
        // with anchor (0.5, 0.5) spans (-1, -0.5) to (1, 0.5). Anchor (1, 0.5) spans x from -2 to
        // 0.
        vertices[0] = new Vector3(-Size.x * anchor.x, -Size.y * anchor.y, 0);
        vertices[1] = new Vector3(-Size.x * anchor.x, Size.y - Size.y * anchor.y, 0);
        vertices[2] = new Vector3(Size.x - Size.x * anchor.x, Size.y - Size.y * anchor.y, 0);
        vertices[3] = new Vector3(Size.x - Size.x * anchor.x, -Size.y * anchor.y, 0);

        // PoligonIndex
        indices[0] = 0;
        indices[1] = 1;
        indices[2] = 2;
        indices[3] = 0;
        indices[4] = 2;
        indices[5] = 3;

        // UVs
        uv[corners[0]] = new Vector2(0, 0);
        uv[corners[1]] = new Vector2(0, 1);
        uv[corners[2]] = new Vector2(1, 1);
        uv[corners[3]] = new Vector2(1, 0);

        // Clearing first lets the same filter be rebuilt without a mismatch between the old and
        // new vertex arrays.
        filter.mesh.Clear();
        filter.mesh.vertices = vertices;
        filter.mesh.triangles = indices;
        filter.mesh.uv = uv;
        filter.mesh.RecalculateNormals();
    }

    public static bool IsAtlaInfoLoaded(string atlasPath)
    {
        // Lowercases before comparing, so callers may pass any case.
        atlasPath = atlasPath.ToLower();
        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasPath)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Loads the atlas on demand. Returns null only if loading failed and no entry was added.
    /// </summary>
    public static string[] GetAtlasSpriteNames(string atlasName)
    {
        atlasName = atlasName.ToLower();
        if (!IsAtlaInfoLoaded(atlasName))
        {
            LoadAtlasInfo(atlasName);
        }

        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasName)
            {
                string[] spriteNames = new string[loadedAtlasData[i].atlasXmlData.sprite.Length];
                for (int ai = 0; ai < loadedAtlasData[i].atlasXmlData.sprite.Length; ai++)
                {
                    spriteNames[ai] = loadedAtlasData[i].atlasXmlData.sprite[ai].name;
                }
                return spriteNames;
            }
        }

        return null;
    }

    /// <summary>
    /// Loads on demand. Returns null if loading failed, or if the entry exists but no material was
    /// found.
    /// </summary>
    public static Material GetAtlasMaterial(string atlasFolderPath)
    {
        atlasFolderPath = atlasFolderPath.ToLower();
        if (!IsAtlaInfoLoaded(atlasFolderPath))
        {
            LoadAtlasInfo(atlasFolderPath);
        }

        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasFolderPath)
            {
                return loadedAtlasData[i].atlasMaterial;
            }
        }

        return null;
    }

    /// <summary>
    /// Set true by InicializeNormalizeData once a camera has supplied the sizes. Every getReal*
    /// helper checks it.
    /// </summary>
    public static bool isNormalizeDataReady = false;

    /// <summary>
    /// Root object of the two edge bars. It is created once and kept across scenes.
    /// </summary>
    public static GameObject blackLimiter;

    public static void MakeInterfaceLayer(GameObject sourceObject, string layerName = "Interface")
    {
        // Passing true includes inactive children. The result also contains sourceObject itself,
        // so the root changes layer too.
        Transform[] allSprites = sourceObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < allSprites.Length; ++i)
        {
            allSprites[i].gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }

    /// <summary>
    /// A scratch label used only for measuring. It is destroyed and rebuilt at the start of each
    /// WrapWord call.
    /// </summary>
    private static TextMesh meshForBounds;
    /// <summary>
    /// The number of lines produced by the latest WrapWord call. It is shared static output, so
    /// read it right after the call.
    /// </summary>
    public static int rowCountInLastUseWrapWord;
    /// <summary>
    /// Grows a candidate line one character at a time and measures its rendered width. When the
    /// width exceeds textWidth, a newline is inserted after the last space or, if no space has
    /// appeared since the last break, just before the current character. Example: "ab cd"
    /// overflowing at 'd' becomes "ab \ncd" and the count becomes 2.
    /// </summary>
    public static string WrapWord(string forText, float textWidth, float characterSize, bool isNeedBrakeLineAfterDot = true, bool isStandartFont = true)
    {
        string text = forText;

        int lastSpacePosition = 0;
        int lastBreakPosition = 0;

        float bnd = 0;
        rowCountInLastUseWrapWord = 1;
        bool isBreakAfterSpace = false;

        if (meshForBounds != null)
        {
            DestroyImmediate(meshForBounds.gameObject);
        }

        if (isStandartFont)
        {
            meshForBounds = createTextLabel("CalculateBounds", forText, characterSize, TextAnchor.MiddleLeft, TextAlignment.Center, Color.white, null).GetComponent<TextMesh>();
        }
        else
        {
            meshForBounds = createTextLabel("CalculateBounds", forText, characterSize, TextAnchor.MiddleLeft, TextAlignment.Center, Color.white, ArialFont).GetComponent<TextMesh>();
        }
        // The measuring label is moved to (-20, -20, 0).
        meshForBounds.transform.position = new Vector3(-20, -20, 0);

        for (int i = 0; i < text.Length; ++i)
        {
            // Text.Length is re-read on every pass and grows with each insert. Input longer than
            // 750 characters is returned unchanged with a count of 1, and longer output stops
            // being processed once it passes 750 characters.
            if (text.Length > 750)
            {
                break;
            }

            meshForBounds.text = text.Substring(lastBreakPosition, i + 1 - lastBreakPosition);

            bnd = meshForBounds.GetComponent<Renderer>().bounds.size.x;
            if (bnd > textWidth)
            {
                if (!isBreakAfterSpace)
                {
                    lastSpacePosition = i - 1;
                }

                // The newline goes after the space, which stays in the text. The next line starts
                // at lastSpacePosition + 2, skipping the inserted newline.
                text = text.Insert(lastSpacePosition + 1, "\n");
                rowCountInLastUseWrapWord++;

                lastBreakPosition = lastSpacePosition + 2;
                isBreakAfterSpace = false;
            }

            if (isNeedBrakeLineAfterDot)
            {
                // A dot breaks the line unless it follows a digit, as in "3.5", or is the last
                // character. The break is also skipped at index 0.
                if (text[i] == '.' && i > 0 && !IsNumber(text[i - 1]) && i + 1 < text.Length)
                {
                    text = text.Insert(i + 1, "\n");
                    // The newline replaces the character after the dot. Example: "Hi. Go" becomes
                    // "Hi.\nGo".
                    text = text.Remove(i + 2, 1);
                    rowCountInLastUseWrapWord++;

                    lastBreakPosition = i + 1;
                    isBreakAfterSpace = false;
                }
            }

            if (text[i] == ' ')
            {
                lastSpacePosition = i;
                isBreakAfterSpace = true;
            }
        }

        return text;
    }

    /// <summary>
    /// Accepts only the ASCII digits 0–9.
    /// </summary>
    public static bool IsNumber(char symbol)
    {
        if (symbol == '0' || symbol == '1' || symbol == '2' || symbol == '3' || symbol == '4' || symbol == '5' || symbol == '6' || symbol == '7' || symbol == '8' || symbol == '9')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the path exactly, without lowercasing, so it only matches when given the lowercase
    /// key. It releases the material and, if set, the bundle with all its loaded assets, then
    /// removes only the first matching entry.
    /// </summary>
    public static void UnloadAtlasInfo(string atlasFolderPath)
    {
        for (int i = 0; i < loadedAtlasData.Count; i++)
        {
            if (loadedAtlasData[i].atlasPath == atlasFolderPath)
            {
                Resources.UnloadAsset(loadedAtlasData[i].atlasMaterial);
                loadedAtlasData[i].atlasMaterial = null;

                if (loadedAtlasData[i].bundleLink != null)
                {
                    loadedAtlasData[i].bundleLink.Unload(true);
                }

                loadedAtlasData.RemoveAt(i);

                return;
            }
        }
    }

    /// <summary>
    /// Does nothing if the lowercased path is already cached. On any exception the error is logged
    /// and no entry is added, so later lookups return null or report the sprite as not found.
    /// </summary>
    public static void LoadAtlasInfo(string atlasFolderPath, bool isNeedLoadFromAssetBundle = false)
    {
        if (!IsAtlaInfoLoaded(atlasFolderPath.ToLower()))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AtlasInfo));
            try
            {
                System.IO.Stream filestream;

                AtlasData newAtlasData = new AtlasData();
                newAtlasData.atlasPath = atlasFolderPath.ToLower();

                // On low-RAM devices the "_low" variant is preferred. In Resources mode the XML
                // always comes from the plain folder.
                string postfix = atlasFolderPath;
                if (BaseFunctions.IsLowRAMDevice())
                {
                    postfix += "_low";
                }

                if (!isNeedLoadFromAssetBundle)
                {
                    filestream = new System.IO.MemoryStream(((TextAsset)Resources.Load(atlasFolderPath + "/AtlasXmlData", typeof(TextAsset))).bytes);
                    newAtlasData.atlasMaterial = (Material)Resources.Load(postfix + "/AtlasMaterial");
                    if (newAtlasData.atlasMaterial == null)
                    {
                        newAtlasData.atlasMaterial = (Material)Resources.Load(atlasFolderPath + "/AtlasMaterial");
                    }
                }
                else
                {
                    AssetBundle bundle = null;
                    // The bundle file sits under the device bundle path and the client bundle
                    // version. Its file name is the postfixed path with slashes replaced by
                    // underscores, lowercased.
                    byte[] bundleBytes = System.IO.File.ReadAllBytes(BundleManager.GetDevicePath() + "/" + BundleManager.clientAssetBundlesVersion.ToString() + "/" + postfix.Replace("/", "_").ToLower());
                    bundle = AssetBundle.LoadFromMemory(bundleBytes);
                    bundleBytes = null;

                    TextAsset xmlAsset = (TextAsset)bundle.LoadAsset("Assets/Resources_assets/" + postfix + "/AtlasXmlData.xml");
                    newAtlasData.atlasMaterial = (Material)bundle.LoadAsset("Assets/Resources_assets/" + postfix + "/AtlasMaterial.mat");

                    // Passing false frees the bundle itself but keeps the XML and material already
                    // loaded from it alive.
                    bundle.Unload(false);

                    filestream = new System.IO.MemoryStream(xmlAsset.bytes);
                    // Renamed after the postfixed path with slashes replaced by underscores.
                    newAtlasData.atlasMaterial.name = "AtlasMaterial" + postfix.Replace("/", "_");
                }

                newAtlasData.atlasXmlData = (AtlasInfo)serializer.Deserialize(filestream);
                filestream.Dispose();

                if (BaseFunctions.IsLowRAMDevice())
                {
                    // The collection runs only on low-RAM devices, after the stream has been
                    // disposed.
                    System.GC.Collect();
                }

                loadedAtlasData.Add(newAtlasData);
            }
            catch (Exception e)
            {
                Debug.LogError("Load atlas:" + atlasFolderPath + " error! " + e.ToString());
            }
        }
    }

    /// <summary>
    /// Uses the asset name, lowered, as the key.
    /// </summary>
    public static void LoadAtlasInfo(TextAsset atlasXmlFile)
    {
        // IsAtlaInfoLoaded lowercases the name itself, so the cache check matches the stored key.
        if (!IsAtlaInfoLoaded(atlasXmlFile.name))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AtlasInfo));
            try
            {
                System.IO.Stream filestream = new System.IO.MemoryStream(atlasXmlFile.bytes);

                AtlasData newAtlasData = new AtlasData();
                newAtlasData.atlasPath = atlasXmlFile.name.ToLower();
                newAtlasData.atlasXmlData = (AtlasInfo)serializer.Deserialize(filestream);
                filestream.Dispose();

                loadedAtlasData.Add(newAtlasData);

                // The material is loaded after the entry is added. LoadMaterial uses the
                // lowercased name as its Resources folder.
                loadedAtlasData[loadedAtlasData.Count - 1].LoadMaterial();
            }
            catch (Exception e)
            {
                Debug.LogError("Load atlas error! " + e.ToString());
            }
        }
    }
}
