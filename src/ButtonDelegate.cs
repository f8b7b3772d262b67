/*
 * Event handlers for UI hooks: the drag callbacks log start and end and move control_a to the
 * cursor, and the two listeners log the value they receive.
 */
using UnityEngine;

public class ButtonDelegate : MonoBehaviour {

  public RectTransform control_a;
  public RectTransform control_b;
  public RectTransform control_c;

  public void DragStart() {
    Debug.Log("Drag Start");
  }

  public void DragContinue() {
    if(control_a != null) {
      Vector2 mouse_position = Input.mousePosition;
      // Raw screen pixels become the anchored position, with no canvas conversion.
      control_a.anchoredPosition = new Vector2(mouse_position.x, mouse_position.y);
    }
  }

  public void DragEnd() {
    Debug.Log("Drag End");
  }

  public void ButtonListener(int _param) {
    Debug.Log("ButtonListener: " + _param);
  }

  public void ButtonListenerString(string _param) {
    Debug.Log("Listen: " + _param);
  }

}
