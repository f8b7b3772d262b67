/*
 * Holds one public flag; Start and Update do nothing.
 */
using UnityEngine;

public class SpriteAlphaChanging : MonoBehaviour {

    public bool isNeedChangingAlpha = false;

    void Start()
    {
       
    }

        
	
	void Update () 
    {	
		
	}
}
