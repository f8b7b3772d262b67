/*
 * Tints this renderer's material once at Start with its player's flag colour at 65% brightness.
 */
using UnityEngine;

public class TournamentFlagsOnArena : MonoBehaviour
{
    public int playerIndex;
    // Use this for initialization
    void Start()
    {
        if (GetComponent<Renderer>() != null && Battle.currentBattle != null)
        {
            // flagColor channels are treated as 0 to 255, so r 200 gives 200/255*0.65, about 0.51.
            Color col = new Color(
                Battle.currentBattle.playersInBattle[playerIndex].flagColor.r / 255f * 0.65f,
                Battle.currentBattle.playersInBattle[playerIndex].flagColor.g / 255f * 0.65f,
                Battle.currentBattle.playersInBattle[playerIndex].flagColor.b / 255f * 0.65f);

            col.a = 1f;
            GetComponent<Renderer>().material.color = col;
        }
    }
}
