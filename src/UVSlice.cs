/*
 * Finds the vertical UV range the sprite occupies in its texture and maps a 0 to 1 fill value into
 * that range. The result is passed to the material's "_SliceLimit" property.
 */
using UnityEngine;

public class UVSlice : MonoBehaviour
{
    public static Shader sliceShader;

    private SpriteRenderer sprite;
    private float minUV_Y;
    private float maxUV_Y = 1;
    private float val = 1;
    private bool isInit = false;

    void Awake()
    {
        sprite = gameObject.GetComponent<SpriteRenderer>();

        Init();

        SetUVSlice(val);
    }
    private void Init()
    {
        if (sprite != null && sprite.sprite != null)
        {
            maxUV_Y = 0f;
            minUV_Y = 1f;

            Vector2[] UVs = sprite.sprite.uv;
            for (int i = 0; i < UVs.Length; i++)
            {
                if (UVs[i].y > maxUV_Y)
                {
                    maxUV_Y = UVs[i].y;
                }

                if (UVs[i].y < minUV_Y)
                {
                    minUV_Y = UVs[i].y;
                }
            }

            isInit = true;
        }
    }
    public void SetUVSlice(float newUVlimit)
    {
        val = newUVlimit;
        if (sprite != null && sprite.sprite != null)
        {
            if (!isInit)
            {
                Init();
            }
            // Maps the fraction into the sprite's own UV span: with y from 0.25 to 0.75, val 0.5
            // gives 0.5 and val 1 gives 0.75. Init is retried here in case no sprite was assigned
            // at Awake.
            sprite.material.SetFloat("_SliceLimit", minUV_Y + (maxUV_Y - minUV_Y) * val);
        }
    }
}
