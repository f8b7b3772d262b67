/*
 * Shows the local player's flag, built from PlayerData.preferences, and slides it into place.
 * OnShow copies the player's title, avatar, colors, scores and clan into the flag and parks it at
 * x=200. If the flag's parts loaded on an earlier show, it starts the slide right away. On the
 * first show, Update waits until the bottom part and the first clan icon report loaded, then
 * starts the slide once.
 */
using UnityEngine;

public class PlayerFlagLayer : BaseLayer
{
	public FlagComponent flagComponent;

	/// <summary>
	/// Set only once, on the first frame both watched parts report loaded. Every later OnShow
	/// animates immediately.
	/// </summary>
	private bool isFlagCreated = false;

	protected override void OnShow()
	{
		flagComponent.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, 520);

		PlayerData pp = PlayerData.preferences;

		flagComponent.titleId = pp.level;
		flagComponent.is_male = pp.isMale == 1;
		flagComponent.avatarData = pp.avatarData;
		flagComponent.playerName = pp.playerName;
		flagComponent.colorId = pp.flagColor;
		flagComponent.flagFormId = pp.flagId;
		flagComponent.SetNewScoreData(pp.leaderBoardScore, pp.countWins, pp.countLoses, pp.mainBoardScorePerTitle, pp.winCountPerTitle, pp.loseCountPerTitle);
		flagComponent.isMonsterFlag = false;
		if (pp.clan != null)
		{
			flagComponent.clanNameText.text = pp.clan.name;
			flagComponent.clanFlagComponent.flagData = pp.clan.flag;
			// With a clan, the clan name and flag are shown and the flag's maximum height drops
			// from 1000 to 880.
			flagComponent.SetFlagMaxHeight(880);
		} else
		{
			flagComponent.clanNameText.text = string.Empty;
			flagComponent.clanFlagComponent.flagData = null;
			flagComponent.SetFlagMaxHeight(1000);
		}

		flagComponent.UpdateContent();

		if (isFlagCreated)
			DisplayAnimated();
	}

	private void DisplayAnimated()
	{
		// The callback gets animationTime, and SmoothStep eases x from 200 to -170 with it. For
		// example, animationTime 0.5 gives x=15. Mathf.SmoothStep clamps t to 0..1.
		Timer.Add(-0.2f, 0.5f, delegate(float animationTime) {
			//smoothing value
			float smoothX = Mathf.SmoothStep(200f, -170f, animationTime);
			//set position
			flagComponent.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(smoothX, 520);
		}, null);
	}

	void Update()
	{
		if (!isFlagCreated)
		{
			// Both checks must pass on the same frame, and until then the flag stays at its parked
			// position.
			if (flagComponent.leftBottomPart.isLoaded)
			{
				if (flagComponent.clanFlagComponent.icons[0].isLoaded)
				{
					isFlagCreated = true;
					DisplayAnimated();
				}
			}
		}
	}
}
