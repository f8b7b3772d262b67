using UnityEngine;

/// <summary>
/// Lets a bot that stands in for a person answer the battle with smiles: it reacts to the round,
/// to skills and to the player's own smiles, now and then and after a short pause, on the enemy's
/// side of the smile component.
/// </summary>
public class BotSmileController : MonoBehaviour
{
	public static BotSmileController instance;

	public const float smileChance = 0.3f;
	public const float answerDelay = 1.5f;

	public int botGender;
	public int playerGender;
	public bool isSmileShownThisRound;
	public bool hasPendingSmile;
	public SmileComponent.AnimationNames pendingSmile;

	public static void Attach(int botGender, int playerGender)
	{
		Detouch();
		GameObject controllerObject = new GameObject("BotSmileController");
		instance = controllerObject.AddComponent<BotSmileController>();
		instance.botGender = botGender;
		instance.playerGender = playerGender;
	}

	public static void Detouch()
	{
		if (instance != null)
		{
			Destroy(instance.gameObject);
			instance = null;
		}
	}

	/// <summary>
	/// Chooses the bot's feeling about the round that is about to play; it is shown once the
	/// round's animations are over.
	/// </summary>
	public static void OnRoundProcess(bool isPlayerHitSuccess, bool isEnemyHitSuccess, int playerAttackIndex, int enemyAttackIndex, float enemyHealthPart)
	{
		if (instance == null)
		{
			return;
		}
		instance.isSmileShownThisRound = false;
		instance.hasPendingSmile = true;
		if (isEnemyHitSuccess && !isPlayerHitSuccess)
		{
			instance.pendingSmile = SmileComponent.AnimationNames.laughter;
		}
		else if (isPlayerHitSuccess && !isEnemyHitSuccess)
		{
			instance.pendingSmile = enemyHealthPart < 0.3f ? SmileComponent.AnimationNames.fear : SmileComponent.AnimationNames.anger;
		}
		else
		{
			instance.hasPendingSmile = false;
		}
	}

	/// <summary>
	/// A fighter's attack animation starts, so nothing that was waiting may interrupt it.
	/// </summary>
	public static void EndAnimation(bool isFirstPlayer)
	{
		if (instance != null)
		{
			instance.CancelInvoke("ShowPendingSmile");
		}
	}

	public static void OnRoundComplete()
	{
		if (instance != null && instance.hasPendingSmile)
		{
			instance.hasPendingSmile = false;
			TryShowSmile(instance.pendingSmile);
		}
	}

	public static void OnPlayerMissTurn()
	{
		TryShowSmile(SmileComponent.AnimationNames.wink);
	}

	public static void OnHealthSkillShow(bool isPlayerSkill)
	{
		TryShowSmile(isPlayerSkill ? SmileComponent.AnimationNames.sadness : SmileComponent.AnimationNames.smile);
	}

	public static void OnShieldBreakSkillShow(bool isPlayerSkill)
	{
		TryShowSmile(isPlayerSkill ? SmileComponent.AnimationNames.cry : SmileComponent.AnimationNames.laughter);
	}

	public static void OnSwordBreakSkillShow(bool isPlayerSkill)
	{
		TryShowSmile(isPlayerSkill ? SmileComponent.AnimationNames.amaze : SmileComponent.AnimationNames.laughter);
	}

	/// <summary>
	/// The player's smile is always answered, with the same one.
	/// </summary>
	public static void ReceivePlayerSmile(SmileComponent.AnimationNames playerSmile)
	{
		if (instance == null)
		{
			return;
		}
		instance.pendingSmile = (SmileComponent.AnimationNames)((int)playerSmile % (int)SmileComponent.AnimationNames.SmilesCount);
		instance.Invoke("ShowPendingSmile", answerDelay);
	}

	static void TryShowSmile(SmileComponent.AnimationNames smile)
	{
		if (instance == null || instance.isSmileShownThisRound || Random.value > smileChance)
		{
			return;
		}
		instance.isSmileShownThisRound = true;
		instance.pendingSmile = smile;
		instance.Invoke("ShowPendingSmile", answerDelay);
	}

	void ShowPendingSmile()
	{
		if (BattleLayer.instance != null && BattleLayer.instance.smileComponent != null)
		{
			// Girl smiles follow the ten boy smiles.
			BattleLayer.instance.smileComponent.DrawBigSmile(false, (int)pendingSmile + (botGender == 1 ? 0 : (int)SmileComponent.AnimationNames.SmilesCount));
		}
	}
}
