/*
 * Fills the dialog shown when an achievement is published: it shows only the awarded stars, the
 * achievement name as caption, and the title for the last received award as description.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogAchievementPublishContent : BaseComponent
{
	public Text text_caption;
	public AchievementComponent achievement_component;
	public Text text_description;
	public Button button;

	public void SetAchievement(AchievementEntity achievement)
	{
		achievement_component.show_only_received_award_stars = true;
		achievement_component.SetContent(achievement, true);

		text_caption.text = achievement.shape.name;
		// Index received_awards - 1 picks the last award received, e.g. 2 awards gives index 1.
		// Literal backslash-n sequences in the title become spaces.
		text_description.text = achievement.CurrentCompleteTitle(achievement.received_awards - 1).Replace("\\n", " ");
	}

    public override void Resize()
    {
        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(95.0f, 100.0f);
        text_description.fontSize = DynamicFont.GetFontSizeByAspect(40.0f, 45.0f);
    }
};
