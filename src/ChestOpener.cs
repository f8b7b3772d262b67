/*
 * Animates one chest. OpenChest swings the lid from 360 to 180 degrees while the glow grows. When
 * that finishes, Update keeps the glow pulsing. LiftChestLid plays a peek instead: the lid lifts
 * 30 degrees, holds, then closes, with a sound at each end.
 */
using UnityEngine;

public class ChestOpener : MonoBehaviour {
	public Transform chestCover;
	public Transform outerLight;
	bool isNeedLoopLight;
	bool isOpenSoundPlayed;
	bool isCloseSoundPlayed;
	public bool isOpened;
	float lightTimer;
	Vector3 forRotate = new Vector3();

	public void OpenChest () {
		isOpened = true;
		forRotate = new Vector3 (360.0f, 0, 0);
		outerLight.gameObject.SetActive (true);
		outerLight.localScale = new Vector3 (1, 0.3f, 0.9f);
		outerLight.localPosition = new Vector3 (0.0f, 0.255f, -0.009f);
		outerLight.localEulerAngles = new Vector3 (8.0f, 0.958f, 0.529f);
		PlaySound.playSound("menu/Chest/ChestOpen");
		// The texture offset scrolls by deltaTime × 0.1 on each tick, so the glow appears to flow.
		Timer.Add (0.8f, delegate(float anim) {
			forRotate.x = Mathf.Lerp (360, 180, anim);
			if (chestCover != null)
			chestCover.localEulerAngles = forRotate;
			if (outerLight != null)
			{
				outerLight.localScale = Vector3.Lerp (new Vector3 (1, 0.3f, 0.9f), new Vector3 (1, 1.3f, 0.9f), anim);
				outerLight.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (outerLight.GetComponent<Renderer>().material.mainTextureOffset.x + Time.deltaTime*0.1f, 0);
			}
		}, delegate {isNeedLoopLight = true;
			// Taking the time here starts the sine pulse at zero, so the glow keeps its final 1.3
			// height at the handover.
			lightTimer = Time.time;
		});
	}

	public void LiftChestLid(float startTime = 1.5f)
	{
		forRotate = new Vector3 (360.0f, 0, 0);
		Timer.Add (-startTime, 3.5f, delegate(float anim) {
			// anim × 3.5 maps progress onto a 3.5 span. The first 0.5 lifts the lid from 360 to
			// 330, the lid holds until 3.0, and the last 0.5 lowers it back.
			if (anim*3.5f < 0.5f)
			{
				if (!isOpenSoundPlayed)
				{
					// These flags are never reset, so a second lift on the same chest plays no
					// sounds.
					isOpenSoundPlayed = true;
					PlaySound.playSound("menu/Chest/ChestOpen", 1.6f);
				}
				forRotate.x = Mathf.Lerp (360, 330, anim*3.5f/0.5f);
			}
			if (anim*3.5f > 3.0f)
			{
				if (!isCloseSoundPlayed)
				{
					isCloseSoundPlayed = true;
					PlaySound.playSound("menu/Chest/ChestClose");
				}
				forRotate.x = Mathf.Lerp (330, 360, (anim*3.5f-3.0f)/0.5f);
			}
			if (chestCover != null)
			chestCover.localEulerAngles = forRotate;
		});
	}
	void Update ()
	{
		if (isNeedLoopLight) {
			if (outerLight != null)
			{
				// The glow height pulses between 1.3 and 1.6. |sin(3t)| repeats about every 1.05
				// seconds.
				outerLight.localScale = new Vector3 (1, 1.3f + Mathf.Abs(Mathf.Sin((Time.time-lightTimer)*3))*0.3f, 0.9f);
				outerLight.GetComponent<Renderer>().material.mainTextureOffset = new Vector2 (outerLight.GetComponent<Renderer>().material.mainTextureOffset.x + Time.deltaTime*0.1f, 0);
			}
		}
	}
}
