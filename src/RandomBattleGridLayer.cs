using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Random battle screen: the wheel with the awards the server put on it, the opponent found for the
/// player, and the fight and leave buttons. The server sends the grid (gridParameters) and later
/// the opponent's avatar; the buttons answer it through GameActivity.
/// </summary>
public class RandomBattleGridLayer : BaseLayer
{
	public class AwardConstruct
	{
		public RewardTypeImage type;
		public int count;

		public AwardConstruct(RewardTypeImage _type, int _count)
		{
			type = _type;
			count = _count;
		}
	}

	public static RandomBattleGridLayer instance;
	public static IDictionary gridParameters;

	public WheelControl wheel;
	public AvatarComponent enemyAvatar;
	public Text enemyNameText;
	public Button fightButton;
	public Button backButton;

	void Awake()
	{
		instance = this;
	}

	protected override void Init()
	{
		HandleBackAction();
		fightButton.onClick.AddListener(OnFightButtonClick);
		backButton.onClick.AddListener(OnBackButtonClick);
	}

	/// <summary>
	/// awards is a list of {"type", "count"}; the wheel is built only from a full set of 16.
	/// prize_index, when sent, turns the wheel to that sector.
	/// </summary>
	protected override void OnShow()
	{
		fightButton.interactable = true;
		if (gridParameters == null)
			return;

		if (gridParameters.Contains("awards"))
		{
			IList awards = (IList)gridParameters["awards"];
			List<AwardConstruct> awardList = new List<AwardConstruct>();
			for (int i = 0; i < awards.Count; i++)
			{
				IDictionary award = (IDictionary)awards[i];
				awardList.Add(new AwardConstruct((RewardTypeImage)(int)(double)award["type"], (int)(double)award["count"]));
			}
			if (awardList.Count >= 16)
			{
				wheel.CreateAwards(awardList);
			}
		}

		if (gridParameters.Contains("prize_index"))
		{
			wheel.SetToTargetPrize((int)(double)gridParameters["prize_index"]);
		}

		enemyAvatar.gameObject.SetActive(false);
		enemyNameText.text = string.Empty;
		if (gridParameters.Contains("enemy_data"))
		{
			UpdateEnemyAvatar((IDictionary)gridParameters["enemy_data"]);
		}
	}

	/// <summary>
	/// data holds the opponent's name, title_id and avatar_data; prize_index, when sent, is the
	/// server's answer to the fight button: the wheel spins to that sector, and once it stops the
	/// battle is asked for.
	/// </summary>
	public static void UpdateEnemyAvatar(IDictionary data)
	{
		if (instance == null || !IsDisplayed(instance) || data == null)
			return;

		instance.enemyNameText.text = Catalogs.GetStringField(data, "name", string.Empty);
		instance.enemyAvatar.gameObject.SetActive(true);
		instance.enemyAvatar.titleId = Catalogs.GetIntField(data, "title_id", 1);
		if (data.Contains("avatar_data"))
		{
			instance.enemyAvatar.avatarData = new AvatarData((IDictionary)data["avatar_data"]);
		}
		instance.enemyAvatar.UpdateImages();
		if (data.Contains("prize_index"))
		{
			instance.wheel.StartRotating((int)(double)data["prize_index"], delegate
			{
				GameActivity.SendMessageToGameActivity("get_next_battle", string.Empty);
			});
		}
	}

	public void OnFightButtonClick()
	{
		fightButton.interactable = false;
		GameActivity.SendMessageToGameActivity("get_next_battle", string.Empty);
	}

	public void OnBackButtonClick()
	{
		GameActivity.SendMessageToGameActivity("on_exit_from_activity_layer", string.Empty);
	}

	public override bool OnBackActionApply()
	{
		OnBackButtonClick();
		return true;
	}
}
