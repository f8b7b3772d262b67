using UnityEngine;

/// <summary>
/// State of the older end-of-battle screen: its root object while it is shown, which the additional
/// camera moves, and whether the way back to the main menu has started.
/// </summary>
public class FinishBattleMenu : MonoBehaviour
{
	public static GameObject finishBattleMenuObject = null;
	public static bool isGoingToMainMenuStarted = false;
}
