/*
 * Loads a replacement bump-specular shader and warms all shaders at startup, then swaps that
 * shader into any material using "Mobile/Bumped Specular".
 */
using UnityEngine;

public class WebGLShaderPreloader : MonoBehaviour
{
    public static Shader BumpedSpecular;

    void Awake()
    {
        BumpedSpecular = Resources.Load<Shader>("Shaders/Mobile-BumpSpec");
        Shader.WarmupAllShaders();
    }

    public static Material ReassignShader(Material mat)
    {
        if (mat.shader.name.Equals("Mobile/Bumped Specular"))
            mat.shader = BumpedSpecular;
        return mat;
    }
}
