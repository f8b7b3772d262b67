/*
 * A badge showing a count of new items on a background sprite. CreateComponent builds the object
 * and its children. The NewItemCount setter updates the text and shows the badge only when the
 * count is above zero, and OnEnable applies the same rule when the object is switched on.
 */
using UnityEngine;

public class NewItemNotification : MonoBehaviour {
	
	private TextMesh labelMesh;

	private int newItemCount;

	public static NewItemNotification CreateComponent() {
		GameObject notificationContainer = new GameObject("NewItemNotificationObject");
		NewItemNotification notificationComponent = notificationContainer.AddComponent<NewItemNotification>();
		notificationComponent.CreateElements();
		return notificationComponent;
	}

	public void CreateElements() {
		GameObject background = SpriteCreator.CreateSpriteFromAtlas("Background", "Atlases/Interface3", "notification_2.png", 2.25f);
		ZeroLevelMenu.SetParentAndPosition(gameObject, background, Vector3.zero, false);
		// labelMesh is assigned here, so CreateElements must run before NewItemCount is set.
		labelMesh = SpriteCreator.createTextLabel("CountLabel", string.Empty, 0.0975f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white, SpriteCreator.ArialFont).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(background, labelMesh.gameObject, new Vector3(0.028f, 0.041f, -0.1f), false);
	}

	public int NewItemCount {
		get {
			return newItemCount;
		}
		set {
			// The text is updated even while the badge is hidden, so it is already correct when
			// the badge reappears.
			newItemCount = value;
			labelMesh.text = newItemCount.ToString();
			if (newItemCount > 0) {
				if (!gameObject.activeSelf) {
					gameObject.SetActive(true);
				}
			} else {
				if (gameObject.activeSelf) {
					gameObject.SetActive(false);
				}
			}
		}
	}

	void OnEnable() {
		// If something activates the badge while the count is zero or below, it turns itself off
		// again.
		if (gameObject.activeSelf) {
			if (!(newItemCount > 0)) {
				gameObject.SetActive(false);
			}
		} else {
			if (newItemCount > 0) {
				gameObject.SetActive(true);
			}
		}
	}
}
