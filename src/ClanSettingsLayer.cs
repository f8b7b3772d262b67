/*
 * Edits a clan's name, description and flag, either to create a clan or to change one, with
 * editedClan telling the two apart. Apply checks the trimmed name and, on creation, the crystal
 * balance. It then disables the button and sends the matching server command. OnServerResponse
 * re-enables the button, updates the crystals if the answer carries them, stores the clan data,
 * switches the clan chat and opens the clan menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clan name, description and flag. CreateNewClan opens it empty with a random flag for a new
/// clan, paid in crystals; ChangeClanSettings fills it from an existing clan for its leader.
/// </summary>
public class ClanSettingsLayer : BaseLayer
{
    public Text titleText;
    public InputField nameInput;
    public InputField descriptionInput;
    public ClanFlagNLeagueComponent flag_n_league;
    public Button applyButton;
    public Text applyButtonText;
    public GameObject costObject;
    public Text costText;

    /// <summary>
    /// Null while creating and set while editing; OnApplyClick picks create_clan or
    /// change_clan_settings by it.
    /// </summary>
    Clan editedClan = null;
    ClanFlagData flag = null;

    protected override void Init()
    {
        applyButton.onClick.AddListener(OnApplyClick);
    }

    public void CreateNewClan()
    {
        editedClan = null;
        flag = new ClanFlagData().SetRandomParams();

        titleText.text = Localizations.GetString(LocalizationEnum.CreateClan, 0);
        applyButtonText.text = Localizations.GetString(LocalizationEnum.CreateClan, 0);
        nameInput.text = string.Empty;
        nameInput.interactable = true;
        descriptionInput.text = string.Empty;
        costObject.SetActive(true);
        costText.text = ClanCatalog.clanCreationCrystallCost.ToString();
        flag_n_league.SetFlagData(flag);
    }

    public void ChangeClanSettings(Clan clan)
    {
        editedClan = clan;
        flag = new ClanFlagData(clan.flag);

        titleText.text = Localizations.GetString(LocalizationEnum.ClanSettings, 0);
        applyButtonText.text = Localizations.GetString(LocalizationEnum.ClanSettings, 0);
        // A clan keeps its name; only the description and the flag change.
        nameInput.text = clan.name;
        nameInput.interactable = false;
        descriptionInput.text = clan.description;
        costObject.SetActive(false);
        flag_n_league.SetFlagData(flag);
    }

    public void OnRandomFlagClick()
    {
        // The random flag is shown at once but reaches the server only with Apply.
        flag.SetRandomParams();
        flag_n_league.SetFlagData(flag);
    }

    public void OnApplyClick()
    {
        // An all-space name counts as empty, while the description is sent untrimmed.
        string clan_name = nameInput.text.Trim();
        if (clan_name.Length == 0)
        {
            DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.NeedClanName, 0), 1.0f);
            return;
        }

        if (editedClan == null)
        {
            // Crystals are checked locally before the request, and the server's answer brings the
            // new balance.
            if (PlayerData.preferences.crystallsCount < ClanCatalog.clanCreationCrystallCost)
            {
                NotEnoughCrystalsDialogLayer.ShowDialog(null);
                return;
            }
            // The button stays disabled until the answer, so a second tap cannot send the request
            // again meanwhile.
            applyButton.interactable = false;
            ServerOperations.CallUniversallCommand("create_clan", new string[] { "user_id", "clan_name", "description", "flag_data" }, new string[] { ConnectionManager.ClientToken.ToString(), clan_name, descriptionInput.text, flag.JsonData() }, OnServerResponse);
        }
        else
        {
            applyButton.interactable = false;
            ServerOperations.CallUniversallCommand("change_clan_settings", new string[] { "user_id", "clan_id", "description", "flag_data" }, new string[] { ConnectionManager.ClientToken.ToString(), editedClan.id.ToString(), descriptionInput.text, flag.JsonData() }, OnServerResponse);
        }
    }

    /// <summary>
    /// The server answers with the clan's data (and the player's new crystals on creation), or with
    /// an error word.
    /// </summary>
    void OnServerResponse(string response)
    {
        applyButton.interactable = true;
        IDictionary dict = MiniJSON_dortador.jsonDecode(response) as IDictionary;
        // An answer without clan_info is an error: NameAlreadyInUse gets its message, and any
        // other is dropped with the button enabled again.
        if (dict == null || !dict.Contains("clan_info"))
        {
            if (dict != null && dict.Contains("result") && (string)dict["result"] == "NameAlreadyInUse")
                DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.ClanNameAlreadyInUse, 0), 1.0f);
            return;
        }

        if (dict.Contains("new_crystals"))
        {
            int oldCrystallsCount = PlayerData.preferences.crystallsCount;
            // The decoded JSON number is a double, hence the double cast; the old count lets the
            // money panel animate from it.
            PlayerData.preferences.crystallsCount = (int)(double)dict["new_crystals"];
            MoneyPanelLayer.SetCrystalsAnimated(oldCrystallsCount, true);
        }

        ClanManager.SetPlayerClanData((IDictionary)dict["clan_info"]);
        // clanId is read from the clan that SetPlayerClanData has just stored, then used to join
        // the clan chat.
        PlayerData.preferences.clanId = PlayerData.preferences.clan.id;
        ChatManager.SetClanChat(PlayerData.preferences.clanId);
        ClanMenu.ShowClan(PlayerData.preferences.clan, false);
    }
}
