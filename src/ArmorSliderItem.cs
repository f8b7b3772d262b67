/*
 * Builds and runs one card in an equipment shop slider. CreateItemObject makes a root GameObject
 * with an inner objectForScale child and fills it with the card background, caption, cost, item
 * icon, status label and upgrade timer, then UpdateLabels picks which bottom element shows from
 * the purchase and upgrade state. The info button turns the card over by squashing
 * objectForScale's x scale to zero, swapping which children are active, then widening it again.
 * isInfoAnimateInProgress blocks a second flip while one is running. Clicks on the card are passed
 * to the parent slider, and a release without dragging either selects this item or returns the
 * card to normal mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One card in an EquipmentSlider. The root transform carries the selected or unselected size, and
/// objectForScale carries the flip, so the two scale animations never write the same transform.
/// </summary>
public class ArmorSliderItem : MonoBehaviour
{


    /// <summary>
    /// Shared by all cards and never reset here. It gives each new root object and info button a
    /// numbered name.
    /// </summary>
    public static int globalItemSequence = 0;


    /// <summary>
    /// Set by CreateItemObject to the same object this component is attached to.
    /// </summary>
    public 		GameObject mainObject;        
	/// <summary>
	/// Parent of every visual part. Its local x scale is animated between 1 and 0 by the info-mode
	/// flip.
	/// </summary>
	public 		GameObject objectForScale;
    public      bool isItemSelected;
    public      int itemIndex;
    public      string caption;
    /// <summary>
    /// Most Create* methods and UpdateLabels read this without a null check, so it must be set
    /// before they run.
    /// </summary>
    public      EquipmentData modelSkin;
    public      bool isNormalItemSize;
    public      EquipmentSlider parentSlider;
    public      bool isMouseMoved;
    public      HammerAndAnvil anvil;
    /// <summary>
    /// Points at one of the player's preference dictionaries, chosen by TargetToPlayerItemInfo.
    /// UpdateLabels does nothing while it is null, and OnItemClick skips other cards whose value is
    /// null.
    /// </summary>
    public      Dictionary<int, InventoryHelper.ItemInfo> itemInfo;

    /// <summary>
    /// Glow behind the card, shown while the item is selected. The info flip hides it.
    /// </summary>
    GameObject backLight;
    GameObject costObject;
    /// <summary>
    /// Both icons sit at the same spot in costObject, and callers keep exactly one of them active
    /// depending on modelSkin.costType.
    /// </summary>
    GameObject goldIcon, crystalIcon;
    GameObject statusObject;
    TextMesh statusText;
    GameObject timeObject;
    TextMesh timeMesh;
    GameObject informationButton;
    GameObject mainmodelObject;
    public	 GameObject	modelObject;
	GameObject infoObject;
    public      float      tempScale;
    /// <summary>
    /// isInfoMode turns true when a flip to info starts and false only halfway through the flip
    /// back. isInfoAnimateInProgress spans both 0.15 s halves of either flip.
    /// </summary>
    public		bool       isInfoMode, isInfoAnimateInProgress;
    /// <summary>
    /// Starting scale for the size lerps, captured when IncreaseItemSize or DecreaseItemSize is
    /// called.
    /// </summary>
    public      Vector3    lastScale = Vector3.one;

    /// <summary>
    /// Left and right halves of the card shadow, kept so SetShadowVisibility can resize them.
    /// </summary>
    GameObject[] shadowParts = new GameObject[2];


    /// <summary>
    /// Factory for a complete card. The order matters: objectForScale must exist before the Create*
    /// methods attach children to it. modelSkin and caption must be set before they are read.
    /// UpdateLabels runs last because it toggles objects the earlier calls created.
    /// </summary>
    public static ArmorSliderItem CreateItemObject(int index, EquipmentSlider parent, EquipmentData newModelSkin)
    {
        // The name uses the counter before it is incremented, so the first card is named
        // ArmorSliderItem0.
        GameObject newObject = new GameObject("ArmorSliderItem" + globalItemSequence);
        globalItemSequence += 1;
        ArmorSliderItem newItemObject = newObject.AddComponent<ArmorSliderItem>();
		newItemObject.mainObject = newObject;
        newItemObject.objectForScale = new GameObject("ObjectForScale");
		ZeroLevelMenu.SetParentAndPosition(newItemObject.mainObject, newItemObject.objectForScale, Vector3.zero);
        newItemObject.parentSlider = parent;
        newItemObject.itemIndex = index;
        newItemObject.modelSkin = newModelSkin;
        // Chosen before UpdateLabels, which is a no-op while itemInfo is null.
        newItemObject.TargetToPlayerItemInfo();
        newItemObject.isNormalItemSize = true;
        newItemObject.isItemSelected = false;
        newItemObject.caption = newItemObject.modelSkin.GetLocalizedName();

        newItemObject.CreateBackground();
        newItemObject.CreateCaption();
        newItemObject.CreateCostObject();
        newItemObject.CreateModelObject();
        newItemObject.CreateColllider();
        newItemObject.CreateStatusLabel();
        newItemObject.CreateTimeObject();

        // Starts a 0.2 s lerp from the new object's scale toward 0.8, so a new card settles at the
        // unselected size.
        newItemObject.DecreaseItemSize(false);

        newItemObject.SetShadowVisibility(false);
        newItemObject.SetLightVisibility(false);
        newItemObject.UpdateLabels();

        return newItemObject;
    }

    /// <summary>
    /// Picks the player dictionary that matches this item. For Man or Woman models, Weapon maps to
    /// weaponsInfo, Shield to shieldsInfo and any other part to armorsInfo. Every other model type
    /// maps to skinsInfo. A null modelSkin leaves itemInfo as it was.
    /// </summary>
    public void TargetToPlayerItemInfo()
    {
        if (modelSkin == null)
            return;

        if (modelSkin.modelType == ModelType.Man || modelSkin.modelType == ModelType.Woman)
        {
            if (modelSkin.modelPart == ModelPart.Weapon)
                itemInfo = PlayerData.preferences.weaponsInfo;
            else if (modelSkin.modelPart == ModelPart.Shield)
                itemInfo = PlayerData.preferences.shieldsInfo;
            else
                itemInfo = PlayerData.preferences.armorsInfo;
        }
        else
        {
            itemInfo = PlayerData.preferences.skinsInfo;
        }
	}

    /// <summary>
    /// Builds the card face under a Background container: four quarters cut from one sprite, two
    /// shadow halves, the glow, the info button and the hidden info panel. Each quarter is placed
    /// with its own anchor vector and boolean arguments.
    /// </summary>
    public void CreateBackground()
    {
        GameObject backParts = new GameObject("Background");
		ZeroLevelMenu.SetParentAndPosition(objectForScale, backParts, Vector3.zero);
		GameObject partSprite = SpriteCreator.CreateSpriteFromAtlas("LeftTopPart", "Atlases/Interface3", "card_back_3.png", new Vector2(1,0), 1.0f, true);
        ZeroLevelMenu.SetParentAndPosition(backParts, partSprite, Vector3.zero);

		partSprite = SpriteCreator.CreateSpriteFromAtlas("RightTopPart", "Atlases/Interface3", "card_back_3.png", 
                                                         new Vector2(0, 0), 1.0f, true, true);
        ZeroLevelMenu.SetParentAndPosition(backParts, partSprite, Vector3.zero);

        partSprite = SpriteCreator.CreateSpriteFromAtlas("RightBotPart", "Atlases/Interface3", "card_back_3.png", 
                                                         new Vector2(0, 1), 1.0f, false, true);
        ZeroLevelMenu.SetParentAndPosition(backParts, partSprite, Vector3.zero);

		partSprite = SpriteCreator.CreateSpriteFromAtlas("LeftBotPart", "Atlases/Interface3", "card_back_3.png", 
                                                         new Vector2(1, 1), 1.0f);
        ZeroLevelMenu.SetParentAndPosition(backParts, partSprite, Vector3.zero);

        // Shadows are placed at z + 0.1, behind the card quarters, and are stored so their size
        // can be changed later.
        shadowParts[0] = SpriteCreator.CreateSpriteFromAtlas("ShadowLeftPart", "Atlases/Interface3", "card_back_3_shadow.png", 
                                                             new Vector2(1, 0.5f), 2.0f);
        ZeroLevelMenu.SetParentAndPosition(backParts, shadowParts[0], new Vector3(0, 0.1f, 0.1f));
        shadowParts[1] = SpriteCreator.CreateSpriteFromAtlas("ShadowLeftPart", "Atlases/Interface3", "card_back_3_shadow.png",
                                                             new Vector2(0, 0.5f), 2.0f, false, true);
        ZeroLevelMenu.SetParentAndPosition(backParts, shadowParts[1], new Vector3(0, 0.1f, 0.1f));

        // Glow at z - 0.1, in front of the background quarters.
        backLight = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 1.3f);
        ZeroLevelMenu.SetParentAndPosition(backParts, backLight, new Vector3(0,0,-0.1f));

        // The factory has already incremented globalItemSequence, so this button name carries the
        // next card's number.
        informationButton = SpriteCreator.CreateSpriteFromAtlas("ItemInfoButton" + globalItemSequence, "Atlases/Interface2", "info2.png");
        ZeroLevelMenu.SetParentAndPosition(backParts, informationButton, new Vector3(-0.88f, 1.0f, -0.2f));
        // MakeButton adds a BoxCollider. It is then doubled in x and y so the touch area is larger
        // than the icon, and its z size is set to 1.
        MouseInput.MakeButton(informationButton, 1, 1, OnInfoButtonClick);
        BoxCollider sizeHelper = informationButton.GetComponent<BoxCollider>();
        sizeHelper.size = new Vector3(sizeHelper.size.x * 2, sizeHelper.size.y * 2, 1);

        // Container for the back-of-card content. It is filled by the branch below and stays
        // hidden until info mode.
        infoObject = new GameObject("MainInfoObject");
        string paramName = string.Empty;
        string paramValue1 = string.Empty;
        string paramValue2 = string.Empty;
        string[] strings = new string[0];
        // Weapons show the first damage entry and the weapon properties. Shields show the first
        // defence entry. A non-skin Helmet also uses the shield icon and label, with the scalar
        // defence value from ArmorCatalog.
        if (modelSkin.modelPart == ModelPart.Weapon)
        {
            paramName = "shop_icon_swords.png";
            paramValue1 = Localizations.GetString(LocalizationEnum.Weapon, 0).ToLower();
            paramValue2 = WeaponCatalog.catalog[modelSkin.catalogIndex].damage[0].ToString();
            strings = WeaponCatalog.catalog[modelSkin.catalogIndex].GetPropertiesDescription();
        }
        else if (modelSkin.modelPart == ModelPart.Shield)
        {
            paramName = "shop_icon_shields.png";
            paramValue1 = Localizations.GetString(LocalizationEnum.Shield, 0).ToLower();
            paramValue2 = ShieldCatalog.catalog[modelSkin.catalogIndex].defence[0].ToString();
            strings = ShieldCatalog.catalog[modelSkin.catalogIndex].GetPropertiesDescription();
        }
        else if (modelSkin.modelPart == ModelPart.Helmet && modelSkin.isSkin == false)
        {
            paramName = "shop_icon_shields.png";
            paramValue1 = Localizations.GetString(LocalizationEnum.Shield, 0).ToLower();
            paramValue2 = ArmorCatalog.catalog[modelSkin.catalogIndex].defence.ToString();
            strings = ArmorCatalog.catalog[modelSkin.catalogIndex].GetPropertiesDescription();
        }
        // Repeats the three conditions above, so CreateInfoElements runs only when one of them
        // filled the parameters. Skins get one wrapped notice instead. Any other non-skin part
        // leaves infoObject empty.
        if (modelSkin.modelPart == ModelPart.Weapon || modelSkin.modelPart == ModelPart.Shield || (modelSkin.modelPart == ModelPart.Helmet && modelSkin.isSkin == false))
        {
            CreateInfoElements(paramName, paramValue1, paramValue2, strings);
        }
        else if (modelSkin.isSkin == true)
        {
            GameObject label = SpriteCreator.createTextLabel("SkinInfo", SpriteCreator.WrapWord(Localizations.GetString("LocalizationEnum.SkinEquipAttention", 0, true), 1.65f, 0.095f, false, true),
                                                             0.095f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
            ZeroLevelMenu.SetParentAndPosition(infoObject, label, new Vector3(0f, 0f, 0f));
        }

        ZeroLevelMenu.SetParentAndPosition(backParts, infoObject, new Vector3(0, 0, -0.2f));
        infoObject.SetActive(false);
        
        // partSprite at this point is the last quarter created (LeftBotPart), so the corner
        // offsets are relative to that quarter.
        GameObject controllPoint = SpriteCreator.CreateSpriteFromAtlas("LeftCorner", "Atlases/Interface2", "card_angle.png", 
                                                                       new Vector2(0, 0.5f), 0.6f);
        ZeroLevelMenu.SetParentAndPosition(partSprite, controllPoint, new Vector3(-1.26f, -1.21f, -0.4f));
        controllPoint = SpriteCreator.CreateSpriteFromAtlas("RightCorner", "Atlases/Interface2", "card_angle.png",
																	   new Vector2(1, 0.5f), 0.6f, false, true);
        ZeroLevelMenu.SetParentAndPosition(partSprite, controllPoint, new Vector3(1.26f, -1.21f, -0.4f));
        
        // Called after every child of backParts has been attached.
        SpriteCreator.MakeInterfaceLayer(backParts);
    }

    /// <summary>
    /// Title plate made of two halves of one sprite at y 1.6, with the caption drawn as radial
    /// text. The factory must set caption before this runs.
    /// </summary>
    public void CreateCaption()
    {
        GameObject captionObject = new GameObject("Caption");
        ZeroLevelMenu.SetParentAndPosition(objectForScale, captionObject, new Vector3(0, 1.6f, -0.3f));

        GameObject captionPart = SpriteCreator.CreateSpriteFromAtlas("LeftTitlePart", "Atlases/Interface3", "card_back_name_3_blue.png", 
                                                                     new Vector2(1, 0.5f));
        ZeroLevelMenu.SetParentAndPosition(captionObject, captionPart, new Vector3(0, 0, -0.1f));

        captionPart = SpriteCreator.CreateSpriteFromAtlas("RightTitlePart", "Atlases/Interface3", "card_back_name_3_blue.png", 
                                                          new Vector2(0, 0.5f), 1.0f, false, true);
        ZeroLevelMenu.SetParentAndPosition(captionObject, captionPart, new Vector3(0, 0, -0.1f));

        RadialText.CreateRadialText(captionObject.transform, new Vector3(0.0f, 0.08f, -0.2f), caption, 0.09f, Color.white, 1.0f);
		SpriteCreator.MakeInterfaceLayer(captionObject);
    }

    /// <summary>
    /// Lays out the info side: the icon at the top left, then the parameter name and value labels,
    /// then one wrapped label per property. Properties stack downward from y 0.30 in steps of 0.8,
    /// so entries 0, 1 and 2 sit at 0.30, -0.50 and -1.30.
    /// </summary>
    public void CreateInfoElements(string iconSprite, string mainParameterValue1, string mainParameterValue2, string[] properties)
    {     
        GameObject newSprite = SpriteCreator.CreateSpriteFromAtlas("SwordIcon", "Atlases/Interface3", iconSprite, 0.315f);
        ZeroLevelMenu.SetParentAndPosition(infoObject, newSprite, new Vector3(-0.8f, 0.8f, -0.2f));

        GameObject label = SpriteCreator.createTextLabel("ParameterNameMain1", mainParameterValue1, 
                                                         0.1045f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
        ZeroLevelMenu.SetParentAndPosition(infoObject, label, new Vector3(0f, 0.9f, 0f));

        label = SpriteCreator.createTextLabel("ParameterNameMain2", mainParameterValue2, 0.1235f, TextAnchor.MiddleCenter, 
                                              TextAlignment.Center, MainMenu.GetBrownColor());
        ZeroLevelMenu.SetParentAndPosition(infoObject, label, new Vector3(0f, 0.55f, 0f));


        for (int i = 0; i < properties.Length; i++)
        {
            // Each property is first wrapped at text size 0.1045 (0.095 × 1.1). If SpriteCreator
            // reports three or more rows, it is wrapped again at 0.095, and the label uses the
            // size of the wrap that was kept.
            float scale = 1.1f;
            string wrappedWord = SpriteCreator.WrapWord(properties[i], 2.2f, 0.095f * scale, false, true);
            if (SpriteCreator.rowCountInLastUseWrapWord >= 3)
            {
                scale = 1.0f;
                wrappedWord = SpriteCreator.WrapWord(properties[i], 2.2f, 0.095f * scale, false, true);
            }
            label = SpriteCreator.createTextLabel("ParameterName" + i, wrappedWord,
                                                  0.095f * scale, TextAnchor.UpperCenter, TextAlignment.Center, MainMenu.GetBrownColor());
            ZeroLevelMenu.SetParentAndPosition(infoObject, label, new Vector3(0f, 0.30f -0.8f*i, 0f));
        }
    }

    /// <summary>
    /// Cost row at y -1.0. Both currency icons are created at the same place, and which one shows
    /// is decided later. The label always shows shopGoldCost, whatever the cost type.
    /// </summary>
    public void CreateCostObject()
    {
        costObject = new GameObject("CostObject");
        ZeroLevelMenu.SetParentAndPosition(objectForScale, costObject, new Vector3(0, -1.0f, -0.4f));
        goldIcon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface3", "gold_icon.png", 0.9f);
        ZeroLevelMenu.SetParentAndPosition(costObject, goldIcon, new Vector3(-0.5f, 0f, 0f));
        crystalIcon = SpriteCreator.CreateSpriteFromAtlas("CrystalIcon", "Atlases/Interface3", "crystals_icon.png", 0.9f);
        ZeroLevelMenu.SetParentAndPosition(costObject, crystalIcon, new Vector3(-0.5f, 0f, 0f));

		GameObject costLabel = SpriteCreator.createTextLabel("CostLabel", modelSkin.shopGoldCost.ToString(), 0.12f, TextAnchor.MiddleCenter, 
                                                             TextAlignment.Left, MainMenu.GetBrownColor());
        ZeroLevelMenu.SetParentAndPosition(costObject, costLabel, new Vector3(0.28f, 0f, 0f));
    }

    /// <summary>
    /// Builds the item icon and its shadow. Any earlier container is destroyed first, so the method
    /// can be called again to rebuild the icon.
    /// </summary>
    public void CreateModelObject()
    {
        if (mainmodelObject != null)        
            UnityEngine.Object.DestroyImmediate(mainmodelObject);

        mainmodelObject = new GameObject("MainModelObject");
        ZeroLevelMenu.SetParentAndPosition(objectForScale, mainmodelObject, new Vector3(0,-0.05f,0));


		if (!modelSkin.isSkin) 
		{
			if (modelSkin.modelPart == ModelPart.Weapon) 
			{
				// Non-skin icon names use EquipmentSlider.itemsOfsset looked up by catalogIndex.
				// The weapon icon is rotated 62 degrees.
				modelObject = SpriteCreator.CreateSpriteFromAtlas ("ItemSprite", "Atlases/ItemIcons", "Weapon_icon_" + EquipmentSlider.itemsOfsset [modelSkin.catalogIndex] + ".png", 0.75f);
				modelObject.transform.localEulerAngles = new Vector3 (0, 0, 62);
				ZeroLevelMenu.SetParentAndPosition (mainmodelObject, modelObject, new Vector3 (0, 0.15f, -1.5f));

				GameObject shadow = SpriteCreator.CreateSpriteFromAtlas ("Shadow", "Atlases/Interface3", "shadow_sword.png", 
                                                                         new Vector2 (0.5f, 0.5f), 2.7f, false, true);
                ZeroLevelMenu.SetParentAndPosition(mainmodelObject, shadow, new Vector3 (0, -0.25f, -0.2f));
			} 
			else if (modelSkin.modelPart == ModelPart.Shield) 
			{
				modelObject = SpriteCreator.CreateSpriteFromAtlas ("ItemSprite", "Atlases/ItemIcons", "Shield_icon_" + EquipmentSlider.itemsOfsset [modelSkin.catalogIndex] + ".png", 0.9f);
				ZeroLevelMenu.SetParentAndPosition (mainmodelObject, modelObject, new Vector3 (0, 0.35f, -1.5f));
				GameObject shadow = SpriteCreator.CreateSpriteFromAtlas ("Shadow", "Atlases/Interface3", "shadow_shield.png", 2.5f);
                ZeroLevelMenu.SetParentAndPosition(mainmodelObject, shadow, new Vector3 (0, -0.35f, -0.2f));
			} 
			else 
			{
				// Covers every non-skin part that is not a weapon or shield. ModelType.Man gets
				// the man helmet icon, and any other type gets the woman icon.
				if (modelSkin.modelType == ModelType.Man)
					modelObject = SpriteCreator.CreateSpriteFromAtlas ("ItemSprite", "Atlases/ItemIcons", "Man_helmet_icon_" + EquipmentSlider.itemsOfsset [modelSkin.catalogIndex] + ".png", 1.0f);
				else
					modelObject = SpriteCreator.CreateSpriteFromAtlas ("ItemSprite", "Atlases/ItemIcons", "Woman_helmet_icon_" + EquipmentSlider.itemsOfsset [modelSkin.catalogIndex] + ".png", 1.0f);

				ZeroLevelMenu.SetParentAndPosition (mainmodelObject, modelObject, new Vector3 (0, 0.35f, -1.5f));
				GameObject shadow = SpriteCreator.CreateSpriteFromAtlas ("Shadow", "Atlases/Interface3", "shadow_shield.png", 2.5f);
                ZeroLevelMenu.SetParentAndPosition(mainmodelObject, shadow, new Vector3 (0, -0.2f, -0.4f));
			}
		} 
		else 
		{
			// Skin icons use catalogIndex directly in the sprite name, without the itemsOfsset
			// lookup.
			modelObject = SpriteCreator.CreateSpriteFromAtlas ("ItemSprite", "Atlases/ItemIcons", "Monster_helmet_icon_" + modelSkin.catalogIndex + ".png", 1.0f);
			ZeroLevelMenu.SetParentAndPosition (mainmodelObject, modelObject, new Vector3 (0, 0.35f, -1.5f));
			GameObject shadow = SpriteCreator.CreateSpriteFromAtlas ("Shadow", "Atlases/Interface3", "shadow_shield.png", 2.5f);
            ZeroLevelMenu.SetParentAndPosition(mainmodelObject, shadow, new Vector3 (0, -0.2f, -0.4f));
		}
    }

    /// <summary>
    /// Moves modelObject back under mainmodelObject at position. The second argument is applied as
    /// local Euler angles, and the third as local scale.
    /// </summary>
    public void RepositionModel(Vector3 position, Vector3 newPosition, Vector3 scale)
    {
		ZeroLevelMenu.SetParentAndPosition(mainmodelObject, modelObject, position);
        modelObject.transform.localEulerAngles = newPosition;
        modelObject.transform.localScale = scale;
    }

    /// <summary>
    /// Stores the color index on modelSkin before calling GetMaterial, then assigns that material
    /// as the shared material of every Renderer under modelObject.
    /// </summary>
    public void SetModelColor(int newColorIndex)
    {
        modelSkin.skinColor = newColorIndex;
        Material itemMaterial = modelSkin.GetMaterial();
        Renderer[] renderers = modelObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)        
            renderers[i].GetComponent<Renderer>().sharedMaterial = itemMaterial;                    
    }

    /// <summary>
    /// The whole card becomes a 2.8 × 3.5 button on the root object, with its collider centre
    /// raised 0.3. Its events go to OnItemClick.
    /// </summary>
    public void CreateColllider()
    {
        MouseInput.MakeButton(gameObject, 2.8f, 3.5f, OnItemClick);
        gameObject.GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0f);
    }

    /// <summary>
    /// Starts with the already-bought text. UpdateLabels later sets either this text or the
    /// equipped text.
    /// </summary>
    public void CreateStatusLabel()
    {
		statusObject = SpriteCreator.createTextLabel("StatusLabel", Localizations.GetString("LocalizationEnum.AlreadyBuyed", 0, true), 
                                                     0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
        ZeroLevelMenu.SetParentAndPosition(objectForScale, statusObject, new Vector3(0, -1.05f, -0.4f));
        statusText = statusObject.GetComponent<TextMesh>();
    }

    /// <summary>
    /// Timer row at y -1.0, the same place as the cost row and close to the status label at -1.05.
    /// UpdateLabels keeps only one of the three active. The anvil animation is started from
    /// UpdateLabels.
    /// </summary>
    public void CreateTimeObject()
    {
        timeObject = new GameObject("TimeObject");
        ZeroLevelMenu.SetParentAndPosition(objectForScale, timeObject, new Vector3(0, -1.0f, -0.4f));
        anvil = HammerAndAnvil.Create(timeObject.transform, new Vector3(-0.4f, 0, 0));
		timeMesh = SpriteCreator.createTextLabel("Time", string.Empty, 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor()).GetComponent<TextMesh>();
        ZeroLevelMenu.SetParentAndPosition(timeObject, timeMesh.gameObject, new Vector3(0.35f, 0, 0));
    }


    /// <summary>
    /// Pressing shrinks the button to 0.9 and plays a click. Releasing starts info mode. The second
    /// switch restores the scale on release or cancel, so a cancelled press does not leave the
    /// button shrunk.
    /// </summary>
    public void OnInfoButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        switch (currentMouseState)
        {
            case MouseInput.MouseState.ButtonDown:
            {
                PlaySound.playSound("menu/ButtonClick");
                informationButton.transform.localScale = Vector3.one * 0.9f;
            } break;
            case MouseInput.MouseState.ButtonUp:
            {
                StartShowingInfoMode();
            } break;
        }
        switch (currentMouseState)
        {
            case MouseInput.MouseState.ButtonUp:
            case MouseInput.MouseState.ButtonCancel:
            {
                informationButton.transform.localScale = Vector3.one;
            } break;
        }
    }

    /// <summary>
    /// The flip takes two 0.15 s timers, with animationTime used as the Lerp factor. The first
    /// narrows x from 1 to 0. Its completion swaps the children, then starts the second timer,
    /// which widens x back to 1. Because the flag clears only when the second timer ends, any call
    /// during the whole 0.3 s returns early.
    /// </summary>
    public void StartShowingInfoMode()
    {
        if (isInfoAnimateInProgress)
            return;
        isInfoMode = true;
        isInfoAnimateInProgress = true;
        Timer.Add(0.15f,
                  (animationTime) =>
                  {
                      objectForScale.transform.localScale = new Vector3(Mathf.Lerp(1.0f, 0, animationTime),
                                                                        objectForScale.transform.localScale.y,
                                                                        objectForScale.transform.localScale.z);
                  },
                  () =>
                  {
                      mainmodelObject.SetActive(false);
                      informationButton.SetActive(false);
                      infoObject.SetActive(true);
                      backLight.SetActive(false);
                      // Hides whichever bottom element UpdateLabels left visible: the timer while
                      // upgrading, the status label when bought, or the cost row when not bought.
                      if (modelSkin.isAlreadyBurchased)
                      {
                          if (modelSkin.isUpgradingNow)
                              timeObject.SetActive(false);
                          else
                              statusObject.SetActive(false);
                      }
                      else
                      {
                          costObject.SetActive(false);
                      }
                      Timer.Add(0.15f,
                                (animationTime2) =>
                                {
                                    objectForScale.transform.localScale = new Vector3(Mathf.Lerp(0, 1.0f, animationTime2),
                                                                                      objectForScale.transform.localScale.y,
                                                                                      objectForScale.transform.localScale.z);
                                }, () => isInfoAnimateInProgress = false);
                  });
    }

    /// <summary>
    /// Mirror of StartShowingInfoMode. isInfoMode becomes false only at the midpoint, so clicks
    /// during the first half still see info mode.
    /// </summary>
    public void StartShowingNormalMode()
    {
        if (isInfoAnimateInProgress)
            return;
        isInfoAnimateInProgress = true;
        Timer.Add(0.15f,
                  (animationTime) =>
                  {
                      objectForScale.transform.localScale = new Vector3(Mathf.Lerp(1.0f, 0, animationTime),
                                                                        objectForScale.transform.localScale.y,
                                                                        objectForScale.transform.localScale.z);
                  },
                  () =>
                  {
                      isInfoMode = false;
                      mainmodelObject.SetActive(true);
                      informationButton.SetActive(true);
                      infoObject.SetActive(false);
                      if (modelSkin.isAlreadyBurchased)
                      {
                          if (modelSkin.isUpgradingNow)
                              timeObject.SetActive(true);
                          else
                              statusObject.SetActive(true);
                      }
                      else
                      {
                          // The glow comes back only for an unbought item that is currently
                          // selected. Bought items do not restore it here.
                          if (isItemSelected)
                              backLight.SetActive(true);
                          costObject.SetActive(true);
                          if (modelSkin.costType == 1)
                          {
                              goldIcon.SetActive(false);
                              crystalIcon.SetActive(true);
                          }
                          else
                          {
                              goldIcon.SetActive(true);
                              crystalIcon.SetActive(false);
                          }
                      }
                      Timer.Add(0.15f,
                                (animationTime2) =>
                                {
                                    objectForScale.transform.localScale = new Vector3(Mathf.Lerp(0, 1.0f, animationTime2),
                                                                                      objectForScale.transform.localScale.y,
                                                                                      objectForScale.transform.localScale.z);
                                }, () => isInfoAnimateInProgress = false);
                  });
    }

    /// <summary>
    /// Syncs the card with modelSkin: sepia or normal shader for the icon, and which of status,
    /// timer or cost is shown. Does nothing while itemInfo is null.
    /// </summary>
    public virtual void UpdateLabels()
    {
        if (itemInfo != null)
        {
            // The shaders are loaded on first use into static fields on SkillCard, shared by every
            // card.
            if (SkillCard.sepiaShader == null)
                SkillCard.sepiaShader = Resources.Load("Shaders/SepiaAlpha") as Shader;
            if (SkillCard.normalShader == null)
                SkillCard.normalShader = Resources.Load("Shaders/SimpleAlpha") as Shader;

            if (modelSkin != null && modelObject != null)
            {
                // Unavailable items get the sepia shader. The material property gives this
                // renderer its own material instance, so other cards are not affected.
                if (modelSkin.isItemAvailable == false)
                    modelObject.GetComponent<Renderer>().material.shader = SkillCard.sepiaShader;
                else
                    modelObject.GetComponent<Renderer>().material.shader = SkillCard.normalShader;
            }
            if (modelSkin.isAlreadyBurchased)
            {
                if (modelSkin.isUpgradingNow == true)
                {
                    statusObject.SetActive(false);
                    timeObject.SetActive(true);
                    costObject.SetActive(false);
                    if (anvil != null)
                        anvil.Animate(true);
                }
                else
                {
                    statusObject.SetActive(true);
                    timeObject.SetActive(false);
                    costObject.SetActive(false);
                    if (modelSkin.modelType == ModelType.Man || modelSkin.modelType == ModelType.Woman)
                    {
                        // Human equipment counts as equipped when its catalogIndex matches the
                        // equipped index for its part. Helmets compare against equippedArmor.
                        if ((modelSkin.modelPart == ModelPart.Weapon && modelSkin.catalogIndex == PlayerData.preferences.equippedWeapon) ||
                            (modelSkin.modelPart == ModelPart.Shield && modelSkin.catalogIndex == PlayerData.preferences.equippedShield) ||
                            (modelSkin.modelPart == ModelPart.Helmet && modelSkin.catalogIndex == PlayerData.preferences.equippedArmor))
                            statusText.text = Localizations.GetString(LocalizationEnum.Equipped, 0); 
                        else
                            statusText.text = Localizations.GetString("LocalizationEnum.AlreadyBuyed", 0, true);
                    }
                    else
                    {
                        // Other models compare their slider position (itemIndex) with
                        // equippedSkin. They count as equipped only while the worn armor skin is
                        // not a Man or Woman model.
                        if (itemIndex == PlayerData.preferences.equippedSkin &&
                            PlayerData.preferences.skins.armorSkin.modelType != ModelType.Man &&
                            PlayerData.preferences.skins.armorSkin.modelType != ModelType.Woman)
                            statusText.text = Localizations.GetString(LocalizationEnum.Equipped, 0); 
                        else
                            statusText.text = Localizations.GetString("LocalizationEnum.AlreadyBuyed", 0, true);
                    }
                }
            }
            else
            {
                statusObject.SetActive(false);
                timeObject.SetActive(false);
                costObject.SetActive(true);
                // costType 1 shows the crystal icon, and any other value shows the gold icon.
                if (modelSkin.costType == 1)
                {
                    goldIcon.SetActive(false);
                    crystalIcon.SetActive(true);
                }
                else
                {
                    goldIcon.SetActive(true);
                    crystalIcon.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the time label has not been created yet.
    /// </summary>
    public void UpdateTime(string newTime)
    {
        if (timeMesh != null)
            timeMesh.text = newTime;
    }

    /// <summary>
    /// true restores the shadow halves to full size. false shrinks them to 0.93.
    /// </summary>
    public void SetShadowVisibility(bool newVisibilityState)
    {
        for (int i = 0; i < shadowParts.Length; i++)
        {
            if (shadowParts[i] != null)
            {
                if (newVisibilityState == true)
                    shadowParts[i].transform.localScale = Vector3.one;
                else
                    shadowParts[i].transform.localScale = new Vector3(0.93f, 0.93f, 0.93f);
            }
        }
    }

    public void SetLightVisibility(bool newState)
    {
        if (backLight != null)
            backLight.SetActive(newState);
    }

    /// <summary>
    /// Runs only from the normal size, so repeated calls do not restart the lerp. It lerps the root
    /// scale from its current value to 0.9 over 0.2 s.
    /// </summary>
    public virtual void IncreaseItemSize()
    {
        if (isNormalItemSize == true)
        {
            isNormalItemSize = false;
            lastScale = gameObject.transform.localScale;
            Timer.Add(0.2f, (animationTime) =>
            {
                // Checked on every tick because the card can be destroyed before the 0.2 s lerp
                // ends. Unity compares a destroyed object as equal to null.
                if (gameObject != null)
                    gameObject.transform.localScale = Vector3.Lerp(lastScale, new Vector3(0.9f, 0.9f, 0.9f), animationTime);
            }, null);
        }
    }

    /// <summary>
    /// Unlike IncreaseItemSize this has no guard. Each call starts a new 0.2 s lerp from the
    /// current scale toward 0.8.
    /// </summary>
    public virtual void DecreaseItemSize(bool isForceMode = false)
    {
        isNormalItemSize = true;
        if (gameObject != null)
            lastScale = gameObject.transform.localScale;
        Timer.Add(0.2f, (animationTime) =>
        {
            if (gameObject != null)
                gameObject.transform.localScale = Vector3.Lerp(lastScale, new Vector3(0.8f, 0.8f, 0.8f), animationTime);
        }, null);
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnItemSelected()
    {
    }

    /// <summary>
    /// Returns the card to its unselected look: smaller size, no glow and shrunk shadows.
    /// </summary>
    public void OnItemDeselected()
    {
        isItemSelected = false;
        DecreaseItemSize();
        SetLightVisibility(false);
        SetShadowVisibility(false);
    }



    /// <summary>
    /// A press clears the drag flag. A move event sets it when MouseInput's first click entry
    /// reports movement. Every event is still forwarded to the slider so it can scroll. Only a
    /// release with no drag acts on the card.
    /// </summary>
    public virtual void OnItemClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        switch (currentMouseState)
        {
            case MouseInput.MouseState.ButtonDown:
            {
                isMouseMoved = false;
            } break;
            case MouseInput.MouseState.Moved:
            {
                if (MouseInput.clickInfo[0].isMouseMoved == true)
                {
                    isMouseMoved = true;
                }
            } break;
        }

        // Forwarded before the release handling below, so the slider sees the event first.
        parentSlider.OnSliderClick(clickedObject, currentMouseState);

        if (isMouseMoved == false)
        {
            if (currentMouseState == MouseInput.MouseState.ButtonUp)
            {
                if (isInfoMode == false)
                {
                    if (isItemSelected == false)
                    {
                        // Records this card as the slider's pending selection, without setting
                        // isItemSelected here. It also flips any other card still showing info
                        // back to normal.
                        parentSlider.tempSelectedItem = itemIndex;
                        for (int i = 0; i < parentSlider.itemsInSliderScripts.Count; i++)
                        {
                            if (parentSlider.itemsInSliderScripts[i].itemInfo != null)
                            {
                                if (parentSlider.itemsInSliderScripts[i].isInfoMode == true)
                                    parentSlider.itemsInSliderScripts[i].StartShowingNormalMode();
                            }
                        }
                    }
                }
                else
                {
                    // A tap on a card already in info mode turns it back to the normal side.
                    StartShowingNormalMode();
                }
            }
        }
    }
}
