using UnityEngine;

/// <summary>
/// State of the older in-battle help: whether it is to start or go on in the next battle, the step
/// it has reached out of helpStatesCount, and whether the guide is complete.
/// </summary>
public class HelpMenu : MonoBehaviour
{
	public static bool isNeedStartHelp = false;
	public static bool isNeedContinueHelp = false;
	public static bool isGuideComplete = true;

	public static int helpState = 0;
	public static int helpStatesCount = 3;
}
