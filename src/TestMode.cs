using System.Collections;
using UnityEngine;

/// <summary>
/// Developer panel of the editor build, opened with Ctrl+T: shows the battle camera points and
/// can hold the camera still for a test battle.
/// </summary>
public class TestMode : MonoBehaviour
{
	public static TestMode instance;

	public static bool isInTestMode;
	public static bool isCameraFixed;
	public static bool isTestBattle;

	/// <summary>
	/// The panel's camera point choice: the selected point and how many the arena has.
	/// </summary>
	public class CameraPointSelector
	{
		public int value;
		public int pointsCount;
	}

	public CameraPointSelector CameraPos = new CameraPointSelector();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
			isInTestMode = false;
		}
	}

	public static void ShowOnShortCutPress()
	{
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.T))
		{
			if (instance == null)
			{
				instance = new GameObject("TestMode").AddComponent<TestMode>();
			}
			isInTestMode = !isInTestMode;
			instance.gameObject.SetActive(isInTestMode);
			SetCameraPosDropdown();
		}
	}

	/// <summary>
	/// Lists the camera points of the loaded arena and selects the current one.
	/// </summary>
	public static void SetCameraPosDropdown()
	{
		if (!isInTestMode || instance == null)
		{
			return;
		}
		instance.CameraPos.pointsCount = CameraTurnAnimation.rotationArray.Length;
		instance.CameraPos.value = CameraTurnAnimation.currentPoint;
	}

	/// <summary>
	/// A test battle runs as the server sent it, with the camera held where the panel left it.
	/// </summary>
	public static void StartTestBatle(IDictionary battleData)
	{
		isTestBattle = false;
		isCameraFixed = true;
		BattleManager.StartNewBattle(battleData);
	}

	public static void EndBattle()
	{
		if (isInTestMode)
		{
			isCameraFixed = false;
		}
	}
}
