/*
 * Shows the end-of-battle statistics from a parameter dictionary. SetParams stores the dictionary
 * and fills the counters, centers the gained gold and crystals as one row, and shows the glory,
 * clan glory and power lines only when their keys are present. While any gold or crystals were
 * gained, Update swaps the button label and the award row every second. Pressing the button hides
 * it, shows a progress bar and messages the game activity. Back actions are reported as handled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleResultLayer : BaseLayer
{
    public Text statisticTitleText;
    public Text awardTitleText;
    public Text getLabelOnButton;
    public GameObject goldAndCrystalsObject;

    public Text gainedGoldCountText;
    public Text gainedCrystalsCountText;

    public Image goldIconOnButton;
    public Image crystalsIconOnButton;

    public Text gainedGloryCountText;
    public Text gainedClanGloryCountText;
    public Text roundCountText;
    public Text successHitsCountText;
    public Text successBlocksCountText;
    public Text receivedHitsCountText;
    public Text averagePowerText;

    public RectTransform buttonTransform;

    public QuadProcessBar award_process;

    public GameObject gloryLineObject;
    public GameObject clanGloryLineObject;

    public GameObject powerLineObject;

    /// <summary>
    /// Read by Update to decide whether the label and award row alternate.
    /// </summary>
    private int gainedGold;
    private int gainedCrystal;
    private bool isGoldGained = false;
    private bool isCrystalsGained = false;

    private IDictionary currentBattleParameters;

    /// <summary>
    /// Seconds left until the next label/award swap.
    /// </summary>
    private float timeSwap = 1;

	protected override void Init ()
	{
		HandleBackAction();
	}

    public override bool OnBackActionApply()
    {
        //user cannot close this window by back action
        return true;
    }

    /// <summary>
    /// Must run before the layer is used. FillValuesFromDictionary reads currentBattleParameters
    /// without a null check.
    /// </summary>
    public void SetParams(IDictionary param)
    {
        currentBattleParameters = param;
        FillValuesFromDictionary();
    }

    public void FillValuesFromDictionary()
    {
        // A title_loc other than the two known values leaves the previous title text in place.
        string titleLocalize = (string)currentBattleParameters["title_loc"];

        if (titleLocalize == "BattleResults")
            statisticTitleText.text = Localizations.GetString(LocalizationEnum.BattleResults);
        else
            if (titleLocalize == "TournamentResults")
                statisticTitleText.text = Localizations.GetString(LocalizationEnum.TournamentResults);

        // Counters arrive boxed as double and are truncated by the int cast, so 3.9 becomes 3. A
        // missing key or a non-double value throws.
        roundCountText.text = ((int)(double)currentBattleParameters["rounds_count"]).ToString();

        successHitsCountText.text = ((int)(double)currentBattleParameters["hits"]).ToString();

        successBlocksCountText.text = ((int)(double)currentBattleParameters["blocks"]).ToString();

        receivedHitsCountText.text = ((int)(double)currentBattleParameters["failed_blocks"]).ToString();

        gainedGold = (int)(double)currentBattleParameters["gained_gold"];
        gainedCrystal = (int)(double)currentBattleParameters["gained_crystals"];

        isGoldGained = false;
        isCrystalsGained = false;

        // The row width is icon width × scale + 10 + text width for each shown item, plus a 40 gap
        // when both are shown.
        float totalGoldAndCrystalSize = 0;

        if (gainedGold > 0)
        {
            isGoldGained = true;

            goldIconOnButton.gameObject.SetActive(true);
            gainedGoldCountText.gameObject.SetActive(true);

            gainedGoldCountText.text = gainedGold.ToString();

            totalGoldAndCrystalSize += (goldIconOnButton.rectTransform.sizeDelta.x * goldIconOnButton.rectTransform.localScale.x);
            totalGoldAndCrystalSize += 10; //margin
            totalGoldAndCrystalSize += gainedGoldCountText.preferredWidth;
        }
        else
        {
            goldIconOnButton.gameObject.SetActive(false);
            gainedGoldCountText.gameObject.SetActive(false);
        }

        if (gainedCrystal > 0)
        {
            isCrystalsGained = true;

            crystalsIconOnButton.gameObject.SetActive(true);
            gainedCrystalsCountText.gameObject.SetActive(true);

            gainedCrystalsCountText.text = gainedCrystal.ToString();

            if (totalGoldAndCrystalSize > 0)
                totalGoldAndCrystalSize += 40;

            totalGoldAndCrystalSize += crystalsIconOnButton.rectTransform.sizeDelta.x * crystalsIconOnButton.rectTransform.localScale.x;
            totalGoldAndCrystalSize += 10; //margin
            totalGoldAndCrystalSize += gainedCrystalsCountText.preferredWidth;
        }
        else
        {
            crystalsIconOnButton.gameObject.SetActive(false);
            gainedCrystalsCountText.gameObject.SetActive(false);
        }

        // Items are laid out from −total/2. Example: icons 50 wide at scale 1, gold text 60,
        // crystal text 40 gives a total of 260. The gold icon goes at −130, the gold text at −70,
        // the crystal icon at 30 and the crystal text at 90, so the row ends at 130.
        float localAnchor = 0;

        if (isGoldGained)
        {
            goldIconOnButton.rectTransform.anchoredPosition = new Vector2(-totalGoldAndCrystalSize / 2, 0);
            localAnchor += (goldIconOnButton.rectTransform.sizeDelta.x * goldIconOnButton.rectTransform.localScale.x + 10);

            gainedGoldCountText.rectTransform.anchoredPosition = new Vector2(-totalGoldAndCrystalSize / 2 + localAnchor, 0);
            localAnchor += gainedGoldCountText.preferredWidth;
        }

        if (isCrystalsGained)
        {
            if (isGoldGained)
                localAnchor += 40;

            crystalsIconOnButton.rectTransform.anchoredPosition = new Vector2(-totalGoldAndCrystalSize / 2 + localAnchor, 0);
            localAnchor += (crystalsIconOnButton.rectTransform.sizeDelta.x * crystalsIconOnButton.rectTransform.localScale.x + 10);

            gainedCrystalsCountText.rectTransform.anchoredPosition = new Vector2(-totalGoldAndCrystalSize / 2 + localAnchor, 0);
        }

        // A glory line is shown only when its key exists and its truncated value is above zero.
        if (currentBattleParameters.Contains("glory_count") &&
            (int)(double)currentBattleParameters["glory_count"] > 0)
        {
            gloryLineObject.SetActive(true);

            gainedGloryCountText.text = ((int)(double)currentBattleParameters["glory_count"]).ToString();
        }
        else
        {
            gloryLineObject.SetActive(false);
        }

        if (currentBattleParameters.Contains("clan_glory_count") && 
            (int)(double)currentBattleParameters["clan_glory_count"] > 0)
        {
            clanGloryLineObject.SetActive(true);

            gainedClanGloryCountText.text = ((int)(double)currentBattleParameters["clan_glory_count"]).ToString();
        }
        else
        {
            clanGloryLineObject.SetActive(false);
        }

        if (currentBattleParameters.Contains("average_power"))
        {
            powerLineObject.SetActive(true);

            // average_power must be stored as a string; it is cast, not converted.
            averagePowerText.text = (string)currentBattleParameters["average_power"];
        }
        else
        {
            powerLineObject.SetActive(false);
        }

        // Any gain makes the button read "award". With nothing gained it reads "close" and the
        // award title is hidden.
        if (isGoldGained || isCrystalsGained)
        {
            getLabelOnButton.gameObject.SetActive(true);

            getLabelOnButton.text = Localizations.GetString(LocalizationEnum.award);

            if (isGoldGained == false && isCrystalsGained == false)
            {
                getLabelOnButton.text = Localizations.GetString(LocalizationEnum.close);

                goldAndCrystalsObject.SetActive(false);
            }
        }
        else
        {
            getLabelOnButton.gameObject.SetActive(true);

            awardTitleText.gameObject.SetActive(false);
            getLabelOnButton.text = Localizations.GetString(LocalizationEnum.close);
        }

    }

    /// <summary>
    /// Resets the button and the progress bar so a reopened layer starts in its pre-click state.
    /// </summary>
    protected override void OnShow()
    {
        RenderSettings.fog = false;

        award_process.gameObject.SetActive(false);
        buttonTransform.gameObject.SetActive(true);

        GoogleAnalytics.SetScreen("battle_results");
    }

    public void OnGetAwardButtonClick()
    {
        award_process.gameObject.SetActive(true);
        buttonTransform.gameObject.SetActive(false);

        // The button is already hidden here, so it cannot be pressed again while the progress bar
        // shows.
        GameActivity.SendMessageToGameActivity("on_result_menu_close", string.Empty);
    }

    /// <summary>
    /// Counts timeSwap down by frame time. At zero it toggles between the label and the award row
    /// and restarts from a full second, dropping any overshoot.
    /// </summary>
    void Update()
    {
        if (isGoldGained || isCrystalsGained)
        {
            if (timeSwap > 0)
                timeSwap -= Time.deltaTime;

            if (timeSwap <= 0)
            {
                if (!getLabelOnButton.gameObject.activeSelf)
                {
                    getLabelOnButton.gameObject.SetActive(true);
                    goldAndCrystalsObject.SetActive(false);
                }
                else
                {
                    getLabelOnButton.gameObject.SetActive(false);
                    goldAndCrystalsObject.SetActive(true);
                }
                
                timeSwap = 1;
            }
        }
    }
}
