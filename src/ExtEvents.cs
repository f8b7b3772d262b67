/*
 * Forwards pointer down and up events on this UI object to optional delegates that other code
 * assigns; unassigned ones are skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class ExtEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler 
{	
	public Action<PointerEventData> onPointerDown;
	public Action<PointerEventData> onPointerUp;




	public void OnPointerDown(PointerEventData eventData)
	{
		if(onPointerDown != null)
		{
			onPointerDown(eventData);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(onPointerUp != null)
		{
			onPointerUp(eventData);
		}
	}
}
