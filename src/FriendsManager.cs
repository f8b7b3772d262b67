using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's friends as the server keeps them: the friends list, the friendship offers and the
/// requests that other players sent, with the calls that change them.
/// </summary>
public class FriendsManager
{
	public const string GET_FRIENDS_DATA = "get_friends_data";
	public const string ADD_FRIEND = "add_friend";
	public const string DELETE_FRIEND = "delete_friend";

	public static List<FriendData> friends = new List<FriendData>();
	public static List<FriendData> friendsOffers = new List<FriendData>();
	public static List<FriendData> requestedFriends = new List<FriendData>();

	/// <summary>
	/// Asks the server for all lists at once, for example after a sign-in that may bring new social
	/// friends.
	/// </summary>
	public static void GetInitialFriendData()
	{
		ServerOperations.CallUniversallCommand(GET_FRIENDS_DATA, new string[0], new string[0], delegate(string response)
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data != null)
			{
				OnFriendsChange(data);
			}
		});
	}

	/// <summary>
	/// Friends known only through the network the player signed out of leave the list.
	/// </summary>
	public static void ProcessSocialLogout(string socialType)
	{
		friends.RemoveAll(friend => friend.socialType == socialType && !friend.isServerFriend);
		UpdateBadges();
	}

	public static bool isServerFriend(int serverId)
	{
		return friends.Exists(friend => friend.serverId == serverId && friend.isServerFriend);
	}

	public static bool isServerFriendWithSocial(int serverId)
	{
		return friends.Exists(friend => friend.serverId == serverId && !string.IsNullOrEmpty(friend.socialType));
	}

	/// <summary>
	/// finishAction receives the server's answer, or "OperationFailed".
	/// </summary>
	public static void AddNewFriend(int serverId, Action<string> finishAction)
	{
		ServerOperations.CallUniversallCommand(ADD_FRIEND, new string[] { "friend_id" }, new string[] { serverId.ToString() }, delegate(string response)
		{
			IDictionary data = MiniJSON_dortador.jsonDecode(response) as IDictionary;
			if (data != null)
			{
				OnFriendsChange(data);
			}
			if (finishAction != null)
			{
				finishAction(response);
			}
		});
	}

	public static void DeleteFriend(int serverId, Action<string> finishAction)
	{
		ServerOperations.CallUniversallCommand(DELETE_FRIEND, new string[] { "friend_id" }, new string[] { serverId.ToString() }, delegate(string response)
		{
			if (response != "OperationFailed")
			{
				friends.RemoveAll(friend => friend.serverId == serverId && string.IsNullOrEmpty(friend.socialType));
				FriendData socialFriend = friends.Find(friend => friend.serverId == serverId);
				if (socialFriend != null)
				{
					socialFriend.isServerFriend = false;
				}
				UpdateBadges();
			}
			if (finishAction != null)
			{
				finishAction(response);
			}
		});
	}

	public static int IncomingFriendsRequestCount()
	{
		return requestedFriends.Count;
	}

	public static void SetFriendsOffers(IList offersData)
	{
		friendsOffers = ParseList(offersData);
	}

	public static void ParseRequestedFriendsListData(IList requestsData)
	{
		requestedFriends = ParseList(requestsData);
		UpdateBadges();
	}

	/// <summary>
	/// The server's push that one of the lists changed; each list it carries replaces the old one.
	/// </summary>
	public static void OnFriendsChange(IDictionary data)
	{
		if (data.Contains("friends"))
		{
			friends = ParseList((IList)data["friends"]);
		}
		if (data.Contains("friends_data"))
		{
			SetFriendsOffers((IList)data["friends_data"]);
		}
		if (data.Contains("requested_friends"))
		{
			ParseRequestedFriendsListData((IList)data["requested_friends"]);
		}
		UpdateBadges();
	}

	/// <summary>
	/// A friend known through a social network gets the battle request there; false when the
	/// friend has no such link.
	/// </summary>
	public static bool TrySendSocialRequestToBattle(int serverId)
	{
		FriendData socialFriend = friends.Find(friend => friend.serverId == serverId && !string.IsNullOrEmpty(friend.socialId));
		if (socialFriend == null)
		{
			return false;
		}
		ServerOperations.SendBattleInviteNotification(socialFriend.socialId, null);
		return true;
	}

	static List<FriendData> ParseList(IList listData)
	{
		List<FriendData> result = new List<FriendData>();
		for (int i = 0; i < listData.Count; i++)
		{
			result.Add(new FriendData((IDictionary)listData[i]));
		}
		return result;
	}

	static void UpdateBadges()
	{
		NavigationLayer.UpdateUIContent();
		MultiplayerLayer.UpdateUIContent();
	}
}
