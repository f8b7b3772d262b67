using System;

/// <summary>
/// Keeps the cards shown during a turn on screen for cardShowDelay seconds and then lowers them
/// all before the turn ends.
/// </summary>
public class CardShower
{
	public const float defaultCardShowDelay = 0.5f;

	/// <summary>
	/// A skill with a longer effect raises it for the current turn; it goes back to the default
	/// once the cards are cleared.
	/// </summary>
	public static float cardShowDelay = defaultCardShowDelay;

	public static bool isNeedClearCards;

	public static void ClearAllShowedCards(Action onCardsCleared)
	{
		isNeedClearCards = true;
		float clearDelay = cardShowDelay;
		cardShowDelay = defaultCardShowDelay;
		Timer.Add(clearDelay, delegate
		{
			if (BattleLayer.instance != null)
			{
				BattleLayer.instance.playersUI[0].ResetAllSlots();
				BattleLayer.instance.playersUI[1].ResetAllSlots();
			}
			isNeedClearCards = false;
			if (onCardsCleared != null)
			{
				onCardsCleared();
			}
		});
	}
}
