// Stand-in for the VK plugin's user data: nobody is signed in.
public class VKData
{
	public class UserInfo
	{
		public string socialId = string.Empty;
	}

	public static UserInfo userInfo = new UserInfo();
}
