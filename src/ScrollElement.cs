/*
 * A base component for one item in a ScrollComponent list. It caches its Button and RectTransform,
 * passes pointer-down events to a callback, raises onContentUpdate on request and records the size
 * it was given. Items are either loaded from a named prefab under Resources or built empty in
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ScrollElement : MonoBehaviour, IPointerDownHandler{

	public delegate void ContentUpdateDelegate(ScrollElement element);
	public event ContentUpdateDelegate onContentUpdate;
	private Button _button;

	[HideInInspector]
	public Button button {
		get {
			if (_button == null) {
				_button = gameObject.GetComponent<Button>();
			}
			return _button;
		}
	}

	private RectTransform _rtransform;

	[HideInInspector]
	public RectTransform rtransform {
		get {
			if (_rtransform == null) {
				_rtransform = gameObject.GetComponent<RectTransform>();
			}
			return _rtransform;
		}
	}

	[HideInInspector]
	public int row = -1;
	[HideInInspector]
	public int virtual_idx = -1;
	public bool is_unify_size;
	public float unify_size_scaler = 1f;
	public Vector2 current_size;

	public ScrollComponent owner;

	public System.Action<ScrollElement, PointerEventData> onPointerDown;

	/// <summary>
	/// Anchors span the parent's top edge with a top-left pivot, so the width follows the parent
	/// and sizeDelta.y sets the height, 100 by default.
	/// </summary>
	public static T CreateEmpty<T>(float height=100) where T:ScrollElement{
		GameObject go = new GameObject("ScrollElement");
		go.layer = LayerMask.NameToLayer("UI");
		RectTransform rt = go.AddComponent<RectTransform>();
		rt.anchorMin = new Vector2(0f, 1f);
		rt.anchorMax = new Vector2(1f, 1f);
		rt.pivot = new Vector2(0f, 1f);
		rt.sizeDelta = new Vector2(0, height);
		Button btn = go.AddComponent<Button>();
		T se = go.AddComponent<T>();
		return se;
	}

	public static ScrollElement Create(string _prefab_name){
		ScrollElement se = null;
		// Returns null if the instantiated prefab's root has no ScrollElement.
		GameObject go = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Components/scroll/" + _prefab_name)) as GameObject;
		se = go.GetComponent<ScrollElement>();
		return se;
	}

	public void OnPointerDown(PointerEventData eventData){

		if(onPointerDown != null){
			onPointerDown(this, eventData);
		}

	}

	public void OnContentUpdate(){
		if (onContentUpdate != null) {
			onContentUpdate(this);
		}
	}

	/// <summary>
	/// Keeps current_size equal to the sizeDelta that was last applied.
	/// </summary>
	public void SetSize(Vector2 _size){
		rtransform.sizeDelta = _size;
		current_size = _size;
	}
	public virtual void Resize(){
	}
}
