// Stand-in for the Xbox Live plugin's user data: nobody is signed in.
using System;

public class XboxLiveData
{
	public class User
	{
		public string socialId = string.Empty;
	}

	public static User user = new User();
	public static Action onFriendsUpdated;
}
