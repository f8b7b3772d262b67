/*
 * Gives a UI element a 2D box collider and forwards EventSystem pointer clicks to onPointerClick,
 * logging each click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PhysicalButton : MonoBehaviour, IPointerClickHandler
{
		public UnityEvent onPointerClick;
		private BoxCollider2D b_cl;
		private RectTransform rt;
		public bool isSizeSet = false;

		void Start()
		{
				// The collider is added at runtime; while isSizeSet is true, Update resizes it
				// every frame to the RectTransform's rect.
				b_cl = gameObject.AddComponent<BoxCollider2D>();
				rt = GetComponent<RectTransform>();
		}

		void Update()
		{
				if (isSizeSet)
						b_cl.size = rt.rect.size;
		}

 
		public void OnButtonClick()
		{
				Debug.Log("Clicked Button");
		} 

		public void OnPointerClick(PointerEventData eventData)
		{
				Debug.Log("pointer click");
				if (onPointerClick != null)
						onPointerClick.Invoke();
		}

		public void Event()
		{
				Debug.Log("event called");
		}
}
