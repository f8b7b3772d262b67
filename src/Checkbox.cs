/*
 * Builds a checkbox from a background sprite and a check sprite. Clicking the background shows the
 * check and passes the click on to the caller's delegate. Only DeactivateCheck hides the check
 * again.
 */
using UnityEngine;

public class Checkbox : MonoBehaviour
{
	GameObject checkPart;
	
	private bool isStarted;
	
	private MouseInput.ButtonClickDelegate checkboxDelegate;
	
	
	public static GameObject CreateCheckbox(string checkboxName, MouseInput.ButtonClickDelegate clickDelegate)
    {
        GameObject parent = new GameObject ("MainCheckboxObject");
		Checkbox checkbox = parent.AddComponent<Checkbox> ();
		checkbox.checkboxDelegate = clickDelegate;
        GameObject background = SpriteCreator.CreateSpriteFromAtlas (checkboxName, "Atlases/Interface2", "checkbox_back.png", 1.0f);
        background.transform.parent = parent.transform;
		background.transform.localPosition = Vector3.zero;

		// Only the background is made clickable. The check sprite sits 0.1 in front of it.
		MouseInput.MakeButton (background, 2.0f, 2.0f, new MouseInput.ButtonClickDelegate(checkbox.OnCheckboxClick));

		GameObject check = SpriteCreator.CreateSpriteFromAtlas ("Check", "Atlases/Interface2", "checkbox.png", 1.0f);
		check.transform.parent = parent.transform;
		check.transform.localPosition = new Vector3 (0, 0, -0.1f);
		checkbox.checkPart = check;

		return parent;

    }

	public void OnCheckboxClick (GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		// Acts on release only. A click never unchecks the box.
		if (currentMouseState == MouseInput.MouseState.ButtonUp) 
		{
			checkPart.SetActive (true);
			if (checkboxDelegate != null)
				checkboxDelegate (clickedObject, currentMouseState);
		}
	}
	
	public void DeactivateCheck()
	{
		checkPart.SetActive (false);
	}
	
	void Start () 
	{
		isStarted = true;
		// On the first enable, OnEnable runs before Start while isStarted is still false, so this
		// call hides the check. Each later enable hides it again.
		OnEnable ();
	}
	
	void OnEnable()
	{
		if (isStarted) 
		{
			checkPart.SetActive (false);
		}
	}
	
	void Update () {
	
	}
}
