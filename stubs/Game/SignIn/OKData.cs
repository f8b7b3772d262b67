// Stand-in for the OK plugin's user data: nobody is signed in.
public class OKData
{
	public class UserInfo
	{
		public string socialId = string.Empty;
	}

	public static UserInfo userInfo = new UserInfo();
}
