/*
 * Drives one battle player's weapon trail and swing sounds from animator float parameters. Each
 * frame, while SwordSlashTime exceeds 0.17 the trail emits in that player's tint and one sword
 * sound plays per swing; a ShoutAttackSound above 0.1 plays one attack shout, and each flag resets
 * once its value drops.
 */
using UnityEngine;

public class TrailScript : MonoBehaviour
{

  public GameObject weaponModel;

  public Animator modelAnimator;

  public MeleeWeaponTrail trailComponent;

  GameObject particleObject;

public  int playerIndex;

  public static Color[] tintColors={new Color(0.5f,0.5f,0.5f,0.5f), new Color(0.5f,0.5f,0.5f,0.5f)};

  public bool isSoundPlayed;

  public bool isShoutPlayed;

  // Use this for initialization
  void Start ()
  {
    // playerIndex must be set before Start, since it selects the animator here and the tint and
    // player later.
    modelAnimator=CharacterAnimation.charactersAnimator[playerIndex];
  }
  
  // Update is called once per frame
  void Update ()
  {
    if (modelAnimator!=null && trailComponent!=null) {

      if (modelAnimator.GetFloat("SwordSlashTime")>0.17f) {
        Color color=tintColors[playerIndex];
        color.a=0.5f;
        trailComponent._trailObject.GetComponent<Renderer>().material.SetColor("_TintColor",color);
        if (!isSoundPlayed) {
          isSoundPlayed=true;
         
          // Skin index below 10 plays variants 1 to 3; otherwise wooden variants 1 to 2, as the
          // integer Random.Range excludes its upper bound.
          if (Battle.currentBattle.playersInBattle[playerIndex].skinIndex<10) {
            PlaySound.playSound("Equipment/sword dospeh"+Random.Range(1,4)+"_01",1f,false,1f);
          }
          else
            PlaySound.playSound("Equipment/Wooden/sword_sound_"+Random.Range(1,3),1f,false,1f);
        }
        trailComponent.Emit=true;

      }
      else {
        isSoundPlayed=false;
        trailComponent.Emit=false;
      }

      if (modelAnimator.GetFloat("ShoutAttackSound")>(0.1f)) {
        if (!isShoutPlayed) {
          isShoutPlayed=true;
          PlaySound.playSound(BloodEffect.GetSoundName(BloodEffect.ShoutSoundType.attack,Battle.currentBattle.playersInBattle[playerIndex].skins.armorSkin.modelType),1f,false,1f);
        }
      }

      else {
        isShoutPlayed=false;
      }
    }
  }


 
}
