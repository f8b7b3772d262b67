using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown in the clan screen while the player has no clan: he can create one (from the minimal
/// title on) or look through the clans' leaderboard to ask to join one.
/// </summary>
public class NoClanLayer : BaseLayer
{
    public Text descriptionText;
    public Text createCostText;
    public Button createClanButton;
    public Button findClanButton;

    protected override void Init()
    {
        createClanButton.onClick.AddListener(OnCreateClanClick);
        findClanButton.onClick.AddListener(OnFindClanClick);
    }

    protected override void OnShow()
    {
        descriptionText.text = Localizations.GetString(LocalizationEnum.have_no_clan, 0);
        createCostText.text = ClanCatalog.clanCreationCrystallCost.ToString();
    }

    public void OnCreateClanClick()
    {
        if (PlayerData.preferences.level < ClanCatalog.minimalClanCreationTitle)
        {
            DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.NeedMoreTitleToCreateClan, 0), 1.0f);
        }
        else
        {
            BaseMenu.Show<CreateClanMenu>();
        }
    }

    public void OnFindClanClick()
    {
        BaseMenu.Show<ClanLeaderboardsMenu>();
    }
}
