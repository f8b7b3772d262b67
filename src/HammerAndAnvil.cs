/*
 * Draws an anvil icon with a hammer child that swings while animated. Create builds both sprites
 * and rests the hammer at phase 0. Update runs a 0.64 s cycle, and Animate(false) puts the hammer
 * back at rest.
 */
using UnityEngine;

public class HammerAndAnvil : MonoBehaviour{

	private const float moveTime = 0.24f;

	private GameObject hammer;
	private float movement;
	private bool animated=false;

	public bool Animated{get{return animated;}}

	public void Animate(bool enable = true){
		animated = enable;
		if(!animated)Move (0.0f);
	}

	public static HammerAndAnvil Create(Transform parent, Vector3 position){
		GameObject obj = SpriteCreator.CreateSpriteFromAtlas("anvil", "Atlases/Interface3", "smithy_small_icon_1.png", 1.0f);
		obj.transform.parent = parent;
		obj.transform.localPosition = position;
		obj.layer = LayerMask.NameToLayer("Interface");
		HammerAndAnvil script = obj.AddComponent<HammerAndAnvil>();
		
		script.hammer = SpriteCreator.CreateSpriteFromAtlas("hammer", "Atlases/Interface3", "smithy_small_icon_2.png", new Vector2(0.0f, 0.3f), 1.0f, false, false);
		script.hammer.transform.parent = script.transform;
		script.hammer.transform.localPosition = new Vector3(-0.32f, 0.4f);
		script.hammer.layer = LayerMask.NameToLayer("Interface");
		script.Move(0.0f);
		return script;
	}

	private void Move(float phase){
		// At phase 0 the hammer rests tilted −12 degrees. At phase 1 it is lifted 0.08 and turned
		// to 3 degrees.
		hammer.transform.localPosition = new Vector3(-0.32f, moveTime + phase * 0.08f);
		hammer.transform.localEulerAngles = new Vector3(0.0f, 0.0f, phase*15.0f-12.0f);
	}

	private void Update () {
		if(animated){
			movement+=Time.deltaTime*1.5f;
			if(movement> 0.96f){
				movement = 0.0f;
			}
			// Traced through the next lines: movement 0 gives phase 1, 0.24 gives 0, 0.48 gives
			// 1/3 and 0.96 gives 1. That is a quick strike followed by a slower lift.
			float k = (movement-moveTime)/moveTime;
			if(k>0)k = -k/3.0f;
			k = k*-1.0f;
			Move (k);
		}
	}
}
