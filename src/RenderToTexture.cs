using UnityEngine;
using System.Collections;

public class RenderToTexture : MonoBehaviour {

    public static int createdTexturesCount = 0;
    public static Shader simpleAlpha;

    /// <summary>
    /// Builds a sprite whose material shows a render texture filled by a temporary orthographic
    /// camera placed against the object.
    /// </summary>
    public static GameObject CreateRenderedObject(GameObject objectToRender, float spriteSizeMultiplier, int textureWidth, int textureHeight, int textureDepth, float cameraOrthoSize)
    {
        if (simpleAlpha == null)
        {
            simpleAlpha = Shader.Find("Sprites/Diffuse");
        }

        // Each call allocates a new render texture and material that the sprite keeps using after
        // the camera is gone.
        RenderTexture renderTexture  = new RenderTexture(textureWidth, textureHeight, textureDepth);                //создание временной рендер текструры
        Material renderedmaterial = new Material(simpleAlpha);  //использовать шейдер для прозрачного png
        renderedmaterial.mainTexture = renderTexture;

        GameObject renderObject = new GameObject("CameraForRender" + createdTexturesCount);                         //создание объекта для рендера префаба
        // Each camera gets its own height, 10 units apart from 40 up, so several renders in one
        // frame do not overlap.
        renderObject.transform.position = new Vector3(0, 40 + (createdTexturesCount * 10), 0);                      //расположить объект далеко, чтоб не мешал в сцене

        Camera cameraScript = renderObject.AddComponent<Camera>();                                                  //создание камеры
        cameraScript.orthographic = true;                                                                           //выбрать орфографическую камеру вместо обычной
        cameraScript.orthographicSize = cameraOrthoSize;
        cameraScript.targetTexture = renderTexture;                                                                 //рисовать в заданную рендер текстуру
        // Aspect is forced to 1, so a non-square texture size is stretched.
        cameraScript.aspect = 1;
        // Zero alpha lets the rendered object keep a transparent surround in the sprite.
        cameraScript.backgroundColor = new Color(0, 0, 0, 0);                                                       //сделать фон камеры прозрачным
        
        ZeroLevelMenu.SetParentAndPosition(renderObject, objectToRender, new Vector3(0, 0, 2), false);              //разместить камеру над объектом

        Vector2 spriteMaterialSize = SpriteCreator.GetSpriteSizeByMaterial(renderedmaterial);                       //посчитать размер спрайта с учетом размера текстуры

        //создание спрайта с материалом рендер текстуры
        GameObject makedObject = SpriteCreator.createTexturedSprite("GeneratedObject", spriteMaterialSize * spriteSizeMultiplier, renderedmaterial, false, new Vector2(0.5f, 0.5f), false, false);

        
        // The camera must survive until the frame has rendered into the texture, so its removal is
        // deferred through a coroutine on another object.
        Timer.instance.StartCoroutine(SaveRenderToTexture2D(cameraScript, textureWidth, textureHeight, renderTexture, makedObject));

        // Counted after use so the camera name and height offset are unique per call.
        createdTexturesCount++;
        return makedObject;
    }

    static IEnumerator SaveRenderToTexture2D(Camera cameraScript, int textureWidth, int textureHeight, RenderTexture tempRender, GameObject calculatedObject)
    {
        yield return new WaitForEndOfFrame();

        // The texture is detached before the camera is destroyed so it keeps its last rendered
        // image.
        cameraScript.targetTexture = null;                                                                          //отвязать рендер текстуру от камеры

        DestroyImmediate(cameraScript.gameObject);
    }
}
