/*
 * Declares two callback delegate types and an enum of native dialog modes; holds no logic.
 */
using UnityEngine;

public delegate void EndDelegate();
public delegate void FriendsStatuses(ServerOperations.FriendsStatusInfo[] friendsStatusesInfo);

namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
}
