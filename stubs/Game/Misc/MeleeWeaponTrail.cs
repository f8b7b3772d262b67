// Stand-in for the melee weapon trail effect script: it keeps its switches and a trail object with
// a renderer, and draws nothing.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit = true;
	public bool Use = true;
	public GameObject _trailObject;

	void Start()
	{
		_trailObject = new GameObject("Trail");
		_trailObject.AddComponent<MeshRenderer>();
	}
}
