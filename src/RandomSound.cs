using UnityEngine;

public class RandomSound : MonoBehaviour
{
	AudioSource currentClip = null;
	float delay;
    // Use this for initialization
    void Start () 
	{
		// First play comes 10 to 20 s after start; later plays come every 25 to 35 s.
		delay = 10f + Random.value * 10f;
		currentClip = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (currentClip != null)
		{
			if (delay > 0)
				delay -= Time.deltaTime;
			else
			{
				delay = 25f + Random.value * 10f;
				// Plays the source's own clip at volume scale 2 without interrupting whatever it
				// is already playing.
				GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, 2f);
			}
		}
	}
}
