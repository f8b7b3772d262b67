/*
 * Keeps only the object at the current index active and steps through the objects array every
 * UNIFIED_DELAY seconds while is_playing is set.
 */
using UnityEngine;

public class ObjectsTimeSwap : MonoBehaviour {
	public GameObject[] objects = null;
	public const float UNIFIED_DELAY = 1.0f;
	
	public bool is_playing = true;
	
	private int current_idx;
	private float tm = 0;
	private float swap_delay = 0.5f;
	// Use this for initialization
	void Awake () {
		current_idx = 0;
		swap_delay = UNIFIED_DELAY;
		SetVisibleObject(current_idx);
	}
	
	// Update is called once per frame
	void Update () {
		if(is_playing){
			tm += Time.deltaTime;
			if(tm >= swap_delay){
				// Subtracting keeps the leftover time: tm at 1.02 leaves 0.02 toward the next
				// swap.
				tm -= swap_delay;
				current_idx = (current_idx+1)%objects.Length;
				SetVisibleObject(current_idx);
			}
		}
	}
	
	public void Play(bool is_play, int start_idx=0){
		is_playing = is_play;
		current_idx = start_idx;
		SetVisibleObject(current_idx);
	}
	
	private void SetVisibleObject(int idx){
		for(int i=0;i<objects.Length;++i){
			objects[i].SetActive(i == idx);
		}	
	}
}
