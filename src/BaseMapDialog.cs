/*
 * A component with no behaviour of its own; its nested enum pins each dialog state to a fixed
 * integer, 0 to 5.
 */
using UnityEngine;

public class BaseMapDialog : MonoBehaviour
{
    public enum DialogState
    {
        ProcessingOnServer = 0,
        AwardGained = 1,
        AwardInCooldown = 2,
        TitleMismatch = 3,
        ChooseAction = 4,
        LivesEnded = 5
    }
}
