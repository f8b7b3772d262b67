/*
 * Lays out ScrollElement children inside a ScrollRect, either as a grid of real elements or as a
 * virtual list that recycles a pool of elements over many rows, and can take over scrolling
 * itself. In grid mode AddElement, MoveElement and RemoveElement relayout through
 * UpdatecontentSize. In virtual mode SetVirtualRowsCount computes row offsets, and ScrollChange
 * binds pooled elements to visible rows through get_vdata_action. When auto mode is off, Update
 * drives scroll.normalizedPosition from current_value, combining drag deltas, wheel steps,
 * inertia, edge pull-back, attraction to a target and row snapping. Init must run first, since it
 * sets scrollTransform and the default row height callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ScrollComponent : BaseComponent {
	public ScrollRect scroll;
	[HideInInspector] public RectTransform scrollTransform;
	public RectTransform contentRect;
	public RectTransform down_shadow;
	public RectTransform down2_shadow;
	public ChameleonFader chameleon;
	public float rows_count = 0;
	public float row_height = 300f;
	public float columns_span = 10f;
	public float rows_span = 10f;
	/// <summary>
	/// Left, top, right and bottom insets of the scroll viewport, set by SetIndent; top_indent is
	/// added to the top inset.
	/// </summary>
	private Vector4 base_indent;
	/// <summary>
	/// top_indent moves between 0 and top_max_indent with drag and wheel deltas; a top_max_indent
	/// of 0 turns this off.
	/// </summary>
	public float top_max_indent = 0;
	public float top_indent = 0;
	public float additional_space = 0;
	public bool is_snap_to_rows = false;
	/// <summary>
	/// When set, UpdatecontentSize pads after the last row so it can be scrolled to the viewport
	/// top, and ScrollToRow counts one row as visible.
	/// </summary>
	private bool is_scroll_last_to_top = false;
	public float content_height = 0;
	private float scroll_height = 1f;
	/// <summary>
	/// Scrollable distance in pixels, content height minus viewport height; normalized y 1 is the
	/// top and 0 the bottom, so the distance scrolled from the top is (1 - y) * mov_height.
	/// </summary>
	public float mov_height = 0;
	/// <summary>
	/// Target normalized position that Update eases toward in manual mode; -1 means no target, and
	/// starting a drag clears it.
	/// </summary>
	public float attraction_value = -1;
	public bool is_use_attraction_row_k = false;
	public Action<ScrollElement> get_vdata_action = null;
	public GetVirtualHieghtDelegate get_vhieght_action = null;
	/// <summary>
	/// Top offset of each virtual row from the content top, filled by UpdateVirtualContent.
	/// </summary>
	public float[] virt_heights = null;
	public bool need_update_virtual_content = false;

	/// <summary>
	/// Number of virtual rows; -1 means grid mode, where UpdatecontentSize does the layout and
	/// ScrollChange binds nothing.
	/// </summary>
	public int virtual_count = -1;
	/// <summary>
	/// Range of virtual rows bound by the last ScrollChange; resetting both to -1 makes the next
	/// ScrollChange rebind.
	/// </summary>
	public int actual_first_idx = -1;
	public int actual_last_idx = -1;

	public List<ScrollElement> elements = new List<ScrollElement>();
	public ScrollElement selected = null;

	private int columns_count = 3;
	/// <summary>
	/// Scale from screen pixels to a 1080-pixel-high reference, set in Init and applied to drag
	/// deltas.
	/// </summary>
	private float shk = 1f;

	/// <summary>
	/// Normalized vertical position used in manual mode; it can leave 0..1 during overscroll and
	/// Update pulls it back.
	/// </summary>
	private float current_value = 1f;
	private bool is_dragging = false;
	private bool is_auto_mode = true;

	private Momentum inertia = new Momentum();

	public Action<ScrollElement> select_action;
	public Action<ScrollElement, PointerEventData> point_down_action;


	public Action<float> change_value_action = null;

	public bool allow_indent_update = true;

	public Action async_load_act = null;


	public void Init(int _columns = -1) {
		scrollTransform = scroll.GetComponent<RectTransform>();

		// Default height callback gives every virtual row row_height; the public field can be
		// replaced after Init.
		get_vhieght_action = delegate(int _v_idx) {
			return row_height;
		};

		shk = 1080f / Screen.height;
		SetColumnCount((_columns < 0) ? columns_count : _columns);
		inertia.SetCount(4);

		Clear();
	}

	/// <summary>
	/// Destroys the GameObject of every element and empties the list; with is_reset_position it
	/// also jumps back to the top and drops inertia.
	/// </summary>
	public void Clear(bool is_reset_position = true) {
		selected = null;
		for (int i0 = 0; i0 < elements.Count; i0++) {
			UnityEngine.Object.Destroy(elements[i0].gameObject);
		}

		elements.Clear();
		contentRect.sizeDelta = Vector2.zero;
		content_height = 0;
		if (is_reset_position) {
			scroll.velocity = Vector2.zero;
			scroll.normalizedPosition = new Vector2(0, 1);
			contentRect.anchoredPosition = Vector2.zero;
			inertia.Reset();
			current_value = 1;
		}
	}

	/// <summary>
	/// In auto mode the ScrollRect scrolls itself with elastic edges and its own inertia; otherwise
	/// movement is unrestricted and Update writes the position from current_value.
	/// </summary>
	public void SetModeAuto(bool is_auto) {
		if (is_auto_mode != is_auto) {
			is_auto_mode = is_auto;
			if (is_auto) {
				scroll.movementType = ScrollRect.MovementType.Elastic;
				scroll.inertia = true;
			}
			else {
				scroll.movementType = ScrollRect.MovementType.Unrestricted;
				scroll.inertia = false;
			}
		}
	}

	/// <summary>
	/// Parks elements off-screen at y 55555 and unbinds them: all elements when the list is null,
	/// otherwise only bound elements whose virtual index is not in the list.
	/// </summary>
	public void UpdatePositionsOf(List<int> virt_indexes_list = null) {
		for (int i0 = 0; i0 < elements.Count; i0++) {
			if (virt_indexes_list == null || (elements[i0].virtual_idx > -1 && !virt_indexes_list.Contains(elements[i0].virtual_idx))) {
				elements[i0].rtransform.anchoredPosition = new Vector2(0, 55555f);
				elements[i0].virtual_idx = -1;
			}
		}
	}

	/// <summary>
	/// Builds cumulative row offsets, each row taking its callback height plus rows_span. Example:
	/// three rows of 300 with rows_span 10 give offsets 0, 310 and 620 and a total of 930, which
	/// becomes the content height before visible rows are rebound.
	/// </summary>
	public void UpdateVirtualContent() {
		if (virt_heights == null || virt_heights.Length != virtual_count) {
			virt_heights = new float[virtual_count];
		}

		float prev_h = 0;
		for (int i0 = 0; i0 < virtual_count; i0++) {
			float h = get_vhieght_action(i0) + rows_span;
			virt_heights[i0] = prev_h;
			prev_h += h;
		}

		SetContentHeight(prev_h);
		ScrollChange(scroll.normalizedPosition);
    }

	/// <summary>
	/// A changed count, or force_update, rebuilds offsets and content height; otherwise only the
	/// current position is rebound, which always happens because the bound range was just reset.
	/// </summary>
	public void SetVirtualRowsCount(int vobj_count, bool force_update = false) {
		actual_first_idx = -1;
		actual_last_idx = -1;
		rows_count = vobj_count;
		if (virtual_count != vobj_count || force_update) {
			virtual_count = vobj_count;
			UpdateVirtualContent();
		}
		else {
			ScrollChange(scroll.normalizedPosition);
		}
	}

	public void SetScrollToTop(bool _is_top_enabled) {
		if (is_scroll_last_to_top != _is_top_enabled) {
			is_scroll_last_to_top = _is_top_enabled;
		}
	}


	public void SetColumnCount(int _cnt) {
		columns_count = _cnt;
	}

	public void SetIndent(Vector4 _ltrb) {
		base_indent = _ltrb;
		MakeCombinedIndent();
	}


	/// <summary>
	/// Applies the insets to the viewport RectTransform: width and height shrink by left plus right
	/// and top plus bottom, and the vertical offset is half of bottom minus top.
	/// </summary>
	public void MakeCombinedIndent() {
		Vector4 new_indent = base_indent + new Vector4(0, top_indent, 0, 0);
		Vector2 pos = scrollTransform.anchoredPosition;
		Vector2 size = scrollTransform.sizeDelta;

		scrollTransform.anchoredPosition = new Vector2(new_indent.x, (new_indent.w - new_indent.y) * 0.5f);
		scrollTransform.sizeDelta = new Vector2(-new_indent.x - new_indent.z, -new_indent.y - new_indent.w);
	}


	/// <summary>
	/// Shows the two shadow rectangles at the given heights and hides any whose height is not
	/// positive; nothing happens when down_shadow is unassigned.
	/// </summary>
	public void SetShadow(float _height, float _down = 0) {
		if (down_shadow != null) {
			if (_down > 0) {
				down2_shadow.gameObject.SetActive(true);
				down2_shadow.sizeDelta = new Vector2(0, _down);
			}
			else {
				down2_shadow.gameObject.SetActive(false);
			}

			if (_height > 0) {
				down_shadow.gameObject.SetActive(true);
				down_shadow.sizeDelta = new Vector2(0, _height);
			}
			else {
				down_shadow.gameObject.SetActive(false);
			}

			chameleon.UpdateUV();
		}
	}

	/// <summary>
	/// Pins the second shadow to the viewport top edge and hangs the first below its bottom edge;
	/// unlike SetShadow it never hides a shadow whose height is not positive.
	/// </summary>
	public void SetCeilShadow(float _height, float _down) {
		if (down_shadow != null) {
			if (_down > 0) {
				down2_shadow.gameObject.SetActive(true);
				down2_shadow.anchorMin = new Vector2(0f, 1f);
				down2_shadow.anchorMax = new Vector2(1f, 1f);
				down2_shadow.pivot = new Vector2(0.5f, 1f);
				down2_shadow.sizeDelta = new Vector2(0, _down);
			}

			if (_height > 0) {
				down_shadow.gameObject.SetActive(true);
				down_shadow.anchorMin = new Vector2(0f, 0f);
				down_shadow.anchorMax = new Vector2(1f, 0f);
				down_shadow.pivot = new Vector2(0.5f, 1f);
				down_shadow.anchoredPosition = Vector2.zero;
				down_shadow.sizeDelta = new Vector2(0, _height);
			}

			chameleon.UpdateUV();
		}
	}

	/// <summary>
	/// An element already in the list is ignored. A new one takes row_height when is_unify_size is
	/// set and is pivoted at top centre, so anchoredPosition y measures down from its row top.
	/// Clicks go to SelectElement and pointer-down to PointDownElement, then the grid is laid out
	/// again.
	/// </summary>
	public void AddElement(ScrollElement _element, int _indx = -1) {
		bool is_contain = false;
		for (int i0 = 0; i0 < elements.Count; i0++) {
			if (elements[i0] == _element) {
				is_contain = true;
				break;
			}
		}

		if (!is_contain) {
			float tmp_h = (_element.is_unify_size) ? row_height : _element.rtransform.sizeDelta.y;
			// A width of -columns_span shrinks the element inside the column span its anchors give
			// it, leaving a gap between columns.
			_element.SetSize(new Vector2(-columns_span, tmp_h));
			_element.rtransform.pivot = new Vector2(0.5f, 1f);
			_element.rtransform.SetParent(contentRect, false);
			_element.button.onClick.AddListener(() => {
				SelectElement(_element);
			});

			_element.onPointerDown = PointDownElement;

			if (_indx < 0) {
				elements.Add(_element);
			}
			else {
				elements.Insert(_indx, _element);
			}

			_element.owner = this;

			UpdatecontentSize();
		}
	}

	/// <summary>
	/// Reorders an element already present, otherwise adds it at that index.
	/// </summary>
	public void MoveElement(ScrollElement _element, int _indx) {
		if (elements.Contains(_element)) {
			elements.Remove(_element);
			elements.Insert(_indx, _element);
			UpdatecontentSize();
		}
		else {
			AddElement(_element, _indx);
		}
	}

	public void RemoveElement(ScrollElement _element) {
		if (elements.Contains(_element)) {
			elements.Remove(_element);
			UpdatecontentSize();
		}
	}

	/// <summary>
	/// Grid layout, skipped in virtual mode. Elements flow left to right, each spanning
	/// unify_size_scaler columns through anchor fractions. A row ends when the columns fill, or,
	/// for elements with a row number of 0 or more, when the next element has a higher row number.
	/// Each row is as tall as its tallest element plus rows_span. Example: three columns and five
	/// elements 300 high with rows_span 10 put the first row at -10 and the second at -320, ending
	/// at 10 + 310 + 310 + 10 = 640 with rows_count 2.
	/// </summary>
	public void UpdatecontentSize() {
		if (virtual_count > -1) { return; }

		float row_indx = 0;
		int last_row = 0;

		content_height = rows_span;

		float max_h = 0;

		rows_count = 0;

		for (int i0 = 0; i0 < elements.Count; i0++) {
			elements[i0].rtransform.anchoredPosition = new Vector2(0, -content_height);

			elements[i0].rtransform.anchorMin = new Vector2(row_indx / columns_count, 1f);
			elements[i0].rtransform.anchorMax = new Vector2((row_indx + elements[i0].unify_size_scaler) / columns_count, 1f);

			row_indx += elements[i0].unify_size_scaler;

			if (max_h < elements[i0].current_size.y) max_h = elements[i0].current_size.y;

			// new row check
			bool is_end_row = (i0 == (elements.Count - 1));
			bool is_row_ended = is_end_row;

			if (elements[i0].row < 0) {
				if (row_indx >= columns_count) is_row_ended = true;
			}
			else {
				if (!is_end_row && last_row < elements[i0 + 1].row) {
					is_row_ended = true;
					last_row = elements[i0 + 1].row;
				}
			}

			if (is_row_ended) {
				row_indx = 0;
				content_height += max_h + rows_span;

				// Padding after the last row lets it reach the top, using canvas height plus the
				// viewport sizeDelta, minus one row and two spans.
				if ((is_end_row) && (is_scroll_last_to_top)) {
					float full_h = MetaMenu.canvasRect.sizeDelta.y + scrollTransform.sizeDelta.y;
					content_height += (full_h - (max_h + rows_span * 2));
				}

				max_h = 0f;
				rows_count += 1;
			}
		}

		content_height += rows_span;
		SetContentHeight(content_height);
	}

	/// <summary>
	/// In manual mode content is kept at least one pixel taller than the viewport, so mov_height
	/// stays positive for the drag and inertia conversions that divide by it.
	/// </summary>
	private void SetContentHeight(float _height) {
		content_height = _height + additional_space;
		scroll_height = scrollTransform.rect.height;

		// add height stub
		if (is_auto_mode == false && content_height < scroll_height) content_height = scroll_height + 1f;

		contentRect.sizeDelta = new Vector2(-columns_span, content_height);

		mov_height = content_height - scroll_height;
	}


	/// <summary>
	/// Jumps to the top at once and stops ScrollRect movement; ScrollToCeil instead sets an
	/// attraction target that only manual mode follows.
	/// </summary>
	public void MoveToCeil() {
		current_value = 1f;

		scroll.StopMovement();
		scroll.normalizedPosition = new Vector2(0f, 1f);
	}

	public void ScrollToCeil() {
		attraction_value = 1f;

		if (is_auto_mode == true) {
			Debug.Log("Attraction don't work in scroller auto mode");
		}
	}


	public void MoveToBottom() {
		current_value = 0f;

		scroll.StopMovement();
		scroll.normalizedPosition = new Vector2(0f, 0f);
	}

	public void ScrollToBottom() {
		attraction_value = 0f;

		if (is_auto_mode == true) {
			Debug.Log("Attraction don't work in scroller auto mode");
		}
	}

	/// <summary>
	/// Converts a row index to a target position, using the count of visible rows as row_k.
	/// Example: ten rows, a 930-pixel viewport and rows of 300 plus 10 give row_k 3, so row 3 maps
	/// to 1 - 3/7, about 0.571, and row 7 to 0. Does nothing with one row or fewer.
	/// </summary>
	public void ScrollToRow(int _r_idx) {
		if (rows_count > 1) {
			float row_k = 1f;
			if (is_scroll_last_to_top == false) {
				row_k = scrollTransform.rect.height / (row_height + rows_span);
			}

			attraction_value = Mathf.Clamp01(1f - (float)_r_idx / (rows_count - row_k));

			if (is_auto_mode == true) {
				Debug.Log("Attraction don't work in scroller auto mode");
			}
		}
	}

	/// <summary>
	/// Binds pool elements to visible virtual rows for normalized position _val. The first visible
	/// row is the first whose offset is not less than the scrolled distance, moved back one; the
	/// last is the first whose offset reaches the viewport bottom, moved forward one. Example:
	/// offsets 0, 310, 620, 930, 1240 and 1550, a scrolled distance of 250 and a 930 viewport give
	/// rows 0 to 5.
	/// </summary>
	public void ScrollChange(Vector2 _val) {
		int elcount = elements.Count;
		if ((virtual_count > -1) && (elcount > 0)) {
			float hh = (1f - _val.y) * mov_height;
			int indx_first = -1;
			int indx_last = -1;

			for (int i0 = 0; i0 < virtual_count; i0++) {
				if (indx_first == -1 && hh <= virt_heights[i0]) {
					indx_first = Mathf.Max(i0 - 1, 0);
				}
				else if (indx_last == -1 && (hh + scroll_height) <= virt_heights[i0]) {
					indx_last = Mathf.Min(i0 + 1, virtual_count - 1);
					break;
				}
			}

			// With no match the range falls back to the first or last virtual row.
			if (indx_first == -1) indx_first = 0;
			if (indx_last == -1) indx_last = virtual_count - 1;

			// Rebinding runs only when the range changed or need_update_virtual_content is set.
			if (indx_first != actual_first_idx || indx_last != actual_last_idx || need_update_virtual_content) {
				actual_first_idx = indx_first;
				actual_last_idx = indx_last;

				for (int i0 = indx_first; i0 <= indx_last; i0++) {
					ScrollElement el_item = null;
					for (int i1 = 0; i1 < elcount; i1++) {
						if (elements[i1].virtual_idx == i0) {
							el_item = elements[i1];
							break;
						}
					}

					// An unbound row takes the element at the end of the list; since each bound
					// element is moved to the front, the end holds those touched longest ago.
					if (el_item == null) {
						el_item = elements[elcount - 1];
						el_item.virtual_idx = i0;
					}

					el_item.rtransform.anchoredPosition = new Vector2(0, -virt_heights[i0]);
					// get_vdata_action fills the element for its virtual_idx and is called without
					// a null check, so it must be set in virtual mode.
					get_vdata_action(el_item);
					elements.Remove(el_item);
					elements.Insert(0, el_item);
				}
			}
		}

		// Reports the scrolled distance from the top in pixels, in both modes.
		if (change_value_action != null) change_value_action((1f - _val.y) * mov_height);
	}


	public void SelectElement(ScrollElement _element) {
		selected = _element;

		UpdatecontentSize();

		if (select_action != null) select_action(selected);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		is_dragging = true;
		attraction_value = -1f;
	}

	/// <summary>
	/// The delta is scaled to the reference height and negated, so dragging up lowers current_value
	/// toward the bottom. The step is a fraction of mov_height, or of content height when nothing
	/// can scroll, and inertia receives it as a fraction of the viewport; beyond either end both
	/// shrink to 40% to give resistance.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		if ((is_dragging == true) && (content_height > 0) && (scroll.enabled == true)) {
			float dy = -eventData.delta.y * shk;
			UpdateIndent(dy);

			float d_wave = dy / ((mov_height > 0) ? mov_height : content_height);
			float d_mom = dy / scroll_height;

			if (current_value < 0 || current_value > 1) {
				d_wave *= 0.4f;
				d_mom *= 0.4f;
			}

			current_value += d_wave;
			inertia.Push(d_mom);
		}
	}

	public void OnEndDrag(PointerEventData eventData) {
		is_dragging = false;
	}

	/// <summary>
	/// Moves top_indent by the delta within 0..top_max_indent, positive deltas growing it, then
	/// reapplies the viewport insets.
	/// </summary>
	private void UpdateIndent(float dy) {
		if (allow_indent_update == true) {
			if (top_max_indent > 0) {
				if (dy < 0 && top_indent > 0) {
					top_indent += dy;
					if (top_indent <= 0) {
						top_indent = 0;
					}
				}
				else if (dy > 0 && top_indent < top_max_indent) {
					top_indent += dy;
					if (top_indent >= top_max_indent) {
						top_indent = top_max_indent;
					}
				}

				MakeCombinedIndent();
			}
		}
	}

	/// <summary>
	/// Rebuilds virtual content when flagged. In manual mode and outside a drag it applies wheel,
	/// attraction, edge pull-back, snapping and inertia to current_value, and writes current_value
	/// to the ScrollRect in manual mode even during a drag; async loading runs in both modes.
	/// </summary>
	private void Update() {
		float dt = Time.deltaTime;

		if (need_update_virtual_content) {
			UpdateVirtualContent();
			need_update_virtual_content = false;
		}

		if (is_auto_mode == false) {
			if (!is_dragging) {
				var mouseX = MouseInput.clickInfo[0].curentMousePositionX/Screen.width;
				var mouseY = MouseInput.clickInfo[0].curentMousePositionY/Screen.height;					
				// The wheel only counts with the pointer inside the screen, excluding the left 7%
				// of its width.
				if ((mouseX > 0.07f && mouseX < 1) && (mouseY > 0 && mouseY < 1)) {
					float dw = Input.GetAxis("Mouse ScrollWheel");
					if (dw != 0) {
						float d_wave = CalculateMouseWheelRotation(dw);
						float d_mom = d_wave / scroll_height;
						UpdateIndent(d_wave);
						inertia.Push(d_mom);
					}
				}

				bool is_attracted = false;

				// A gap beyond 0.6 * row_k is scaled by 0.8, and a gap under 0.04 * row_k becomes
				// 0.25 of itself plus 0.03 * row_k so the approach never crawls. The step is then
				// scaled by row_k * 10 * dt and, once it would overshoot, lands exactly and clears
				// the target. Example: row_k 1 and a gap of 0.02 give 0.035, a step of 0.0056 at
				// dt 0.016.
				if (attraction_value > -1) {
					float exedeed_val = attraction_value - current_value;
					float calc_val = exedeed_val;

					float row_k = 1;
					if (is_use_attraction_row_k == true) row_k = 1f / rows_count;


					if (Mathf.Abs(calc_val) > 0.6f * row_k) calc_val *= 0.8f;

					float red_v = 0.04f * row_k - Mathf.Abs(calc_val);
					if (red_v > 0) {
						if (calc_val < 0) red_v = -red_v;

						calc_val += red_v * 0.75f;
					}


					calc_val = calc_val * row_k * 10f * dt;
					if ((exedeed_val < 0 && calc_val < exedeed_val) || (exedeed_val > 0 && calc_val > exedeed_val)) {
						calc_val = exedeed_val;
						attraction_value = -1;
					}

					current_value = current_value + calc_val;

					is_attracted = true;
				}

				// Outside 0..1 the overshoot shrinks by 0.84 and inertia by 0.64 on each frame,
				// pulling back to the edge; the factors are per frame, not per second.
				if (!is_attracted) {
					if (current_value < 0) {
						current_value = current_value * 0.84f;
						if (inertia.is_moved) inertia.iner_val *= 0.64f;
					}

					if (current_value > 1) {
						current_value = (current_value - 1) * 0.84f + 1f;
						if (inertia.is_moved) inertia.iner_val *= 0.64f;
					}
				}

				// rows snap
				if (!is_attracted && is_snap_to_rows && rows_count > 1) {
					float cur_row = current_value * (rows_count - 1f);
					float exedeed_val = Mathf.Round(cur_row) - cur_row;
					float aa = Mathf.Round(cur_row) / (rows_count - 1f);

					if (Mathf.Abs(exedeed_val) < 0.001f) {
						current_value = aa;
					}
					else {
						current_value += exedeed_val / (rows_count - 1f) * 10f * dt;
						if ((exedeed_val > 0 && current_value > aa) || (exedeed_val < 0 && current_value < aa)) current_value = aa;
					}

					if (inertia.is_moved) inertia.iner_val *= 0.7f;
				}

				// Inertia is held in viewport fractions and converted back to normalized units
				// here.
				if (inertia.is_moved) {
					float cur_val = inertia.GetInertiaWithDecay() * scroll_height / ((mov_height > 0) ? mov_height : content_height);
					current_value += cur_val;
				}
			}

			scroll.normalizedPosition = new Vector2(0f, current_value);
		}

		UpdateAsyncBuilding();
	}

	public void UpdateAsyncBuilding() {
		if (async_load_act != null) {
			async_load_act();
		}
	}

	public void PointDownElement(ScrollElement _element, PointerEventData eventData) {
		if (point_down_action != null) point_down_action(_element, eventData);
	}

	/// <summary>
	/// Any wheel value becomes a fixed 20-pixel step in its direction; zero would count as
	/// negative, but Update only calls this for nonzero values.
	/// </summary>
	public static float CalculateMouseWheelRotation(float wheel_val) {
		return 20f * ((wheel_val > 0) ? 1f : -1f);
	}

	/// <summary>
	/// Returns the height of virtual row _v_idx, without rows_span.
	/// </summary>
	public delegate float GetVirtualHieghtDelegate(int _v_idx);
}
