using System.Collections;

/// <summary>
/// One player of the friends lists as the server describes it: a friend, an offer or a request.
/// </summary>
public class FriendData
{
	public int serverId;
	public string gameNickname;
	public int level;
	public AvatarData avatarData;
	/// <summary>
	/// Empty when the friendship was made in the game; otherwise the short name of the social
	/// network ("fb", "vk", "ok", "gp", "gc", "ms") through which the two players know each other.
	/// </summary>
	public string socialType;
	public string socialId;
	public bool isServerFriend;

	public FriendData(IDictionary data)
	{
		serverId = Catalogs.GetIntField(data, "id", -1);
		gameNickname = Catalogs.GetStringField(data, "name");
		level = Catalogs.GetIntField(data, "title_id", 0);
		if (data.Contains("avatar_data"))
		{
			avatarData = new AvatarData((IDictionary)data["avatar_data"]);
		}
		socialType = Catalogs.GetStringField(data, "social_type");
		socialId = Catalogs.GetStringField(data, "social_id");
		isServerFriend = Catalogs.GetIntField(data, "is_server_friend", 1) == 1;
	}
}
