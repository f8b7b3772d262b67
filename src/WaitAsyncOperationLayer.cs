/*
 * Overlay at depth 100 that stays up while an asynchronous operation runs; its bar position is set
 * from outside and reset to zero once hiding finishes.
 */
using UnityEngine;
using System.Collections;

public class WaitAsyncOperationLayer : BaseLayer
{
	public GameObject quadProcessBar;
	bool isWaitingAsyncOperation;

	protected override void Init()
	{
		depth_level = 100;
	}

	protected override void OnShow()
	{
		isWaitingAsyncOperation = true;
	}

	protected override void OnFinishHiding()
	{
		quadProcessBar.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		isWaitingAsyncOperation = false;
	}

	protected override void OnResize()
	{
	}

	public void SetQuadRectPos(Vector3 pos)
	{
		quadProcessBar.GetComponent<RectTransform>().anchoredPosition3D = pos;
	}

	/// <summary>
	/// Hides the registered instance only when it is displayed, so a call while absent does
	/// nothing.
	/// </summary>
	public static void HideIfExist()
	{
		if (IsDisplayed<WaitAsyncOperationLayer>())
		{
			registered_layers[typeof(WaitAsyncOperationLayer)].Hide();
		}
	}

	private IEnumerator OnApplicationFocus(bool isFocusing)
	{
		yield return new WaitForSeconds(1f);
	}
}
