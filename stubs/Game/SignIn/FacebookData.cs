// Stand-in for the Facebook plugin's user and friends data: nobody is signed in, so no data from
// the plugin is taken and the friends list stays empty.
using System.Collections.Generic;

public class FacebookData
{
	public class UserBaseInfo
	{
		public string socialId = string.Empty;
		public string idInSocialNetwork = string.Empty;
		public bool isInstalledApp;
	}

	public static UserBaseInfo userInfo = new UserBaseInfo();
	public static UserBaseInfo userFacebookBaseInfo = userInfo;
	public static List<UserBaseInfo> userFriendsFacebookBaseInfo = new List<UserBaseInfo>();

	public static bool SetUserData(string userDataInJsonFormat)
	{
		return false;
	}

	public static bool SetFriendsData(string friendsDataInJsonFormat)
	{
		return false;
	}

	public static void SortFriendsData()
	{
	}

	public static Dictionary<string, string> GetIntentParameters(string intentDataInJsonFormat)
	{
		return new Dictionary<string, string>();
	}
}
