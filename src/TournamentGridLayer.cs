/*
 * Draws a 15-slot tournament bracket from the static gridParameters dictionary. On show it fills
 * the player slots up to a round-dependent index at once and reveals the rest on timers. Each
 * UpdatePlayer call sets the name, avatar and win or lose icon of one slot, then OnPlayerUpdate
 * slides in the fight button or, for slot 14, shows the winner ribbon. Pressing fight messages the
 * game activity and ignores further presses until the layer is shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TournamentGridLayer : BaseLayer
{
	/// <summary>
	/// Set from outside before showing; numbers arrive as doubles, hence the (int)(double) casts.
	/// </summary>
	public static IDictionary gridParameters;

	public RectTransform fightButtonTransform;
	public RectTransform ribbonTransform;
	public RectTransform winnerParttransform;

	public GameObject leftGridObject;
	public GameObject rightGridObject;
	public GameObject topGridObject;

	public Text tournamentNameLabel;
	public Text winnerName;
	public Text[] playersName;
	public AvatarComponent[] avatars;

	public Image[] winIcons;
	public Image[] loseIcons;

	private int currentRound;
	private bool isTournamentDefeated;
	private bool isWaitingBattleData;

	protected override void Init()
	{
		HandleBackAction();

		// Needs at least 15 entries in playersName and avatars; each slot starts blank, with the
		// player's own level as title and empty avatar data.
		for (int i = 0; i < 15; i++)
		{
			playersName[i].text = string.Empty;
			avatars[i].avatarImage.isShowImmediate = true;
			avatars[i].shieldImage.isShowImmediate = true;
			avatars[i].shieldBackgroundImage.isShowImmediate = true;
			
			avatars[i].titleId = PlayerData.preferences.level;
			avatars[i].avatarData = new AvatarData();
			avatars[i].UpdateImages();
		}

		// loseIcons is indexed with the winIcons length, so it must be at least as long.
		for (int i = 0; i < winIcons.Length; i++)
		{
			winIcons[i].gameObject.SetActive(false);
			loseIcons[i].gameObject.SetActive(false);
		}
	}

	protected override void OnShow()
	{
		CameraAnimator.ForceResetCameraAnimation();
		if (gridParameters.Contains("point"))
		{
			tournamentNameLabel.text = Localizations.GetString(Catalogs.GetStringField(gridParameters, "point", string.Empty));
		}
		else
		{
			tournamentNameLabel.text = string.Empty;
		}

		isWaitingBattleData = false;
		fightButtonTransform.anchoredPosition = new Vector2(0f, -600f);

		if (gridParameters != null)
		{
			if (gridParameters.Contains("is_tournament_defeated"))
			{
				isTournamentDefeated = (bool)gridParameters["is_tournament_defeated"];
			}

			// Rounds 1, 2 and 3 show slots up to 7, 11 and 13 at once; any other round shows only
			// slot 0 at once.
			currentRound = (int)((double)gridParameters["round"]);
			int maxVisiblePlayerIndex = 0;

			if (currentRound == 1)
			{
				maxVisiblePlayerIndex = 7;
			}
			else
			if (currentRound == 2)
			{
				maxVisiblePlayerIndex = 11;
			}
			else
			if (currentRound == 3)
			{
				maxVisiblePlayerIndex = 13;
			}

			IList players = (IList)gridParameters["players_data"];
			for (int i = 0; i < players.Count; i++)
			{
				int playerIndex = i;

				if (i <= maxVisiblePlayerIndex)
				{
					UpdatePlayer(playerIndex);
				}
				else
				{
					// Delay is 1 s plus 0.4 s per slot past the limit, e.g. round 1, slot 9: 1 +
					// 0.4 × 2 = 1.8 s.
					Timer.Add(0.4f * Mathf.Max(i - maxVisiblePlayerIndex, 0) + 1f, () =>
					{
						UpdatePlayer(playerIndex);
					});
				}
			}
		}
		GoogleAnalytics.SetScreen("tournament");
	}

	public void UpdatePlayer(int playerIndex)
	{
		// Timers can fire after the layer is hidden, so those late updates are dropped.
		if (!IsDisplayed<TournamentGridLayer>())
		{
			return;
		}

		IList players = (IList)gridParameters["players_data"];
		IDictionary playerData = (IDictionary)players[playerIndex];

		playersName[playerIndex].text = (string)playerData["name"];
		avatars[playerIndex].titleId = (int)((double)playerData["title_id"]);
		avatars[playerIndex].avatarData = new AvatarData((IDictionary)playerData["avatar_data"]);
		avatars[playerIndex].UpdateImages();

		if (gridParameters.Contains("battle_results"))
		{
			IList battleResults = (IList)gridParameters["battle_results"];
			// A result of 0 greys the avatar and shows the lose icon, and any other value shows
			// the win icon; slots past the list length get no icon.
			if (playerIndex < battleResults.Count)
			{
				if ((int)((double)battleResults[playerIndex]) == 0)
				{
					loseIcons[playerIndex].gameObject.SetActive(true);
					avatars[playerIndex].SetGrayMode(true);
				}
				else
				{
					winIcons[playerIndex].gameObject.SetActive(true);
				}
			}
		}

		OnPlayerUpdate(playerIndex);
	}

	public void OnPlayerUpdate(int playerIndex)
	{
		// Unless defeated, filling slot 7, 11 or 13 in round 0, 1 or 2 brings in the fight button;
		// slot 14 starts the ribbon in round 3 or after a defeat.
		if (!isTournamentDefeated && ((currentRound == 0 && playerIndex == 7) || (currentRound == 1 && playerIndex == 11) || (currentRound == 2 && playerIndex == 13)))
		{
			ShowFightButton();
		}
		else
		if ((currentRound == 3 && playerIndex == 14) || (isTournamentDefeated && playerIndex == 14))
		{
			Timer.Add(1f, () =>
			{
				ShowRibbonObject();
			});
		}
	}

	public void ShowFightButton()
	{
		Timer.Add(0.3f, (float animationTime) =>
		{
			// Over 0.3 s, y moves from -600, where OnShow places the button, to -456.
			float yPosition = Mathf.Lerp(-600f, -456f, animationTime);
			fightButtonTransform.anchoredPosition = new Vector2(0f, yPosition);
		});
	}

	public void HideFightButton()
	{
		Timer.Add(0.3f, (float animationTime) =>
		{
			float yPosition = Mathf.Lerp(-456f, -600f, animationTime);
			fightButtonTransform.anchoredPosition = new Vector2(0f, yPosition);
		});
	}

	public void ShowRibbonObject()
	{
		leftGridObject.SetActive(false);
		rightGridObject.SetActive(false);
		topGridObject.SetActive(false);

		// Slot 14's name becomes the winner's; after the 1 s animation, winner_viewed is sent a
		// second later.
		winnerName.text = playersName[14].text;
		Timer.Add(1f, (float animationTime) =>
		{
			float yPositionStart = Mathf.Lerp(270f, 160f, animationTime);
			float scaleValue = Mathf.Lerp(1f, 1.3f, animationTime);
			float yPositionEnd = Mathf.Lerp(-750f, -144f, animationTime);
			
			winnerParttransform.anchoredPosition = new Vector2(0f, yPositionStart);
			winnerParttransform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
			ribbonTransform.anchoredPosition = new Vector2(0f, yPositionEnd);
		}, () =>
		{
			Timer.Add(1f, () =>
			{
				GameActivity.SendMessageToGameActivity("winner_viewed");
			});
		});
	}

	public override bool OnBackActionApply()
	{
		OnBackButtonClick();
		return true;
	}

	public void OnBackButtonClick()
	{
		if (!isTournamentDefeated)
		{
			Show<LeaveFromTournamentDialogLayer>();
		}
	}

	public void OnStartNextRoundClick()
	{
		// Blocks repeat presses; the flag is reset only in OnShow.
		if (isWaitingBattleData)
		{
			return;
		}

		isWaitingBattleData = true;
		GameActivity.SendMessageToGameActivity("get_next_battle");
		HideFightButton();
	}
}
