using UnityEngine;

/// <summary>
/// The older friends screen; its introduction guide state is kept in
/// GamePreferences.friendMenuGuideState as one of the FriendsIntroState values.
/// </summary>
public class FriendMenu : MonoBehaviour
{
	public class FriendsIntroState
	{
		public const int NeedUnlock = 1;
	}
}
