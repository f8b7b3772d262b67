/*
 * Reports a setting choice while the object sits near its local origin on one axis. On each frame
 * where its local x (or y, when not horizontal) lies strictly between -0.15 and 0.15, the delegate
 * is called with positionId and itemId.
 */
using UnityEngine;


public class SettingSwitcher : MonoBehaviour
{
    public delegate void ChangeSettingDelegate(int positionId, int itemId);

    public int positionId;
    public int itemId;
    
    Transform objectTransform;

    public ChangeSettingDelegate settingSwitcher;

    bool isXAxis = true;

    /// <summary>
    /// isHorizontalAxis picks which local coordinate Update tests.
    /// </summary>
    public void Initialize(int newPositionId, int newItemId, bool isHorizontalAxis, ChangeSettingDelegate newDelegate)
    {
        itemId = newItemId;
        positionId = newPositionId;
        settingSwitcher = newDelegate;
        isXAxis = isHorizontalAxis;
    }
    
    void Start()
    {
        objectTransform = transform;
    }

    void Update()
    {
        if (isXAxis)
        {
            // This fires on every frame the object is inside the window, not once per entry.
            if ((objectTransform.localPosition.x > -0.15f) && (objectTransform.localPosition.x < 0.15f) && (settingSwitcher != null))
                settingSwitcher(positionId, itemId);
            else
                return;
        }
        else
        {
            if ((objectTransform.localPosition.y > -0.15f) && (objectTransform.localPosition.y < 0.15f) && (settingSwitcher != null))
                settingSwitcher(positionId, itemId);
            else
                return;
        }
    }
}
