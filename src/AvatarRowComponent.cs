using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One avatar to choose in the profile: the apply button hands the row's avatar to
/// onApplyButtonAction; the row shows the equipped mark instead while its avatar is the player's.
/// </summary>
public class AvatarRowComponent : MonoBehaviour
{
	public AvatarComponent avatarComponent;
	public GameObject applyButtonObject;
	public GameObject equippedObject;

	public Action<AvatarData> onApplyButtonAction;

	public void SetEquipMode(AvatarData equippedAvatar)
	{
		bool is_equipped = avatarComponent.avatarData.IsEqual(equippedAvatar);
		applyButtonObject.SetActive(!is_equipped);
		equippedObject.SetActive(is_equipped);
	}

	public void OnApplyButtonClick()
	{
		if (onApplyButtonAction != null)
		{
			onApplyButtonAction(avatarComponent.avatarData);
		}
	}
}
