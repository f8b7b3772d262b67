/*
 * On Start, runs a coroutine that logs and waits for the end of the frame. ScreenShotName builds a
 * timestamped PNG path under a fixed folder from a width and height, and TakeHiResShot only sets a
 * private flag.
 */
using UnityEngine;
using System.Collections;

public class ScreenShot : MonoBehaviour
{
	private bool takeHiResShot;
	private static string filename;

	private void Start()
	{
		this.StartCoroutine(this.UploadPNG());
	}

	private IEnumerator UploadPNG()
	{
		Debug.Log("Taking screenshot");
		yield return new WaitForEndOfFrame();
	}

	public static string ScreenShotName(int width, int height)
	{
		string tempPath = "C:/Users/player/Desktop/Graphics/Unity3d_Screenshots";
		return string.Format("{0}/screen_{1}x{2}_{3}.png",tempPath, width, height, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public void TakeHiResShot()
	{
		this.takeHiResShot = true;
	}

	private void Update()
	{
	}
}
