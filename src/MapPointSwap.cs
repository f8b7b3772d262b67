/*
 * Cycles a badge through map points of one icon type on a timer. Update waits tm0_wait seconds and
 * then runs a swap phase of tm0_swap seconds: scale and child alpha shrink to zero, the next point
 * loads, and both grow back. With animation_delay 0 the point changes at the end of the phase with
 * no fade. SetNextPoint either hands off to swap_action or scans MapCatalog.points after the
 * current point, wrapping around, and applies the match's color and monster avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class MappointSwap : MonoBehaviour
{
	private const float tm0_swap = 0.8f;

	public float tm0_wait	= 2f;
	public float animation_delay = 0.5f;
	public float base_scale = 1f;

	public ImageLoader image_colored_back;
	public AvatarComponent avatar;
	public System.Action swap_action;
	public MapCatalog.IconType icon_type;
	public float tm_anim;
	public bool is_separate_by_sublevel;

	private RectTransform rtransform;
	private CanvasRenderer[] renderers;
	private bool is_switched;
	private int point_id = -1;
	private int sublevel;
	private int sublevel_mx = 3;

	//-------------------------------------------------------

	void Awake()
	{
		rtransform = gameObject.GetComponent<RectTransform>();
		renderers = gameObject.GetComponentsInChildren<CanvasRenderer>(true);

		SetNextPoint();
	}

	//-------------------------------------------------------

	void Update ()
	{
		tm_anim += Time.deltaTime;

		if (tm_anim > tm0_wait)
		{
			// k is the elapsed fraction of the swap phase: with a wait of 2 and a swap of 0.8, a
			// tm_anim of 2.4 gives k 0.5.
			float k = (tm_anim - tm0_wait) / tm0_swap;
			float val = 1.0f;

			if (k > 1.0f)
			{
				k = 1.0f;
				// Subtracting the full cycle length instead of zeroing carries any overshoot into
				// the next cycle.
				tm_anim -= tm0_wait + tm0_swap;
			}

			if (animation_delay == 0)
			{
				if (k == 1.0)
				{
					SetNextPoint();
				}
			}
			else
			{
				if (k <= animation_delay)
				{
					is_switched = false;
					// With a delay of 0.5, val falls from 1 at k 0 to 0 at k 0.5 and rises back to
					// 1 at k 1. is_switched makes SetNextPoint fire once per cycle, at the
					// crossover.
					val = (animation_delay - k) * 2.0f;
					val = Mathf.Max(0.0f, val);
				}
				else
				{
					val = (k - animation_delay) * 2.0f;
					if (!is_switched)
					{
						is_switched = true;
						SetNextPoint();
					} 
				}

				rtransform.localScale = Vector3.one * base_scale * val;

				if (renderers != null)
				{
					for (int i = 0; i < renderers.Length; i++)
					{
						renderers[i].SetAlpha(val);
					}
				}
			}
		}
	}

	//-------------------------------------------------------

	void SetNextPoint()
	{
		if (swap_action != null)
		{
			swap_action();
			return;
		}

		MapCatalog.MapPoint point = null;
		int cnt = MapCatalog.points.Length;
		bool is_cycled = false;

		for (int i = 0; i < cnt; i++)
		{
			// The scan starts just after point_id, so the first call, with point_id -1, starts at
			// index 0.
			int pid = (point_id + i + 1) % cnt;

			// An index below point_id means the scan has wrapped, so sublevel advances once per
			// wrap, modulo sublevel_mx (3).
			if (pid < point_id && !is_cycled)
			{
				is_cycled = true;
				sublevel = (sublevel + 1) % sublevel_mx;
			}

			if (MapCatalog.points[pid].icon == icon_type)
			{
				if (is_separate_by_sublevel)
				{
					// When separating by sublevel, matching points from other sublevels are
					// skipped.
					if (MapCatalog.points[pid].sublevel != sublevel)
					{
						continue;
					}
				}

				point = MapCatalog.points[pid];
				point_id = pid;

				break;
			}
		}

		// If nothing matches, point_id and the display stay unchanged.
		if (point != null)
		{
			if (image_colored_back != null)
			{
				image_colored_back.SetImageColor(point.iconColor);
			}

			if (avatar != null)
			{
				avatar.titleId = point.level;
				// The avatar is rebuilt as a monster of the point's level and sublevel, with
				// isLeftSide false.
				avatar.avatarData = new AvatarData(global::AvatarData.Type.Monster, point.level, point.sublevel);
				avatar.isNeedUseMonsterShields = true;
				avatar.isLeftSide = false;
				avatar.UpdateImages();
			}
		}
	}
}
