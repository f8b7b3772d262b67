/*
 * Builds a row of five dots spaced 0.5 apart from x -1, and cycles their alphas every 0.1 seconds
 * while animation is on. The effect is a bright dot stepping along the row with a fading tail.
 */
using UnityEngine;

public class WaitingPoints : MonoBehaviour
{
    /// <summary>
    /// Alpha steps, indexed from dimmest to brightest. The dots start with them in order, so the
    /// rightmost starts brightest.
    /// </summary>
    public static float[] pointTransparent = new float[] { 0.2f, 0.2f, 0.5f, 0.7f, 1f };
    public static Color pointColor = new Color(1f, 1f, 1f, 1f); // PERFORMANCE 

    public bool isNeedAnimateWaiting;
    public GameObject[] waitingPoints;
    public float pointTimer;
    public int transparentOffset;

    public static GameObject CreateWaitingPoints(string objectName, bool isNeedStart = false, float yOffset = -1.2f)
    {
        GameObject newObject = new GameObject(objectName);
        WaitingPoints newComponent = newObject.AddComponent<WaitingPoints>();

        // CREATE 5 POINTS
        newComponent.waitingPoints = new GameObject[5];

        Material pointMaterial = (Resources.Load("Interface/Materials/PointWaiting") as Material);

        Vector2 initSize = SpriteCreator.GetSpriteSizeByMaterial(pointMaterial);
        for (int i = 0; i < 5; i++)
        {
            newComponent.waitingPoints[i] = SpriteCreator.createTexturedSprite("Point", initSize, pointMaterial);
            newComponent.waitingPoints[i].transform.parent = newObject.transform;
            newComponent.waitingPoints[i].transform.localPosition = new Vector3(-1f + i * 0.5f, yOffset, 0f);
            newComponent.waitingPoints[i].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, pointTransparent[i]);
            newComponent.waitingPoints[i].layer = LayerMask.NameToLayer("Interface");
        }

        if (isNeedStart)
        {
            newComponent.StartAnimation();
        }

        return newObject;
    }

    public void StartAnimation()
    {
        isNeedAnimateWaiting = true;
    }
    public void StopAnimation()
    {
        isNeedAnimateWaiting = false;
    }

    void Update()
    {
        if (isNeedAnimateWaiting)
        {
            if (pointTimer > 0f)
            {
                pointTimer -= Time.deltaTime;
            }
            else
            {
                // Waits out the 0.1 second delay, then advances the bright position by one.
                pointTimer = 0.1f;
                transparentOffset++;
                for (int i = 0; i < 5; i++)
                {
                    // The dot at distance d from transparentOffset, taken mod 5, gets
                    // pointTransparent[4 - d]. With offset 1, dots 0 to 4 get 0.7, 1, 0.7, 0.5,
                    // 0.2. Once offset passes 4, the distance is offset - i, so the brightest dot
                    // is the one where i equals offset mod 5. The shared static colour only
                    // carries the alpha to each assignment.
                    pointColor.a = pointTransparent[4 - (Mathf.Abs(i - transparentOffset) % 5)];

                    waitingPoints[i].GetComponent<Renderer>().material.color = pointColor;
                }
            }
        }
    }
}
