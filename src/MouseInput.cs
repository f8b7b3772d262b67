/*
 * Tracks the mouse or touches each frame in a static list of ClickInfo records and sends press,
 * move and release events to delegates registered by GameObject name. Update first runs
 * ProcessTouchInput, which fills the records from the mouse on desktop and web platforms, from
 * Input touches on mobile, or from simulated presses, and then derives movement flags and deltas.
 * ProcessClicksAndColliders then raycasts through SpriteCreator.orthoCamera for each active
 * record. All state is static, so it is shared by every instance and by static callers such as
 * SimulateMouseButtonDown. Awake must add the first record before input runs, because the mouse
 * path writes clickInfo[0] without a count check.
 */
using UnityEngine;
using System.Collections.Generic;

public class MouseInput: MonoBehaviour {
	public static Transform cameraTransform;
	public static Touch currentTouch;
	/// <summary>
	/// Every name after Moved is assigned Idle, so only four distinct values exist; comparing
	/// against Lost or Off is the same as comparing against Idle.
	/// </summary>
	public enum MouseState { Idle, ButtonDown, ButtonUp, Moved, ButtonCancel = Idle, MouseOut = Idle, ButtonNone = Idle, Lost = Idle, None = Idle, Blured = Idle, OutsideRelease = Idle, Off = Idle}
	public enum ClickState { firstClick }
	public static MouseState mouseState = MouseState.Idle;

	/// <summary>
	/// State of one pointer, with positions in screen pixels.
	/// </summary>
	public class ClickInfo
	{
		public int fingerId;

		public bool isFree;
		public bool isMouseMoved;
		public bool isMouseButtonDown;
		public bool isMouseButtonUp;
		public bool isMouseLateMoved;
		
		public float startMousePositionX;
		public float startMousePositionY;
		public float curentMousePositionX;
		public float curentMousePositionY;

		/// <summary>
		/// deltaClick holds the offset from the press position; deltaFrame holds the change since
		/// the previous frame.
		/// </summary>
		public float deltaClickMousePositionX;
		public float deltaClickMousePositionY;
		public float deltaFrameMousePositionX;
		public float deltaFrameMousePositionY;

		/// <summary>
		/// Slot 0 holds a three-frame average of the frame delta, and slots 1 and 2 hold the two
		/// most recent raw frame deltas.
		/// </summary>
		public float []lastDeltaX;
		public float []lastDeltaY;

		public ClickInfo()
		{
			fingerId = 0;
			isFree = false;
			isMouseMoved = false;
			isMouseButtonDown = false;
			isMouseButtonUp = false;
			isMouseLateMoved = false;
			
			startMousePositionX = 0;
			startMousePositionY = 0;
			curentMousePositionX = 0;
			curentMousePositionY = 0;

			deltaClickMousePositionX = 0;
			deltaClickMousePositionY = 0;
			deltaFrameMousePositionX = 0;
			deltaFrameMousePositionY = 0;

			lastDeltaX = new float[3];
			lastDeltaY = new float[3];
		}

		/// <summary>
		/// Returns slot 0, the three-frame average computed in ProcessTouchInput.
		/// </summary>
		public float averageDeltaX{
			get{
				return lastDeltaX[0];
			}
		}
		
		public float averageDeltaY{
			get{
				return lastDeltaY[0];
			}
		}
	}

	public static List<ClickInfo> clickInfo = new List<ClickInfo>();
	/// <summary>
	/// Number of records that Update passes to ProcessClicksAndColliders.
	/// </summary>
	public static int countClicks = 1;
	public static float twoTouchesDelta = 0;
	public static bool newTouch = false;

	public static float pauseBeforeRotateInPixels = 0;
	
	/// <summary>
	/// Keyed by GameObject name, so registering a second object with the same name replaces the
	/// first delegate.
	/// </summary>
	public static Dictionary<string, ButtonClickDelegate> registeredButtons = new Dictionary<string, ButtonClickDelegate>();


	
	public delegate void ButtonClickDelegate(GameObject clickedObject, MouseState currentMouseState);

