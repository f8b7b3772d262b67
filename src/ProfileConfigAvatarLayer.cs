/*
 * Avatar picker that builds rows, two per line, for a default avatar, 20 gender avatars and one
 * monster avatar per skinsInfo entry. Applying a row saves the avatar, refreshes every row's equip
 * state and sends the change out. While the layer is shown, gender changes flip every Male or
 * Female row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ProfileConfigAvatarLayer : BaseLayer
{
    public RectTransform scrolledContentTransform;
    public List<AvatarRowComponent> avatarRows = new List<AvatarRowComponent>();

    protected override void OnShow()
    {
        int index = 0;

        // Row 0 is the default avatar, rows 1 to 20 are gender avatars, and monster rows follow.
        CreateRow(0, PlayerData.preferences.level, new AvatarData());
        index++;

        for (int i = 0; i < 20; i++)
        {
            CreateRow(index, PlayerData.preferences.level, new AvatarData(PlayerData.preferences.isMale == 1 ? AvatarData.Type.Male : AvatarData.Type.Female, i, 0));
            index++;
        }

        foreach (var item in PlayerData.preferences.skinsInfo)
        {
            CreateRow(index, PlayerData.preferences.level, new AvatarData(AvatarData.Type.Monster, item.Key, 0));
            index++;
        }

        // Height is 175 per line of two rows; for example, 25 rows give ceil(12.5) = 13 lines, or
        // 2275 units.
        scrolledContentTransform.sizeDelta = new Vector2(0, 175f * Mathf.Ceil(index / 2f));
        PlayerData.preferences.onChangeGenderAction += OnChangeGender;

        //checking current player gender and avatar type and proper changing it if not match
        if ((avatarRows[1].avatarComponent.avatarData.type == AvatarData.Type.Male && PlayerData.preferences.isMale == 0) || (avatarRows[1].avatarComponent.avatarData.type == AvatarData.Type.Female && PlayerData.preferences.isMale == 1))
        {
            OnChangeGender();
        }
    }

    protected override void OnFinishHiding()
    {
        PlayerData.preferences.onChangeGenderAction -= OnChangeGender;
    }

    public void CreateRow(int index, int titleId, AvatarData avatarData)
    {
        // Creates a row only for a new index; an existing row keeps its data, so later shows add
        // nothing.
        if (avatarRows.Count <= index)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Components/AvatarRowComponent"));
            RectTransform aTransform = obj.GetComponent<RectTransform>();
            aTransform.SetParent(scrolledContentTransform, false);
            aTransform.anchoredPosition = new Vector2(0, -Mathf.Floor(index * 0.5f) * 175f);
            aTransform.anchorMin = new Vector2(0 + (index % 2f) * 0.5f, 1f);
            aTransform.anchorMax = new Vector2(0.5f + (index % 2f) * 0.5f, 1f);

            AvatarRowComponent component = obj.GetComponent<AvatarRowComponent>();
            component.avatarComponent.titleId = titleId;
            component.avatarComponent.avatarData = avatarData;
            component.avatarComponent.UpdateImages();
            component.onApplyButtonAction = ChangeAvatar;
            component.SetEquipMode(PlayerData.preferences.avatarData);
            avatarRows.Add(component);
        }
    }

    public void ChangeAvatar(AvatarData avatarData)
    {
        // Selecting the avatar that is already equipped does nothing.
        if (avatarData.IsEqual(PlayerData.preferences.avatarData))
        {
            return;
        }

        PlayerData.preferences.avatarData = avatarData;
        PlayerModelLayer.OnChangeAvatar();

        for (int i = 0; i < avatarRows.Count; i++)
        {
            avatarRows[i].SetEquipMode(PlayerData.preferences.avatarData);
        }

        // The server reply is ignored.
        PlayerData.preferences.SendCharacterInfo((string jsonString) =>
        {
            // do nothing. it just save avatar
        });
        ChatManager.SendUserData(null);
    }

    public void OnChangeGender()
    {
        for (int i = 0; i < avatarRows.Count; i++)
        {
            // Monster and default rows keep their type, but every row is redrawn.
            if (avatarRows[i].avatarComponent.avatarData.type == AvatarData.Type.Male)
            {
                avatarRows[i].avatarComponent.avatarData.type = AvatarData.Type.Female;
            }
            else if (avatarRows[i].avatarComponent.avatarData.type == AvatarData.Type.Female)
            {
                avatarRows[i].avatarComponent.avatarData.type = AvatarData.Type.Male;
            }

            avatarRows[i].avatarComponent.UpdateImages();
        }
    }
}
