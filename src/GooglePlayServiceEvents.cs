/*
 * Reports game milestones as Google Play Games events, each call submitting a count of 1 under a
 * fixed event id key through GoogleAccountComponent.SubmitEvent.
 */
using UnityEngine;

public class GooglePlayServiceEvents
{
	public static void OnTitleIncrease()
	{
		GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_TITLE_INCREASE", 1);
	}

	public static void OnGuideIncrease()
	{
		GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_GUIDE_INCREASE", 1);
	}

	public static void OnWinBattle()
	{
		GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_WIN_BATTLE", 1);
	}

	public static void OnLoseBattle()
	{
		GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_LOSE_BATTLE", 1);
	}

	/// <summary>
	/// The event key is chosen by the map point's icon type; an icon type with no case here submits
	/// nothing.
	/// </summary>
	public static void OnStartBattle(MapCatalog.MapPoint processedPoint)
	{
		switch (processedPoint.icon)
		{
		case MapCatalog.IconType.Monster:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_MONSTER", 1);
			break;

		case MapCatalog.IconType.Knight:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_KNIGHT", 1);
			break;

		case MapCatalog.IconType.Tournament:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_TOURNAMENT", 1);
			break;

		case MapCatalog.IconType.Lord:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_LORD", 1);
			break;

		case MapCatalog.IconType.RandomBattle:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_RANDOM", 1);
			break;

		case MapCatalog.IconType.GuardianBattle:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_GUARDIAN", 1);
			break;

		case MapCatalog.IconType.Chest:
			GoogleAccountComponent.SubmitEvent("GPGS_EVENT_ID_BATTLE_CHEST", 1);
			break;
		}
	}
}
