/*
 * Plays a fall sound once each time the character's death animation raises its "DeathSound"
 * parameter, then waits before it can play again.
 */
using UnityEngine;

public class PlayDeathSound : MonoBehaviour
{
	public Animator modelAnimator = null;
    public int playerIndex;

    public bool isSoundPlayed = false;
    public float timer = 2f;
	// Use this for initialization
	void Start () {
        // The animator comes from a static table indexed by playerIndex, so playerIndex must be
        // set before Start.
        modelAnimator = CharacterAnimation.charactersAnimator[playerIndex];
	}
	
	// Update is called once per frame
	void Update () {
		if (modelAnimator != null)
		{
            if (modelAnimator.GetFloat("DeathSound") > 0.17f && !isSoundPlayed)
            {
                isSoundPlayed = true;
                // Skins below index 10 use the ordinary fall sound; the rest use the wooden one.
                if (Battle.currentBattle.playersInBattle[playerIndex].skinIndex < 10)
                    PlaySound.playSound("Equipment/fall_loose", 1f);
                else
                    PlaySound.playSound("Equipment/Wooden/wood fall_loose2", 1f, false, 0.5f);
            }
            else
            {
                // Once played, the sound re-arms only after timer counts down from 2 seconds, so a
                // parameter that stays above 0.17 cannot retrigger it every frame.
                if (isSoundPlayed)
                {
                    if (timer > 0)
                    {
                        timer -= Time.deltaTime;
                    }
                    else
                    {
                        timer = 2f;
                        isSoundPlayed = false;
                    }
                }
            }
		}
	}
}
