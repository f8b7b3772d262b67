/*
 * Lets the player drag skills into, out of and between skill slots. A touch starts from outside
 * through MakeTouched or on a filled slot through MakeSlotTouched. Update turns it into a drag
 * after movement or a held press and moves a floating icon with the pointer. On release it stores
 * the skill in the slot under the pointer through PlayerData. Pointer positions are scaled by shk
 * to be comparable with slot local positions.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillsSlotsLayer:BaseLayer
{
	public static SkillsSlotsLayer instance;
		
	public Button[] buttonSlots;
	public RectTransform[] skill_rtransforms;
	public ImageLoader[] skill_main_imageLoaders;
	public ImageLoader[] skill_bottom_imageLoaders;
	public Text[] skill_level;
	public Text[] skill_description;
	
	/// <summary>
	/// Skill id held by each slot, or -1 when the slot is empty. Used for hit tests and selection.
	/// </summary>
	public int[] scroll_index;
	
	public RectTransform flowSkill_rtransform;
	public ImageLoader flowSkill_main_imageLoader;
	public ImageLoader flowSkill_bottom_imageLoader;

	static Vector3 slot_size = new Vector3(468f, 520f, 0f);
	static Vector3 slot_scale = new Vector3(0.3f, 0.3f, 0.3f);
	
	/// <summary>
	/// Set in Clear to 1080 / Screen.height. On a 720-pixel-high screen this is 1.5, so a pointer y
	/// of 400 becomes 600.
	/// </summary>
	public static float shk;
	
	private int tch_index = -1;

	public bool is_touch_started = false;
	Vector3 touch_start;
	float tm_touch_accumulate;
	/// <summary>
	/// A touch held this many seconds without passing the movement threshold becomes a drag.
	/// </summary>
	float tm0_touch_accumulate = 0.5f;

	float tm_animate_drag_start;
	float tm0_animate_drag_start = 0.1f;

	Vector3 animate_drag_start_slot_size = Vector3.zero;
	Vector2 animate_drag_start_flow_pos = Vector3.zero;

	bool can_drag_down = false;
	bool is_moving = false;
	
	int aimed_slot = -1;
	int drag_slot = -1;

	public static Action<int> onElementSelected = null;
	public static Action<bool, bool> onElementControl = null;
	public static Action<int> onElementSettled = null;
	
	PointerEventData active_pointer;

	protected override void Init()
	{
		instance = this;
	}
	
	protected override void OnShow()
	{
		// Handlers registered before the layer is shown are dropped here, so listeners must
		// subscribe after OnShow.
		onElementSelected = null;
		onElementControl = null;
		onElementSettled = null;
		Clear();
		UpdateStates();
	}
	
	public void Clear()
	{
		shk = 1080f / Screen.height;
		is_touch_started = false;
		is_moving = false;
		flowSkill_rtransform.gameObject.SetActive(false);
		// Every entry starts at -1 (empty) until UpdateStates fills the slots.
		scroll_index = new int[3];
		for(int i=0;i<skill_rtransforms.Length;i++)
		{
			if(skill_rtransforms[i] != null)
			{
				skill_rtransforms[i].gameObject.SetActive(false);
				if(buttonSlots.Length > i && buttonSlots[i] != null)
				{
					skill_rtransforms[i].position = buttonSlots[i].transform.position;
				}
			}
			scroll_index[i] = -1;
		}
	}
	
	public static void UpdateStates()
	{
		if(IsDisplayed(instance))
		{
			for(int i=0;i<PlayerData.preferences.activeSkills.Length;i++)
			{
				instance.ShowSlotSkill(i, PlayerData.preferences.activeSkills[i]);
			}
		}
	}
	
	public static void MakeTouched(int _skill_id, Vector3 _start_slot_size, Vector2 _start_flow_pos, PointerEventData eventData, bool drag_down = false)
	{
		if(instance.is_moving) return;

		instance.drag_slot = -1;
		
		instance.is_touch_started = true;
		// Zeroed timers make this touch wait for the hold delay and play the grow animation.
		instance.tm_touch_accumulate = 0f;
		instance.tm_animate_drag_start = 0f;
		instance.touch_start = (Input.mousePosition) * shk;
		instance.tch_index = _skill_id;
		
		instance.active_pointer = eventData;

		instance.animate_drag_start_slot_size = _start_slot_size;
		instance.animate_drag_start_flow_pos = _start_flow_pos;

		instance.can_drag_down = drag_down;
	}
	
	public void MakeSlotTouched(BaseEventData event_data)
	{
		if(is_moving) return;
		
		Debug.Log("event_data: "+event_data + ";  id: "+ event_data.GetType());
		if(event_data is PointerEventData)
		{
			active_pointer = event_data as PointerEventData;
			Debug.Log("pointer id: "+ active_pointer.pointerId+" mpos: "+ Input.mousePosition+", "+Input.mousePosition*shk);
		}

		drag_slot = -1;
		can_drag_down = true;

		// For a non-pointer event, the pointer kept from an earlier touch is used.
		Vector2 pos = active_pointer.position * shk;

		for(int i=0;i<skill_rtransforms.Length;i++)
		{
			Vector2 offset = skill_rtransforms[i].localPosition;
			// The hit box spans 70 units either side horizontally and 80 vertically around the
			// slot; only filled slots can be picked up.
			if(scroll_index[i] > -1 && Mathf.Abs(offset.x - pos.x)<70 && Mathf.Abs(offset.y - pos.y)<80)
			{
				drag_slot = i;
				break;
			}
		}
		
		if(drag_slot > -1)
		{
			is_touch_started = true;
			// 999 is past both limits, so a slot touch skips the hold timer and the grow
			// animation; only pointer movement starts its drag.
			instance.tm_touch_accumulate = 999f;
			instance.tm_animate_drag_start = 999f;
			touch_start = (active_pointer.position * shk);
			tch_index = scroll_index[drag_slot];
		}
	}
	
	public void SelectBySlot(int _idx)
	{
		if(scroll_index[_idx] > -1 && onElementSelected != null)
		{
			onElementSelected(scroll_index[_idx]);
		}
	}
	
	void Update()
	{
		Vector2 mouse_position = (Input.mousePosition) * shk;
		bool mouse_up = Input.GetMouseButtonUp(0);

		if(active_pointer != null)
		{
			mouse_position = active_pointer.position * shk;
		}

		if(is_touch_started)
		{
			Vector2 offset = mouse_position - (Vector2)touch_start;
			float shift = 7f;
			
			// Vertical movement over 7 units starts a drag only when can_drag_down is set, and
			// otherwise cancels the touch. Horizontal movement always starts one.
			if(Mathf.Abs(offset.y)>shift)
			{
				is_touch_started = false;
				is_moving = can_drag_down;
			}
			else if(Mathf.Abs(offset.x)>shift)
			{
				is_touch_started = false;
				is_moving = true;
			}
			else if(tm_touch_accumulate<tm0_touch_accumulate)
			{
				tm_touch_accumulate = tm_touch_accumulate + Time.deltaTime;
				if(tm_touch_accumulate>=tm0_touch_accumulate)
				{
					is_touch_started = false;
					is_moving = true;
				}
			}
			
			// Runs only on the frame the drag begins, since both touch entry points refuse to
			// start while is_moving is set. A skill lifted from a slot is cleared there by storing
			// id 0.
			if(is_moving) /* Begin Dragging */
			{
				flowSkill_rtransform.gameObject.SetActive(true);
				SetImages(flowSkill_main_imageLoader, flowSkill_bottom_imageLoader, tch_index);
				if(drag_slot > -1)
				{
					SetSlotSkill(drag_slot, 0);
				}
				if(onElementControl != null) { onElementControl(true, drag_slot > -1); }
			}
			
			if(mouse_up)
			{
				is_touch_started = false;
			}
		}
		
		if(is_moving)
		{
			Vector2 pos = mouse_position;

			Vector3 aim = new Vector3(pos.x, pos.y, 0f);
			
			aimed_slot = -1;
			for(int i=0;i<skill_rtransforms.Length;i++)
			{
			    Vector2 offset = skill_rtransforms[i].localPosition;
			    if(Mathf.Abs(offset.x - pos.x)<70 && Mathf.Abs(offset.y - pos.y)<80)
                {
					aimed_slot = i;
			    	break;
			    }
			}
			
			// A start width of 70.2 gives 70.2 / (468 × 0.3) = 0.5. The icon's x scale then grows
			// from 0.15 to 0.3 over 0.1 seconds while it slides from the start position to the
			// pointer.
			if(tm_animate_drag_start<tm0_animate_drag_start)
			{
				tm_animate_drag_start = tm_animate_drag_start + Time.deltaTime;

				float animation_progress = tm_animate_drag_start/tm0_animate_drag_start;
				if(tm_animate_drag_start>=tm0_animate_drag_start)
				{
					animation_progress = 1f;
				}

				float sc_x = Mathf.Lerp(animate_drag_start_slot_size.x / (slot_size.x * slot_scale.x), 1f, animation_progress);
				float sc_y = Mathf.Lerp(animate_drag_start_slot_size.y / (slot_size.y * slot_scale.y), 1f, animation_progress);
				flowSkill_rtransform.localScale = new Vector3(slot_scale.x * sc_x, slot_scale.y * sc_y, slot_scale.z);
				
				aim = Vector3.Lerp(animate_drag_start_flow_pos, aim, animation_progress);
			}
			
			if(mouse_up)
			{
				is_moving = false;
				flowSkill_rtransform.gameObject.SetActive(false);
				if(onElementControl != null) { onElementControl(false, drag_slot > -1); }
				// With no aimed slot, nothing is stored, so a skill dragged out of a slot and
				// dropped elsewhere stays removed.
				SetSlotSkill(aimed_slot, tch_index);
			}
			
			
			flowSkill_rtransform.localPosition = aim;
		}
	}
	
	public void SetSlotSkill(int slot_idx, int skill_id)
	{
		if(slot_idx > -1)
		{
			PlayerData.SetSkillInSlot(slot_idx, skill_id);
		}
	}
	
	public void ShowSlotSkill(int slot_idx, int skill_id)
	{
		if(slot_idx>-1 && skill_rtransforms.Length>slot_idx && skill_rtransforms[slot_idx]!=null)
		{
			// Skill id 0 or below hides the slot and marks it empty in scroll_index.
			if(skill_id > 0)
			{
				skill_rtransforms[slot_idx].gameObject.SetActive(true);
				SetImages(skill_main_imageLoaders[slot_idx], skill_bottom_imageLoaders[slot_idx], skill_id);
				
				EquipmentData edata = EquipmentData.DataForSkill(skill_id);
				skill_level[slot_idx].text = (string)("" + edata.itemLevel);
				skill_description[slot_idx].text = edata.GetLocalizedName();
				scroll_index[slot_idx] = skill_id;
			}
			else
			{
				skill_rtransforms[slot_idx].gameObject.SetActive(false);
				scroll_index[slot_idx] = -1;
			}
		}
	}
	
	public static void SetImages(ImageLoader _img_main, ImageLoader _img_bottom, int _skill_id)
	{
		// The two images are named after the skill with suffixes _1 and _2 and are shown
		// immediately.
		string skill_name = CardsCatalog.SkillNameById(_skill_id);
		_img_main.imageName = skill_name+"_1";
		_img_main.isShowImmediate = true;
		_img_main.ShowImage();

		_img_bottom.imageName = skill_name+"_2";
		_img_bottom.isShowImmediate = true;
		_img_bottom.ShowImage();
	}
}
