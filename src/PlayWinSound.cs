/*
 * Plays the win shout once each time the character's animator raises "WinShout" above 0.17, then
 * waits before it can play again.
 */
using UnityEngine;

public class PlayWinSound : MonoBehaviour
{
	public Animator modelAnimator = null;
    public int playerIndex;

    public bool isSoundPlayed = false;
    public float timer = 2f;
	// Use this for initialization
	void Start () {
        modelAnimator = CharacterAnimation.charactersAnimator[playerIndex];
	}
	
	// Update is called once per frame
	void Update () {
        if (modelAnimator != null)
        {
            if (modelAnimator.GetFloat("WinShout") > 0.17f && !isSoundPlayed)
            {
                isSoundPlayed = true;
                // The shout sound depends on the armor skin's model type of this player in the
                // current battle.
                PlaySound.playSound(BloodEffect.GetSoundName(BloodEffect.ShoutSoundType.win, Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType), 1f);
            }
            else
            {
                // Re-arms only after the 2-second timer runs out, so a parameter held high does
                // not repeat the shout each frame.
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
