using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An achievement's badge: its icon and three stars, one per fulfilled level. A star whose award is
/// not taken yet is drawn over the off-stars background; show_only_received_award_stars lights only
/// the stars whose award was received. SetContent(null) leaves an empty badge.
/// </summary>
public class AchievementComponent : MonoBehaviour
{
	public ImageLoader icon;
	public Image[] stars;
	public Image[] offstars_back;

	public AchievementEntity achievement;
	public bool show_only_received_award_stars = false;

	private RectTransform _rtransform;

	public RectTransform rtransform {
		get {
			if (_rtransform == null) {
				_rtransform = gameObject.GetComponent<RectTransform>();
			}
			return _rtransform;
		}
	}

	public static AchievementComponent Create(Transform parent)
	{
		GameObject go = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Components/AchievementComponent")) as GameObject;
		go.transform.SetParent(parent, false);
		return go.GetComponent<AchievementComponent>();
	}

	public void SetOffstarsBackColor(Color color)
	{
		for (int i = 0; i < offstars_back.Length; i++)
		{
			offstars_back[i].color = color;
		}
	}

	/// <summary>
	/// is_small marks the badges of the profile lists, which show only the icon and the stars.
	/// </summary>
	public void SetContent(AchievementEntity _achievement, bool is_small)
	{
		achievement = _achievement;

		icon.gameObject.SetActive(achievement != null);
		if (achievement == null)
		{
			for (int i = 0; i < stars.Length; i++)
			{
				stars[i].gameObject.SetActive(false);
			}
			return;
		}

		icon.imageName = "achievement_" + achievement.shape.aid;
		icon.ShowImage(null);

		int lit = show_only_received_award_stars ? achievement.received_awards : achievement.fulfillment;
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(i < lit);
		}
	}
}
