using UnityEngine;

//Script to configure battle sounds
public class OtherSounds : MonoBehaviour
{
	//All sounds to battle
	public AudioSource[] clips = null;
	
	void Start()
	{
		// With sound off in preferences, every battle source is muted for the object's lifetime.
		if (GamePreferences.gamePreferences.isSoundEnable == false)
		{
			if (clips != null)
			{
				for (int i = 0; i < clips.Length; i++)
				{
					clips[i].mute = true;
				}
			}
		}
	}
}
