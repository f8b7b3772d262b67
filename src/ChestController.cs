/*
 * Runs the chest-picking screen. Init stores the click delegate, scales the chests in, plays a
 * sound and creates a particle emitter. Update casts a ray on mouse release and turns the hit
 * collider into a chest index. OpenChest opens the picked chest, then shows its award with
 * particle bursts and a scale pulse. OpenAllChests reveals fake awards in the remaining chests.
 * chests and chestColliders are matched by index, so their orders must agree.
 */
using UnityEngine;

public class ChestController : MonoBehaviour {
	public ChestOpener[] chests;
	public Collider[] chestColliders;
	EmitterController particleEffect;
	private OnChestClickDelegate onChestClickDelegate;
	
	public delegate void OnChestClickDelegate(int chestId, bool isNeedSendToServer);
	
	public void Init(OnChestClickDelegate onClickDelegate)
	{
		onChestClickDelegate = onClickDelegate;
		foreach(ChestOpener chest in chests)
			chest.gameObject.AddComponent<ScaleScript>().Initialize(0.75f, 0, chest.gameObject.transform.localScale.x);

		PlaySound.playSound("menu/Chest/ChestAppear");
		GameObject particleObject = Instantiate(Resources.Load("Prefabs/star_emitter")) as GameObject;
		SpriteCreator.MakeInterfaceLayer(particleObject, "Default");
		particleEffect = particleObject.GetComponent<EmitterController>();
	} 

	public void OpenChest (int number, ChestAward.Award winAward) {
	    chests[number].OpenChest ();
		ChestAward award = null;
		award = ChestAward.Create (chests[number].transform, new Vector3 (0, 0, 0), new Vector3 (0, 0.85f, 0.2f), winAward, delegate {
			// Five bursts spaced 0.07 apart along x. The centre one emits 5 particles and the rest
			// emit 3.
			particleEffect.Emit (award.transform.position + new Vector3 (-0.00f, 0, 0.1f), 5, 0.4f, 0.3f);
			particleEffect.Emit (award.transform.position + new Vector3 (0.07f * 1f, 0, 0.1f), 3, 0.4f, 0.3f);
			particleEffect.Emit (award.transform.position + new Vector3 (0.07f * 2f, 0, 0.1f), 3, 0.4f, 0.3f);
			particleEffect.Emit (award.transform.position + new Vector3 (-0.07f * 1f, 0, 0.1f), 3, 0.4f, 0.3f);
			particleEffect.Emit (award.transform.position + new Vector3 (-0.07f * 2f, 0, 0.1f), 3, 0.4f, 0.3f);
			
			Timer.Add(0.5f, delegate(float time) {
				if (award != null)
				{
					// The pulse rises, then falls back. At 0.25 the scale is 0.224 × 1.075 ≈
					// 0.241. Both branches give 0.224 × 1.3 at 0.5, and the scale returns to 0.224
					// at 1.
					if (time < 0.5f) {
						award.transform.localScale = Vector3.one * 0.224f * (1f + time * time * 1.2f);
					} else {
						award.transform.localScale = Vector3.one * 0.224f * (1f + (1f - time) * (1f - time) * 1.2f);
					}
				}
			});
		});

	}

	public void OpenAllChests(ChestAward.Award[] fakeAwards)
	{
		int fakeAwardIndex = 0;
		foreach (ChestOpener chest in chests) {
			if (!chest.isOpened) {

				// The modulo cycles through the fake awards. With two awards and three closed
				// chests, they get awards 0, 1 and 0.
				ChestAward.Award fakeAward = fakeAwards[fakeAwardIndex %fakeAwards.Length];
				fakeAwardIndex++;

				chest.LiftChestLid(1.5f);
				ChestAward.CreateInChest (chest.transform, new Vector3 (0, 0, 0), new Vector3 (0, 0.37f, 0.08f), fakeAward);
			}
		}
	}

	void OpenWinChest() {

	}

	void Update ()
	{
		if (Input.GetMouseButtonUp(0))
		{
			// Clicks are ignored once ChestLayer reports that a chest has been opened.
			if (!ChestLayer.isChestOpened)
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
				if (Physics.Raycast(ray, out hit))
				{	
					for (int i = 0; i < chestColliders.Length; i++)
					{
						if (hit.collider == chestColliders[i])
						{
							// Clicking an opened chest ends the search without a callback. A
							// picked chest is reported with isNeedSendToServer set to true.
							if (onChestClickDelegate != null && !chests[i].isOpened)
								onChestClickDelegate(i, true);
							break;
						}
					}
				}
			}
		}
	}
}
