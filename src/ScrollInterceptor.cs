/*
 * Takes the begin-drag, drag and end-drag events that reach its own object and hands each one
 * straight to the handler ScrollComponent. Rebuild does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollInterceptor: UIBehaviour,  IBeginDragHandler, IEndDragHandler, IDragHandler{

	public ScrollComponent handler;

	public virtual void Rebuild(CanvasUpdate executing){
		
	}
	public virtual void OnBeginDrag (PointerEventData eventData){
		handler.OnBeginDrag(eventData);
	}
	
	public virtual void OnDrag (PointerEventData eventData){
		handler.OnDrag(eventData);
	}
	
	public virtual void OnEndDrag (PointerEventData eventData){
		handler.OnEndDrag(eventData);
	}
}