	public static GameObject pressedObject = null;

	public static bool isSimulateMode = false;
	public static bool isNeedSimulateButtonDown = false;
	public static bool isNeedSimulateButtonUp = false;

	/// <summary>
	/// Converts a world point to screen pixels and stores it as both start and current position;
	/// the pending down is applied on the next ProcessTouchInput. isSimulateMode is set here and is
	/// not cleared anywhere in this class.
	/// </summary>
	public static void SimulateMouseButtonDown(float xWorldCoord, float yWorldCoord)
	{
		isSimulateMode = true;
		isNeedSimulateButtonDown = true;
		
		Vector3 pointXY = SpriteCreator.orthoCamera.WorldToScreenPoint(new Vector3(xWorldCoord, yWorldCoord, 0f));
		
		if (clickInfo.Count == 0) 
		{
			clickInfo.Add(new ClickInfo());
		}

		clickInfo[0].startMousePositionX = pointXY.x;
		clickInfo[0].startMousePositionY =  pointXY.y;
		clickInfo[0].curentMousePositionX = clickInfo[0].startMousePositionX;
		clickInfo[0].curentMousePositionY = clickInfo[0].startMousePositionY;
		clickInfo[0].isFree = false;
	}

	/// <summary>
	/// Scales the existing collider size, so calling this twice compounds the multipliers. An
	/// existing collider of another type makes the cast throw.
	/// </summary>
	public static void MakeButton(GameObject buttonObject, float widthMultiplier, float heightMultiplier,  ButtonClickDelegate clickDelegate)
	{
		BoxCollider tempBoxColider;
		if (buttonObject.GetComponent<Collider>() == null)
		{
			tempBoxColider = buttonObject.AddComponent(typeof(BoxCollider)) as BoxCollider;
		}
		else
		{
			tempBoxColider = (BoxCollider)buttonObject.GetComponent<Collider>();
		}

		tempBoxColider.size = new Vector3(tempBoxColider.size.x*widthMultiplier, tempBoxColider.size.y*heightMultiplier, tempBoxColider.size.z);
		tempBoxColider.isTrigger = true;
		registeredButtons[buttonObject.name] = clickDelegate;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Input must be processed first so the raycasts use this frame's positions.
		ProcessTouchInput ();
		
		for(int i = 0; i < countClicks; i++)
			ProcessClicksAndColliders (i);
		
	}
	
