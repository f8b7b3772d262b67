/*
 * Builds one row of an achievement list and keeps it in step with an AchievementEntity. Create
 * loads the row from a prefab and hooks the layout callbacks that keep the crystal icons placed
 * beside their amount texts whenever those texts change. UpdateContent then fills the name,
 * description and progress bar. It shows exactly one of three states: finished, reward ready to
 * claim, or progress with the upcoming prize. OnButtonGet claims the reward through the same
 * achievement that the row's component holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementScrollElement : ScrollElement
{
	public AchievementComponent achievement_component;
	public Text text_name;
	public Text text_description;
	public ProgressBar progress_bar;
	public Text text_prize_caption;
	public Text text_prize_amount;
	public ImageLoader image_prize_crystal;
	public Text text_get_caption;
	public Text text_get_amount;
	public ImageLoader image_get_crystal;
	public GameObject obj_progress;
	public GameObject obj_prize;
	public Text text_finished;
	public Button button_get;

	public static AchievementScrollElement Create()
	{
		AchievementScrollElement achievementScrollElement = ScrollElement.Create("AchievementScrollElement") as AchievementScrollElement;
		// Runs whenever the prize text is re-laid out, so the icon stays 5 units further left than
		// the text's preferred width as the digit count changes.
		achievementScrollElement.text_prize_amount.RegisterDirtyLayoutCallback(delegate
		{
			achievementScrollElement.image_prize_crystal.ImageComponent.rectTransform.anchoredPosition = new Vector2(-5f - achievementScrollElement.text_prize_amount.preferredWidth, 0f);
		});
		achievementScrollElement.text_get_amount.RegisterDirtyLayoutCallback(delegate
		{
			// Shifts the text and icon pair together so the pair stays centred. For example, a
			// 40-wide text and a 20-wide icon give (40 - 10) * 0.5 = 15, so the text goes to -13
			// and the icon to -17.
			float centerShift = (achievementScrollElement.text_get_amount.preferredWidth - achievementScrollElement.image_get_crystal.ImageComponent.rectTransform.rect.width * 0.5f) * 0.5f;
			achievementScrollElement.text_get_amount.rectTransform.anchoredPosition = new Vector2(2f - centerShift, 0f);
			achievementScrollElement.image_get_crystal.ImageComponent.rectTransform.anchoredPosition = new Vector2(-2f - centerShift, 0f);
		});
		return achievementScrollElement;
	}

	public void UpdateContent(AchievementEntity achievement = null, bool is_other_player = false)
	{
		// Compares references, so only a different entity re-binds the component and the name.
		// Passing null just refreshes the entity already bound.
		if (achievement != null && (object)achievement_component.achievement != (object)achievement)
		{
			achievement_component.SetContent(achievement, false);
			text_name.text = achievement.shape.name;
		}
		if (achievement_component.achievement != null)
		{
			achievement = achievement_component.achievement;
			text_description.text = achievement.CurrentQuestTitle().Replace("\\n", " ").Replace("\n", " ");
			int counter = achievement.DisplayCounter();
			int threshold = achievement.DisplayThreshold();
			// A threshold of zero or below shows an empty bar instead of dividing by zero.
			float progress = ((threshold <= 0) ? 0f : ((float)counter / (float)threshold));
			progress_bar.SetProgressValue(progress, string.Empty + counter + " / " + threshold, 0f, 0f);
			image_prize_crystal.SetSpriteAlpha(1f);
			image_get_crystal.SetSpriteAlpha(1f);
			// Three received awards counts as fully done, which hides both progress and prize.
			// This check comes before the reward check, so a finished entry never offers the
			// button.
			if (achievement.received_awards == 3)
			{
				obj_progress.SetActive(false);
				obj_prize.SetActive(false);
				text_finished.gameObject.SetActive(true);
				button_get.gameObject.SetActive(false);
			}
			else if (achievement.IsRewardAvailable())
			{
				obj_progress.SetActive(true);
				obj_prize.SetActive(false);
				text_finished.gameObject.SetActive(false);
				button_get.gameObject.SetActive(true);
				text_get_amount.text = string.Empty + achievement.DisplayReward();
			}
			else
			{
				obj_progress.SetActive(true);
				obj_prize.SetActive(true);
				text_finished.gameObject.SetActive(false);
				button_get.gameObject.SetActive(false);
				text_prize_amount.text = string.Empty + achievement.DisplayReward();
			}
			// Another player's list shows progress only, so every claim or finish element is
			// hidden after the state is chosen.
			if (is_other_player)
			{
				obj_prize.SetActive(false);
				text_finished.gameObject.SetActive(false);
				button_get.gameObject.SetActive(false);
			}
		}
	}

	public void OnButtonGet()
	{
		// In this mode with is_embryo set, pressing the button starts the login instead of
		// claiming.
		if (LansatoLogic.IsLansatoMode() && Tele2GCComponent.is_embryo)
		{
			LansatoLogic.LoginByLansato(true);
			return;
		}
		Debug.Log("Get reward: " + achievement_component.achievement);
		if (achievement_component.achievement != null)
		{
			achievement_component.achievement.GetRevard();
		}
	}

	public override void Resize()
	{
		text_name.fontSize = (int)DynamicFont.GetFontSizeByAspect(38f, 42f);
		text_description.fontSize = (int)DynamicFont.GetFontSizeByAspect(27f, 32f);
		text_prize_caption.fontSize = (int)DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_prize_amount.fontSize = (int)DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_get_caption.fontSize = (int)DynamicFont.GetFontSizeByAspect(32f, 35f);
		text_get_amount.fontSize = (int)DynamicFont.GetFontSizeByAspect(32f, 35f);
	}
}
