/*
 * Each test builds a GameScene, logs in and drives the UI by calling layer handlers directly.
 * After each step it polls with RunUntil until the expected layer or state appears. The tests
 * cover saving sound and music toggles, localizing a label, an achievement notice pushed by the
 * server, and the equip guide shown after a lost battle.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void SettingsSwitchSoundAndMusicAndTheLanguageOfTheTexts()
	{
		// Set before the GameScene is built so the game starts in Russian; the label assertion at
		// the end expects the Russian text for the "SoundMetro" id.
		Application.systemLanguage = SystemLanguage.Russian;
		try
		{
			using (GameScene scene = new GameScene())
			{
				scene.LogIn();
				// LogIn only starts the login, so the test waits for the navigation layer before
				// pressing its settings button.
				Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));
				NavigationLayer.instance.OnButtonSettings();
				Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<SettingsLayer>()));
				SettingsLayer settings = SettingsLayer.instance;
				// Both toggles start on for a fresh player; the test then switches them off to see
				// a change.
				Assert.True(settings.soundToggle.isOn);
				Assert.True(settings.musicToggle.isOn);

				settings.soundToggle.isOn = false;
				settings.musicToggle.isOn = false;
				// The asserts read GamePreferences after LoadPreferences, so they check the values
				// as reloaded rather than the toggle states on screen.
				GamePreferences.LoadPreferences();
				Assert.False(GamePreferences.gamePreferences.isSoundEnable);
				Assert.False(GamePreferences.gamePreferences.isMusicEnable);

				// A label of the prefab, switched to the game's language as the layer does.
				GameObject label = new GameObject("SoundLabel");
				// The label must sit under the settings layer's transform so that
				// UpdateAllTextWithLanguage on that object reaches its HotLocalize.
				label.transform.SetParent(settings.transform);
				Text text = label.AddComponent<Text>();
				label.AddComponent<HotLocalize>().stringIdText = "SoundMetro";
				settings.gameObject.AddComponent<LayerImageControl>().UpdateAllTextWithLanguage(Localizations.currentLanguage);
				Assert.Equal("Звук", text.text);
			}
		}
		finally
		{
			// Restored in finally so that a failed assert does not leave later tests running with
			// the Russian system language.
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void AnAchievementFromTheServerShowsItsNoticeUntilItCloses()
	{
		string deviceId = "notice-player";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			// The pushed achievements_updates command lists achievement anum 1, and the caption
			// assert below looks up the same anum in AchievementsCatalog.
			scene.server.Push(deviceId, "{\"com\":\"achievements_updates\",\"notify_list\":[{\"anum\":1,\"ff\":1}]}");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotificationPopupLayer>()));
			NotificationPopupLayer popup = (NotificationPopupLayer)BaseLayer.registered_layers[typeof(NotificationPopupLayer)];
			Assert.Equal(Localizations.GetString(LocalizationEnum.NewAchievement), popup.text_info.text);
			Assert.Equal(AchievementsCatalog.ShapeByANum(1).name, popup.text_caption.text);

			// No close button is pressed; the popup must hide by itself within RunUntil's default
			// wait or the assert fails.
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<NotificationPopupLayer>()));
		}
	}

	[Fact]
	public void AfterALostBattleTheEquipGuideLeadsToTheShopAndTheServerKeepsItSeen()
	{
		string deviceId = "guide-player";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			// is_need_equip_to_win set to true in the back_to_main_menu command is what brings up
			// the equip guide.
			scene.server.PushCommand(deviceId, "back_to_main_menu", "{\"is_need_equip_to_win\":true}");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideGoToEquipShopLayer>()));
			GuideGoToEquipShopLayer guide = (GuideGoToEquipShopLayer)BaseLayer.registered_layers[typeof(GuideGoToEquipShopLayer)];
			Assert.Equal(Localizations.GetString(LocalizationEnum.annotationGuideGoToEquip), guide.annotationText.text);

			// Closing the guide is what leads to the EquipMenu, which the next line waits for.
			guide.OnCloseButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is EquipMenu));
			// The server learns that the guide was seen only after the client sends it, so the
			// test polls until the key is present.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer(deviceId).Guides.ContainsKey(Guides.loseWithoutEquip)));
			// The server stores the loseWithoutEquip guide with the value 1 once it has been
			// shown.
			Assert.Equal(1, scene.server.GetPlayer(deviceId).Guides[Guides.loseWithoutEquip]);
		}
	}
}