	public static void ProcessTouchInput()
	{
		// Clearing the up flag makes a release last one frame. Finished records after index 0 are
		// removed; record 0 is always kept.
		for(int i = 0; i < clickInfo.Count; i++)
		{
			clickInfo[i].isMouseButtonUp = false;
			
			if (i>0 && clickInfo[i].isFree)
			{
				clickInfo.RemoveAt(i);
				countClicks--;
			}
			
		}




		
		//EDITOR
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ||
		    Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer ||
		    Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64 ||
		    Application.platform == RuntimePlatform.WebGLPlayer ||
		    Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.LinuxPlayer)
		{

			// Desktop and web platforms track a single pointer in record 0.
			countClicks = 1;
			
			if (Input.GetKeyDown (KeyCode.Mouse0) || isNeedSimulateButtonDown) {
				
				// While simulating, real mouse presses are ignored, and the early return also
				// skips this frame's delta computation.
				if (Input.GetKeyDown (KeyCode.Mouse0) && isSimulateMode) {
					return;
				}
				
				clickInfo[0].fingerId = 0;
				
				clickInfo[0].isMouseButtonDown = true;
				clickInfo[0].isMouseButtonUp = false;
				clickInfo[0].isMouseLateMoved = false;
				clickInfo[0].isMouseMoved  = false;
				
				clickInfo[0].deltaClickMousePositionX = 0;
				clickInfo[0].deltaClickMousePositionY = 0;
				clickInfo[0].deltaFrameMousePositionX = 0;
				clickInfo[0].deltaFrameMousePositionY = 0;
				
				clickInfo[0].lastDeltaX[0] = 0;
				clickInfo[0].lastDeltaX[1] = 0;
				clickInfo[0].lastDeltaX[2] = 0;

				clickInfo[0].lastDeltaY[0] = 0;
				clickInfo[0].lastDeltaY[1] = 0;
				clickInfo[0].lastDeltaY[2] = 0;
				
				// Only a real click takes the mouse position as the start; a simulated down keeps
				// the position set by SimulateMouseButtonDown.
				if (Input.GetKeyDown (KeyCode.Mouse0)) {
					clickInfo[0].startMousePositionX = Input.mousePosition.x;
					clickInfo[0].startMousePositionY = Input.mousePosition.y;
				}

				isNeedSimulateButtonDown = false;
			} else if (Input.GetKeyUp (KeyCode.Mouse0) && (!isSimulateMode || isSimulateMode) || isNeedSimulateButtonUp) {
				clickInfo[0].isMouseButtonDown = false;
				clickInfo[0].isMouseButtonUp = true;
				clickInfo[0].isMouseMoved = false;
				clickInfo[0].isMouseLateMoved = false;

				isNeedSimulateButtonUp = false;

			}
			
			// In simulate mode the cursor is not followed, so the current position stays at the
			// simulated point.
			if (!isSimulateMode) {
				clickInfo[0].curentMousePositionX = Input.mousePosition.x;
				clickInfo[0].curentMousePositionY = Input.mousePosition.y;
			}
			
		} else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
		           Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.MetroPlayerARM)
		{
			if (!isSimulateMode)
			{
				// Touch i is paired with record i by index, not by fingerId.
				countClicks = Input.touchCount;
				
				for(int i = 0; i < Input.touchCount; i++)
				{
					
					currentTouch = Input.GetTouch(i);
					
					if (currentTouch.phase == TouchPhase.Began)
					{
						
						// The first touch reuses the record created in Awake; each later touch
						// that begins appends a record.
						if (i>0)
						{
							clickInfo.Add(new ClickInfo());
						}
						
						if (Input.touchCount > 0 && isSimulateMode)
						{
							return;
						}
						
						clickInfo[i].fingerId = currentTouch.fingerId;
						
						clickInfo[i].isMouseButtonDown = true;
						clickInfo[i].isMouseButtonUp = false;
						
						clickInfo[i].deltaClickMousePositionX = 0;
						clickInfo[i].deltaClickMousePositionY = 0;
						clickInfo[i].deltaFrameMousePositionX = 0;
						clickInfo[i].deltaFrameMousePositionY = 0;
						
						clickInfo[i].lastDeltaX[0] = 0;
						clickInfo[i].lastDeltaX[1] = 0;
						clickInfo[i].lastDeltaX[2] = 0;
						
						clickInfo[i].lastDeltaY[0] = 0;
						clickInfo[i].lastDeltaY[1] = 0;
						clickInfo[i].lastDeltaY[2] = 0;
						
						if (Input.touchCount > 0)
						{
							clickInfo[i].startMousePositionX = currentTouch.position.x;
							clickInfo[i].startMousePositionY = currentTouch.position.y;
						}
					} 
					
					if (currentTouch.phase == TouchPhase.Ended)
					{
						if (i < clickInfo.Count)
						{
							clickInfo[i].isMouseButtonDown = false;
							clickInfo[i].isMouseButtonUp = true;
							clickInfo[i].isMouseMoved = false;
							clickInfo[i].isMouseLateMoved = false;
							// isFree lets the cleanup loop remove this record on the next frame,
							// unless it is record 0.
							clickInfo[i].isFree = true;
						}
					}
					else
					{
						if (i < clickInfo.Count)
						{
							// The current position is followed only while the touch is pressed or
							// moving.
							if (clickInfo[i].isMouseMoved || clickInfo[i].isMouseButtonDown)
							{
								if (!isSimulateMode)
								{
									clickInfo[i].curentMousePositionX = currentTouch.position.x;
									clickInfo[i].curentMousePositionY = currentTouch.position.y;
								}
							}
						}
					}
				}
			}
			else
			{
				// On mobile, simulation only toggles flags; positions come from
				// SimulateMouseButtonDown.
				countClicks = 1;
				
				if (clickInfo.Count == 0) 
				{
					clickInfo.Add(new ClickInfo());
					clickInfo[0].isFree = false;
				}
				
				if (isNeedSimulateButtonDown)
				{
					clickInfo[0].fingerId = 0;
					
					clickInfo[0].isMouseButtonDown = true;
					clickInfo[0].isMouseButtonUp = false;

					isNeedSimulateButtonDown = false;
					
				} else if (isNeedSimulateButtonUp)
				{
					clickInfo[0].isMouseButtonDown = false;
					clickInfo[0].isMouseButtonUp = true;
					clickInfo[0].isMouseMoved = false;
					clickInfo[0].isMouseLateMoved = false;

					isNeedSimulateButtonUp = false;
				}
				
				
			}
		}
		
		
		for(int j = 0; j < clickInfo.Count; j++)
		{
			if (clickInfo[j].isMouseButtonDown)
			{
				// A press counts as moved once it drifts more than 2% of the screen, for example
				// over 38.4 px on a 1920-wide screen. The flag then stays set until the next down
				// or up resets it.
				if (Mathf.Abs(clickInfo[j].startMousePositionX - clickInfo[j].curentMousePositionX)/Screen.width > 0.02f ||
				    Mathf.Abs(clickInfo[j].startMousePositionY - clickInfo[j].curentMousePositionY)/Screen.height > 0.02f) 
				{
					if (!clickInfo[j].isMouseMoved)
					{
						clickInfo[j].isMouseMoved = true;
					}
				}
			}
			
			// deltaClick still holds last frame's offset here, so this must run before it is
			// updated. For example, with start 100, last current 110 and current 125, deltaFrame
			// is 15 and deltaClick becomes 25.
			clickInfo[j].deltaFrameMousePositionX = clickInfo[j].curentMousePositionX - clickInfo[j].startMousePositionX - clickInfo[j].deltaClickMousePositionX;
			clickInfo[j].deltaFrameMousePositionY = clickInfo[j].curentMousePositionY - clickInfo[j].startMousePositionY - clickInfo[j].deltaClickMousePositionY;
			
			clickInfo[j].deltaClickMousePositionX = clickInfo[j].curentMousePositionX - clickInfo[j].startMousePositionX;
			clickInfo[j].deltaClickMousePositionY = clickInfo[j].curentMousePositionY - clickInfo[j].startMousePositionY;
			
			// The average uses the two previous frame deltas before they shift: 15, 10 and 5 give
			// 10.
			clickInfo[j].lastDeltaX[0] = (clickInfo[j].deltaFrameMousePositionX + clickInfo[j].lastDeltaX[1] + clickInfo[j].lastDeltaX[2])/3;
			clickInfo[j].lastDeltaX[1] = clickInfo[j].lastDeltaX[2];
			clickInfo[j].lastDeltaX[2] = clickInfo[j].deltaFrameMousePositionX;
			
			clickInfo[j].lastDeltaY[0] = (clickInfo[j].deltaFrameMousePositionY + clickInfo[j].lastDeltaY[1] + clickInfo[j].lastDeltaY[2])/3;
			clickInfo[j].lastDeltaY[1] = clickInfo[j].lastDeltaY[2];
			clickInfo[j].lastDeltaY[2] = clickInfo[j].deltaFrameMousePositionY;
			
			// A second, 4% threshold computed every frame for every record; it is reset only on
			// down or up.
			if (Mathf.Abs(clickInfo[j].deltaClickMousePositionX)/Screen.width > 0.04f ||
			    Mathf.Abs(clickInfo[j].deltaClickMousePositionY)/Screen.height > 0.04f) {clickInfo[j].isMouseLateMoved = true;}
		}
			
	}
	
	/// <summary>
	/// Runs for one record. While it is held, a ray at the press position captures the first
	/// registered button hit and sends ButtonDown once, guarded by pressedObject. A ray at the
	/// current position sends Moved every frame while over that same object. On release it sends
	/// ButtonUp if still over the object, and Idle to it otherwise. A single pressedObject is
	/// shared by all touches.
	/// </summary>
	public static void ProcessClicksAndColliders (int touchIndex)
	{
		if (SpriteCreator.orthoCamera == null || touchIndex >= clickInfo.Count)
			return;

		RaycastHit objectFromInterface;
		
		if (clickInfo [touchIndex].isMouseButtonDown) {
			Ray camRay = SpriteCreator.orthoCamera.ScreenPointToRay (new Vector3 (clickInfo [touchIndex].startMousePositionX, clickInfo [touchIndex].startMousePositionY, 0));
			
			Debug.DrawRay (camRay.origin, camRay.direction * 10, Color.yellow);
			
			if (Physics.Raycast (camRay, out objectFromInterface, 1000) && registeredButtons.ContainsKey (objectFromInterface.transform.name) && pressedObject == null) {
				pressedObject = objectFromInterface.transform.gameObject;
				registeredButtons [objectFromInterface.transform.name] (objectFromInterface.transform.gameObject, MouseState.ButtonDown);
			}
			
			camRay = SpriteCreator.orthoCamera.ScreenPointToRay (new Vector3 (clickInfo [touchIndex].curentMousePositionX, clickInfo [touchIndex].curentMousePositionY, 0));
			
			Debug.DrawRay (camRay.origin, camRay.direction * 10, Color.yellow);
			
			if (Physics.Raycast (camRay, out objectFromInterface, 1000) && registeredButtons.ContainsKey (objectFromInterface.transform.name) && pressedObject != null && objectFromInterface.transform.gameObject.GetInstanceID() == pressedObject.GetInstanceID()) {
				
				registeredButtons [objectFromInterface.transform.name] (objectFromInterface.transform.gameObject, MouseState.Moved);
			} 
		}
		
		if (clickInfo [touchIndex].isMouseButtonUp) {
			Ray camRay = SpriteCreator.orthoCamera.ScreenPointToRay (new Vector3 (clickInfo[touchIndex].curentMousePositionX, clickInfo[touchIndex].curentMousePositionY, 0));
			
			Debug.DrawRay (camRay.origin, camRay.direction * 10, Color.yellow);
			
			if (Physics.Raycast (camRay, out objectFromInterface, 1000)) {
				if (pressedObject != null && objectFromInterface.transform.gameObject.GetInstanceID() == pressedObject.GetInstanceID()) {
					// The hit object is pressedObject, which was captured from registeredButtons,
					// so its name is a key.
					registeredButtons [objectFromInterface.transform.name] (objectFromInterface.transform.gameObject, MouseState.ButtonUp);
				} 
				else if (pressedObject) {
					registeredButtons [pressedObject.name] (pressedObject, MouseState.Idle);
				}

			} else if (pressedObject) {
				registeredButtons [pressedObject.name] (pressedObject, MouseState.Idle);
			}
			
			// Clearing here allows the next press to capture a new button.
			pressedObject = null;
		}
	}
	
	/// <summary>
	/// Returns 0 when no record matches, which is indistinguishable from a match at index 0.
	/// </summary>
	public static int getIndexTouchByFingerId(int fingerId)
	{
		for(int i = 0; i < clickInfo.Count; i++)
		{
			if (clickInfo[i].fingerId == fingerId)
			{
				return i;
			}
		}
		
		return 0;
	}
	
	void Awake()
	{
		// Each MouseInput instance adds one record to the shared list.
		clickInfo.Add (new ClickInfo());
		cameraTransform = transform;


		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
			// pauseBeforeRotateInPixels is only set in this class, never read.
			pauseBeforeRotateInPixels = 5;
		} else {
			pauseBeforeRotateInPixels = 10;
		}

	}
	
	// Use this for initialization
	void Start () {
	
	}
}
