using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends list: one row per friend with his name and title; a tap opens his profile. The
/// menu hands over its money shadow fader (external_chameleon) so the list can fade it with its
/// own.
/// </summary>
public class FriendsLayer : BaseLayer
{
	public static ScrollComponent scroll_component;
	public static ChameleonFader external_chameleon;
	static FriendsLayer instance = null;
	static System.Collections.Generic.Dictionary<ScrollElement, int> row_server_ids = new System.Collections.Generic.Dictionary<ScrollElement, int>();

	protected override void Init()
	{
		instance = this;
		scroll_component = LoadComponent<ScrollComponent>();
		scroll_component.Init(1);
		scroll_component.row_height = 130;
		scroll_component.rows_span = 14;
		scroll_component.SetModeAuto(false);
		scroll_component.SetIndent(new Vector4(140, 140, 0, 0));
		scroll_component.select_action = OnElementSelected;
	}

	protected override void OnShow()
	{
		UpdateUIContent();
		GoogleAnalytics.SetScreen("friends");
	}

	public static void UpdateUIContent()
	{
		if (!IsDisplayed(instance))
			return;

		scroll_component.Clear(true);
		row_server_ids.Clear();
		for (int i = 0; i < FriendsManager.friends.Count; i++)
		{
			FriendData friend = FriendsManager.friends[i];
			ScrollElement row = ScrollElement.CreateEmpty<ScrollElement>(130);
			GameObject label = new GameObject("Name");
			label.transform.SetParent(row.transform, false);
			label.AddComponent<Text>().text = friend.gameNickname + "  " + friend.level;
			row.is_unify_size = true;
			scroll_component.AddElement(row);
			row_server_ids.Add(row, friend.serverId);
		}
		scroll_component.UpdatecontentSize();
	}

	public static void OnElementSelected(ScrollElement element)
	{
		if (element != null && row_server_ids.ContainsKey(element))
		{
			OtherPlayerProfileMenu.ShowOtherPlayerInfo(row_server_ids[element]);
		}
	}
}
