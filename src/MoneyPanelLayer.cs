/*
 * Shows the player's gold, crystal and lives counts in a panel layer and animates changes to the
 * gold and crystal numbers. Static methods reach the one panel through the instance field set in
 * Init, so they return early before Init has run; the animated setters still play their sound in
 * that case. The animated setters store a start value and a target value and reset a timer. Update
 * then advances each timer by frame time and writes a linearly interpolated number until the timer
 * reaches 2.61 seconds. Update also shows, every frame, either the days left on a health
 * subscription or the time until a life regenerates.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyPanelLayer : BaseLayer
{
	/// <summary>
	/// Length of one count-up in seconds. A timer at or above this value means no animation is
	/// running, which is also the condition for starting the long sound again.
	/// </summary>
	private const float tm0_gold_animation = 2.61f;
	private const float tm0_crystals_animation = 2.61f;
	public Text text_gold;
	public Text text_crystals;
	public Text text_battles_timer;
	public GoldDigitsComponent battles_cnt_digits;
	public Button btn_plus_gold;
	public Button btn_plus_crystals;
	public Button btn_plus_battles;
	public GameObject btn_full_screen;

	public static System.Action onButtonGold;
	public static System.Action onButtonCrystals;
	public static System.Action onButtonBattles;

	private static MoneyPanelLayer instance = null;
	private bool is_timer_active;

	private float gold_anm_start_value;
	private float gold_anm_target_value;
	private float crystals_anm_start_value;
	private float crystals_anm_target_value;
	/// <summary>
	/// 999 is past the 2.61-second length, so nothing animates until an animated setter resets the
	/// timer.
	/// </summary>
	private float tm_gold_animation = 999.0f;
	private float tm_crystals_animation = 999.0f;

	protected override void Init()
	{
		instance = this;

		depth_level = 15;

		SetGoldImmediate(PlayerData.preferences.goldCount);
		SetCrystalsImmediate(PlayerData.preferences.crystallsCount);
		UpdateLivesCount();
		text_battles_timer.text = string.Empty;

		btn_full_screen.SetActive(false);
	}

	protected override void OnShow()
	{
		SetButtonsEnabled(true);
	}

	protected override void OnFinishHiding()
	{
		// The static callbacks are cleared on every hide, so anything that sets them has to set
		// them again after the panel is shown again.
		onButtonGold = null;
		onButtonCrystals = null;
		onButtonBattles = null;
	}
	
	/// <summary>
	/// Precondition: Init must already have set instance, because instance is dereferenced here
	/// without a check.
	/// </summary>
	public static void SetButtonsEnabled(bool _enabled)
	{
		if (instance.btn_plus_gold != null)
		{
			instance.btn_plus_gold.interactable = _enabled;
		}

		if (instance.btn_plus_crystals != null)
		{
			instance.btn_plus_crystals.interactable = _enabled;
		}

		if (instance.btn_plus_battles != null)
		{
			instance.btn_plus_battles.interactable = _enabled;
		}
	}
	
	public static void SetGoldImmediate(int gold_cnt)
	{
		if (instance == null)
		{
			return;
		}

		SetGoldText(gold_cnt);

		instance.gold_anm_start_value = gold_cnt;
		instance.gold_anm_target_value = gold_cnt;
		// Pushing the timer past the end stops any running count-up, so Update cannot overwrite
		// the value written just above.
		instance.tm_gold_animation = 999.0f;
	}
	
	public static void SetGoldAnimated(int startValue, bool isLongSound = true, int targetValue = -1)
	{
		if (instance == null)
		{
			if (isLongSound)
			{
				PlaySound.playSound("gold coins 2", 1.0f, false, 1.0f);
			}
			return;
		}
		instance.gold_anm_start_value = startValue;
		// A negative targetValue means animate toward the saved gold count; with 250 saved,
		// SetGoldAnimated(100) counts from 100 to 250.
		instance.gold_anm_target_value = targetValue < 0 ? PlayerData.preferences.goldCount : targetValue;

		if (isLongSound)
		{
			// If a long count-up is already running, only its endpoints change and the sound is
			// not replayed; the timer restarts from zero only when the previous run has finished.
			if (instance.tm_gold_animation >= tm0_gold_animation)
			{
				instance.tm_gold_animation = 0.0f;
				PlaySound.playSound("gold coins 2", 1.0f, false, 1.0f);
			}
		}
		else
		{
			// The short variant starts 0.5 s before the end. The first frame's ratio is about
			// 2.11/2.61 ≈ 0.81, so the number jumps to about 81% of the way and covers the rest in
			// half a second.
			instance.tm_gold_animation = tm0_gold_animation - 0.5f;
		}
	}
	
	private static void SetGoldText(int gold_cnt)
	{
		// The value is capped at nine digits to fit the "### ### ##0" pattern. 1234567 becomes "1
		// 234 567", while 45 leaves two leading literal spaces that Trim removes.
		if (gold_cnt > 999999999)
		{
			gold_cnt = 999999999;
		}

		instance.text_gold.text = gold_cnt.ToString("### ### ##0").Trim();
	}

	public static void SetCrystalsImmediate(int crystals_cnt)
	{
		if (instance == null)
		{
			return;
		}

		SetCrystalsText(crystals_cnt);

		instance.crystals_anm_start_value = crystals_cnt;
		instance.crystals_anm_target_value = crystals_cnt;
		instance.tm_crystals_animation = 999.0f;
	}
	
	public static void SetCrystalsAnimated(int startValue, bool isLongSound = true, int targetValue = -1)
	{
		if (instance == null)
		{
			if (isLongSound)
			{
				PlaySound.playSound("menu/CrystalsChange", 1.0f, false, 1.0f);
			}
			return;
		}
		instance.crystals_anm_start_value = startValue;
		instance.crystals_anm_target_value = targetValue < 0 ? PlayerData.preferences.crystallsCount : targetValue;
		
		if (isLongSound)
		{
			if (instance.tm_crystals_animation >= tm0_crystals_animation)
			{
				instance.tm_crystals_animation = 0.0f;
				PlaySound.playSound("menu/CrystalsChange", 1.0f, false, 1.0f);
			}
		}
		else
		{
			instance.tm_crystals_animation = tm0_crystals_animation - 0.5f;
		}
	}
	
	private static void SetCrystalsText(int crystals_cnt)
	{
		if (crystals_cnt > 999999999)
		{
			crystals_cnt = 999999999;
		}

		instance.text_crystals.text = crystals_cnt.ToString("### ### ##0").Trim();
	}
	
	public static void UpdateLivesCount()
	{
		if (instance == null)
		{
			return;
		}
		
		// A nonzero subscription hides the lives digits; Update then shows the days left in the
		// timer text instead.
		if (PlayerData.preferences.healthSubscription == 0)
		{
			instance.battles_cnt_digits.gameObject.SetActive(true);
			instance.battles_cnt_digits.number = PlayerData.preferences.LivesCount;
			instance.battles_cnt_digits.Create();
		}
		else
		{
			instance.battles_cnt_digits.gameObject.SetActive(false);
		}
	}
	
	private void Update()
	{
		if (is_timer_active)
		{
		}

		if (tm_gold_animation < tm0_gold_animation)
		{
			tm_gold_animation +=  Time.deltaTime;
			// The ratio goes from 0 toward 1; at 1.305 s it is 0.5, so a count from 100 to 300
			// shows 200.
			float animKoef = tm_gold_animation / tm0_gold_animation;
			if (animKoef < 1.0f)
			{
				SetGoldText((int)Mathf.Lerp(gold_anm_start_value, gold_anm_target_value, animKoef));
			}
			else
			{
				// The last frame writes the exact target, because the truncated Lerp may stop just
				// short of it.
				gold_anm_start_value = gold_anm_target_value;
				SetGoldText((int)gold_anm_target_value);
			}
		}

		if (tm_crystals_animation < tm0_crystals_animation)
		{
			tm_crystals_animation += Time.deltaTime;
			float animKoef = tm_crystals_animation / tm0_crystals_animation;
			if (animKoef < 1.0f)
			{
				SetCrystalsText((int)Mathf.Lerp(crystals_anm_start_value, crystals_anm_target_value, animKoef));
			}
			else
			{
				crystals_anm_start_value = crystals_anm_target_value;
				SetCrystalsText((int)crystals_anm_target_value);
			}
		}

		if (PlayerData.preferences != null)
		{
			if (text_battles_timer != null)
			{
				// The timer text is hidden only when there is no subscription and lives are at the
				// catalog maximum.
				bool tblt_active = true;
				if (PlayerData.preferences.healthSubscription != 0)
				{
					text_battles_timer.text = PlayerData.preferences.daysToEndHealth.ToString();
				}
				else
				{
					if (PlayerData.preferences.availableLives < MainCatalog.maxLives)
					{
						text_battles_timer.text = PlayerData.preferences.GetTimeToRegenerateLive();
					}
					else
					{
						tblt_active = false;
					}
				}

				// SetActive is called only when the state changes, not on every frame.
				if (text_battles_timer.gameObject.activeSelf != tblt_active)
				{
					text_battles_timer.gameObject.SetActive(tblt_active);
				}
			}
		}
	}

	public void OnButtonGold()
	{
		ShopSectionMoneyMenu.ShowGoldSection();
	}

	public void OnButtonCrystals()
	{
		ShopSectionMoneyMenu.ShowCrystalsSection();
	}

	public void OnButtonBattles()
	{
		ShopSectionMoneyMenu.ShowBattlesSection();
	}

	public void OnButtonFullscreen() {
		BaseComponentClass.instanceForCoroutine.ToggleWebPlayerFullScreen(string.Empty);
	}
}
