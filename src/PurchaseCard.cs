/*
 * Builds shop cards as trees of GameObjects made from atlas sprites, text labels and radial
 * titles, each made into a button that calls the supplied delegate. The four life and subscription
 * factories get an icon from CreateShopIcon and hand it to CreateCardForLifeItem. That method adds
 * a body from CreateBackgroundForLifeItem, an animated glow, the price label and the button. Gold
 * and crystal cards go through CreateCardForMarketItem and CreateBackgroundForGoldAndCrystalsItem,
 * while the super pack card is put together by hand, and all three kinds get their card body from
 * CreateSimpleBackground. Every member is static and no fields are shared; each call returns a new
 * root object for the caller to place.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour but is used only through static factory methods, which need no
/// instance; DestroyImmediate is reached through that base class.
/// </summary>
public class PurchaseCard : MonoBehaviour 
{

    /// <summary>
    /// Wraps CreateCardForLifeItem with the life-restore icon, its localized title and the cost
    /// string from PurchaseSlider. The card scale of 1.1, shared with the three subscription
    /// factories below, moves the price to y -1.397 and makes the button's second size 4.4.
    /// </summary>
    public static GameObject CreateRestoreLifeItem(MouseInput.ButtonClickDelegate buttonDelegate)
    {

        GameObject restoreLifeItemObject = CreateCardForLifeItem("NewHealthRepair", CreateShopIcon(PurchaseHelper.GamePurchases.LiveRestore), Localizations.GetString(LocalizationEnum.NewHealthRepair), PurchaseSlider.healthRepairCost, buttonDelegate, 1.1f);
       
        return restoreLifeItemObject;

    }

    /// <summary>
    /// Same recipe as the life-restore card, differing only in object name, icon type, title key
    /// and cost field; the month and week factories repeat the pattern.
    /// </summary>
    public static GameObject CreateHalfYearItem(MouseInput.ButtonClickDelegate buttonDelegate)
    {

        GameObject halfYearItemObject = CreateCardForLifeItem("HalfYearSubscription", CreateShopIcon(PurchaseHelper.GamePurchases.HalfYearLives), Localizations.GetString(LocalizationEnum.HalfYearOffer), PurchaseSlider.halfYearRestoreCost, buttonDelegate, 1.1f);

        return halfYearItemObject;

    }

    public static GameObject CreateMonthItem(MouseInput.ButtonClickDelegate buttonDelegate)
    {

        GameObject monthItemObject = CreateCardForLifeItem("MonthSubscription", CreateShopIcon(PurchaseHelper.GamePurchases.MonthLives), Localizations.GetString(LocalizationEnum.MonthOffer), PurchaseSlider.monthRestoreCost, buttonDelegate, 1.1f);

        return monthItemObject;

    }

    public static GameObject CreateWeekItem(MouseInput.ButtonClickDelegate buttonDelegate)
    {

        GameObject weekItemObject = CreateCardForLifeItem("WeekSubscription", CreateShopIcon(PurchaseHelper.GamePurchases.WeekLives), Localizations.GetString(LocalizationEnum.WeekOffer), PurchaseSlider.weekRestoreCost, buttonDelegate, 1.1f);

        return weekItemObject;

    }


    /// <summary>
    /// Returns a root icon sprite chosen by purchase type, with extra child sprites for lives and
    /// subscriptions, and always attaches a rotating, pulsing glow behind it.
    /// </summary>
    public static GameObject CreateShopIcon(PurchaseHelper.GamePurchases purchaseType)
    {
        
        GameObject icon;

        // Common factor for every sprite scale below, so a base of 0.75 becomes 0.675 and the
        // digit scale of 1 becomes 0.9.
        float scaler = 0.9f;

        if (purchaseType == PurchaseHelper.GamePurchases.LiveRestore)
        {

            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "battle_icon_big.png", 0.75f * scaler) as GameObject;

            GameObject digitsBack = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "battle_icon_big_2.png", 0.75f * scaler) as GameObject;

            // digitsBack sits 0.1 further along z than the icon, on the side opposite the negative
            // z used for foreground items, so it is drawn behind.
            ZeroLevelMenu.SetParentAndPosition(icon, digitsBack, new Vector3(0f, 0f, 0.1f));

            // Shows the total lives cap, maxLives plus maxAdditionalLives, for example 5 + 3 gives
            // 8; the digits are children of digitsBack and move with it.
            PlayerInfoMenu.CreateDigitSprites(digitsBack.transform, new Vector3(-0.04f, 0.06f, -0.5f), MainCatalog.maxLives + MainCatalog.maxAdditionalLives, 1f * scaler, true);

        }
        else if(purchaseType == PurchaseHelper.GamePurchases.HalfYearLives)
        {
            
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "battle_icon_big_2.png", 0.9f * scaler) as GameObject;

            // The day badge sits up and to the left of the base icon and 0.1 nearer on z. The
            // month and week branches repeat this with their own badges and a smaller base scale
            // of 0.74 instead of 0.9.
            GameObject subscriptionDays = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "heart180_days.png", 0.92f * scaler) as GameObject;

            ZeroLevelMenu.SetParentAndPosition(icon, subscriptionDays, new Vector3(-0.12f, 0.13f, -0.1f));
        }
        else if(purchaseType == PurchaseHelper.GamePurchases.MonthLives)
        {
            
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "battle_icon_big_2.png", 0.74f * scaler) as GameObject;


            GameObject subscriptionDays = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "heart30_days.png", 0.92f * scaler) as GameObject;

            ZeroLevelMenu.SetParentAndPosition(icon, subscriptionDays, new Vector3(-0.12f, 0.13f, -0.1f));
        }

        else if (purchaseType == PurchaseHelper.GamePurchases.WeekLives)
        {

            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "battle_icon_big_2.png", 0.74f * scaler) as GameObject;


            GameObject subscriptionDays = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "heart7_days.png", 0.92f * scaler) as GameObject;

            ZeroLevelMenu.SetParentAndPosition(icon, subscriptionDays, new Vector3(-0.12f, 0.13f, -0.1f));
        }

        else if (purchaseType == PurchaseHelper.GamePurchases.FirstCrystalItem)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "crystals_1.png", 1f * scaler) as GameObject;
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.SecondCrystalItem)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "crystals_2.png", 1f * scaler) as GameObject;
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.ThirdCrystalItem)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "crystals_3.png", 1f * scaler) as GameObject;
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.FourthCrystalItem)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "crystals_4.png", 1f * scaler) as GameObject;
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.SmallGold)
        {
            // Gold icons come from the Interface2 atlas and pass an explicit centre pivot, unlike
            // the crystal and life sprites.
            icon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_1.png", new Vector2(0.5f, 0.5f), 1f * scaler);
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.MediumGold)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_2.png", new Vector2(0.5f, 0.5f), 1f * scaler);
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.BigGold)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_3.png", new Vector2(0.5f, 0.5f), 1f * scaler);
        }
        else if (purchaseType == PurchaseHelper.GamePurchases.SuperPack)
        {
            icon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "AllPurchases.png", 1f * scaler) as GameObject;
        }
        else
        {
            // An unlisted type yields an empty object, which still receives the glow below, so
            // callers always get a non-null icon.
            icon = new GameObject("ItemSprite");
        }


        // Every branch ends here: the glow is parented under the icon at z +0.1, behind it.
        GameObject backLight = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 1f * scaler) as GameObject;

        ZeroLevelMenu.SetParentAndPosition(icon, backLight, new Vector3(0, 0, 0.1f));

        // The same RotateScript and ScaleScript setup is repeated for every glow in this file, so
        // changing the animation here means changing it in the card methods too.
        backLight.AddComponent<RotateScript>().rotateSpeedZ = 15f;
        backLight.AddComponent<ScaleScript>().Initialize(0.5f, 1f, 0.9f, ScaleScript.ScaleType.PinPong);

        return icon;
    }

    /// <summary>
    /// Creates a new root at the world origin holding the background lowered by 0.15, a glow, the
    /// optional content, the price and the button. cardScale scales the background, the glow, the
    /// price size and offset and the button's second size, but not content, whose size is set by
    /// the caller.
    /// </summary>
    public static GameObject CreateCardForLifeItem(string objectName, GameObject content, string headerText, string price, MouseInput.ButtonClickDelegate buttonDelegate, float cardScale = 1f)
    {
        GameObject cardObject = new GameObject(objectName);

        float titleScale = 0.1f;

        // Title size is 0.1 before the background multiplies it by cardScale, giving 0.11 at the
        // callers' 1.1.
        GameObject cardBackground = CreateBackgroundForLifeItem(headerText, titleScale, Color.white, cardScale);

        ZeroLevelMenu.SetParentAndPosition(cardObject, cardBackground, new Vector3(0f, -0.15f, 0f));
        
        GameObject backLight = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 1f * cardScale);
        
        // z -0.05 puts the glow between the background at z 0 and the content at z -0.5.
        ZeroLevelMenu.SetParentAndPosition(cardObject, backLight, new Vector3(0, 0, -0.05f));

        backLight.AddComponent<RotateScript>().rotateSpeedZ = 15f;
        backLight.AddComponent<ScaleScript>().Initialize(0.5f, 1f, 0.9f, ScaleScript.ScaleType.PinPong);

        backLight.layer = LayerMask.NameToLayer("Interface");

        // A null content gives a card with no icon.
        if (content != null)
        {
            content.transform.parent = cardObject.transform;
            // This sets the world position, not the local one. It equals a local offset of (0, 0,
            // -0.5) only because the root was just created at the world origin and has not been
            // moved.
            content.transform.position = new Vector3(0f, 0f, -0.5f);
        }

        // Label size and downward offset both follow cardScale: at 1.1 the size is 0.143 and the
        // label sits at y -1.397.
        GameObject PriceText = SpriteCreator.createTextLabel("Price", price, 0.13f * cardScale, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0.19607843f, 0f, 0f));
        ZeroLevelMenu.SetParentAndPosition(cardObject, PriceText, new Vector3(0f, -1.27f * cardScale, -0.4f));
        PriceText.layer = LayerMask.NameToLayer("Interface");

        // Only the second size argument follows cardScale, so at 1.1 the call receives 3.2 and
        // 4.4.
        MouseInput.MakeButton(cardObject, 3.2f, 4.0f * cardScale, buttonDelegate);

        return cardObject;
    }

    /// <summary>
    /// Builds the card body through CreateSimpleBackground with the red title strip and yScale -1,
    /// then adds a radial title above the body's top edge.
    /// </summary>
    public static GameObject CreateBackgroundForLifeItem(string cardTitleText, float titleSize, Color32 textColor, float sizeMultiplier = 1f)
    {
        GameObject result = new GameObject("CardPicture");

        // The body is two by two pieces of card_back_3, hence the factor 2. For example, a 1 x 1.5
        // sprite at multiplier 1.1 gives 2.2 x 3.3.
        Vector2 cardSize = SpriteCreator.GetSpriteSize("Atlases/Interface3", "card_back_3.png") * 2;

        cardSize *= sizeMultiplier;


        ZeroLevelMenu.SetParentAndPosition(result, CreateSimpleBackground(sizeMultiplier, "card_back_name_3_red.png", -1f), Vector3.zero);
        
        GameObject mainTitleObject = new GameObject("MainTitleObject");

        // The title sits 0.3 x multiplier above the top edge: with cardSize.y 3.3 and multiplier
        // 1.1 that is 1.65 + 0.33 = 1.98.
        ZeroLevelMenu.SetParentAndPosition(result, mainTitleObject, new Vector3(0f, cardSize.y / 2 + 0.3f * sizeMultiplier, -0.1f));

        RadialText.CreateRadialText(mainTitleObject.transform, new Vector3(0f, 0f, -0.1f), cardTitleText, titleSize * sizeMultiplier, textColor);

        // Called last, so every object created above exists when the layer is set.
        SpriteCreator.MakeInterfaceLayer(result, "Interface");

        return result;
    }

    /// <summary>
    /// Builds the super pack card at fixed sizes. It has a violet body at multiplier 1.3 with
    /// yScale 1.3 and a title listing the pack's crystal and gold amounts with icons in place of
    /// marker characters. Below that come two lines of subscription text, a glow, the pack icon,
    /// the price and a 3.2 by 5.0 button.
    /// </summary>
    public static GameObject CreateCardForSuperPack(MouseInput.ButtonClickDelegate buttonDelegate)
    {

        GameObject cardObject = new GameObject("SuperPackItem");
        
        // The body is lowered by 0.25, which is 0.1 more than on the life cards.
        ZeroLevelMenu.SetParentAndPosition(cardObject, CreateSimpleBackground(1.3f, "card_back_name_3_violet.png", 1.3f), new Vector3(0f, -0.15f - 0.1f, 0f));

        GameObject mainTitleObject = new GameObject("MainTitleObject");

        // A fixed y of 2.215 replaces the cardSize-based title height used by the other cards.
        ZeroLevelMenu.SetParentAndPosition(cardObject, mainTitleObject, new Vector3(0f, 2.215f, -0.1f));




        // Element 5 of both amount arrays is read, so each needs at least six entries or an
        // IndexOutOfRangeException is thrown. The '.' follows the crystal amount and the '*'
        // follows the gold amount; the loop below swaps matching children for icons.
        RadialText.CreateRadialText(mainTitleObject.transform, new Vector3(0f, 0f, -0.1f), CurrencyCatalog.CrystalsInMainPurchase[5] + " .   +" + CurrencyCatalog.GoldShopAmmounts[5] + " *", 0.1f, Color.yellow);


        // The array includes mainTitleObject itself, whose name holds neither marker, and it is
        // taken before the loop, so destroying objects during the loop leaves the array intact.
        Transform[] subText = mainTitleObject.GetComponentsInChildren<Transform>();

        for (var i = 0; i < subText.Length; i++)
        {
            if (subText[i].name.Contains("_."))
            {
                GameObject crystalIcon = SpriteCreator.CreateSpriteFromAtlas("CrystalIcon", "Atlases/Interface3", "crystals_icon.png", 0.55f) as GameObject;
                var position = subText[i].localPosition;
                // The crystal icon is lifted 0.05 above the marker's spot, while the gold icon
                // below keeps the marker's position unchanged.
                position.y += 0.05f;
                ZeroLevelMenu.SetParentAndPosition(mainTitleObject, crystalIcon, position);
                // Removes the marker object at once, within this call, rather than at the end of
                // the frame.
                DestroyImmediate(subText[i].gameObject);
            }
            else if (subText[i].name.Contains("_*"))
            {
                GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas("MoneylIcon", "Atlases/Interface2", "gold_small.png", 0.5f) as GameObject;
                ZeroLevelMenu.SetParentAndPosition(mainTitleObject, goldIcon, subText[i].localPosition);
                
                DestroyImmediate(subText[i].gameObject);
            }
        }


        // Both lines come from the lowered HalfYearOffer text split at its first newline: for
        // "ab\ncd", month becomes "ab" and halfYaer becomes "cd". If there is no newline, IndexOf
        // returns -1 and Remove(-1) throws ArgumentOutOfRangeException.
        string month = Localizations.GetString(LocalizationEnum.HalfYearOffer).ToLower();
        month = month.Remove(month.IndexOf("\n"));

        string halfYaer = Localizations.GetString(LocalizationEnum.HalfYearOffer).ToLower();
        halfYaer = halfYaer.Remove(0, halfYaer.IndexOf("\n") + 1);

        // The first part gets a "+ " prefix and sits 0.3 below the title; the second part sits 0.6
        // below.
        RadialText.CreateRadialText(mainTitleObject.transform, new Vector3(0f, -0.3f, -0.1f), "+ " + month, 0.1f, Color.yellow);
        RadialText.CreateRadialText(mainTitleObject.transform, new Vector3(0f, -0.6f, -0.1f), halfYaer, 0.1f, Color.yellow);


        GameObject backLight = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 2f) as GameObject;

        // The glow uses scale 2 and is placed through localPosition at z -0.05, in front of the
        // body.
        backLight.transform.parent = cardObject.transform;
        backLight.transform.localPosition = new Vector3(0, -0.1f, -0.05f);

        backLight.AddComponent<RotateScript>().rotateSpeedZ = 15f;
        backLight.AddComponent<ScaleScript>().Initialize(0.5f, 1f, 0.9f, ScaleScript.ScaleType.PinPong);

        backLight.layer = LayerMask.NameToLayer("Interface");





        GameObject purchaseIcon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", "Atlases/Interface3", "AllPurchases.png", 1f) as GameObject;

        ZeroLevelMenu.SetParentAndPosition(cardObject, purchaseIcon, new Vector3(0f, -0.1f, -0.3f));



        // The price is larger (0.16) and lower (-1.75) than on the life cards, matching the taller
        // body at multiplier 1.3.
        GameObject PriceText = SpriteCreator.createTextLabel("Price", PurchaseSlider.superPackCost, 0.16f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0.19607843f, 0f, 0f));

        ZeroLevelMenu.SetParentAndPosition(cardObject, PriceText, new Vector3(0f, -1.75f, -0.4f));


        MouseInput.MakeButton(cardObject, 3.2f, 5.0f, buttonDelegate);

        return cardObject;
    }



    /// <summary>
    /// Builds a gold or crystal card whose glow, icon, price and button use a fixed 0.85 scale,
    /// while its background uses 1.1. If isNeedShowCrystalIcon is true, the card gets a blue strip,
    /// a gold header icon, a smaller item sprite and a crystal icon beside the price. Otherwise it
    /// gets a red strip, a crystal header icon and a plain price. gainedGold is the amount text
    /// under the title.
    /// </summary>
    public static GameObject CreateCardForMarketItem(string objectName, string title, string gainedGold, string price, string atlasName, string spriteName, MouseInput.ButtonClickDelegate buttonDelegate, bool isLowTitle = true, bool isNeedShowCrystalIcon = false)
    {
        GameObject cardObject = new GameObject(objectName);

        float cardSizeScale = 0.85f;

        float titleScale = 0.085f;
        // The title grows from 0.085 to 0.105 when the language is Russian and gainedGold equals
        // the localized NewHealthRepair text, or whenever isLowTitle is false. Both checks can
        // only raise it to the same value.
        if ((Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)&&(gainedGold == Localizations.GetString(LocalizationEnum.NewHealthRepair)))
        {
            titleScale = 0.105f;
        }

        if (!isLowTitle)
        {
            titleScale = 0.105f;
        }

        // isCrystals receives the negation of isNeedShowCrystalIcon, so a card priced in crystals
        // shows a gold icon in its header, and the other way round.
        GameObject cardBackground = CreateBackgroundForGoldAndCrystalsItem(title, isNeedShowCrystalIcon ? "card_back_name_3_blue.png" : "card_back_name_3_red.png", gainedGold, titleScale, Color.white, !isNeedShowCrystalIcon, 1.1f);

        cardBackground.transform.parent = cardObject.transform;
        cardBackground.transform.localPosition = new Vector3(0f, -0.15f, 0f);

        GameObject backLight = SpriteCreator.CreateSpriteFromAtlas("BackLight", "Atlases/Interface2", "glow_50%.png", 2f * cardSizeScale) as GameObject;
        
        backLight.transform.parent = cardObject.transform;
        backLight.transform.localPosition = new Vector3(0, -0.1f, -0.05f);

        backLight.AddComponent<RotateScript>().rotateSpeedZ = 15f;
        backLight.AddComponent<ScaleScript>().Initialize(0.5f, 1f, 0.9f, ScaleScript.ScaleType.PinPong);

        backLight.layer = LayerMask.NameToLayer("Interface");





        // The item sprite shrinks to 0.765 (0.85 x 0.9) on crystal-priced cards and stays at 0.85
        // otherwise.
        GameObject purchaseIcon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite", atlasName, spriteName, !isNeedShowCrystalIcon ? cardSizeScale : cardSizeScale * 0.9f) as GameObject;

        purchaseIcon.transform.parent = cardObject.transform;
        purchaseIcon.transform.localPosition = new Vector3(0f, -0.1f, -0.3f);

        purchaseIcon.layer = LayerMask.NameToLayer("Interface");



        // At scale 0.85 the label size is 0.136 and its y is -1.4025.
        GameObject PriceText = SpriteCreator.createTextLabel("Price", price, 0.16f * cardSizeScale, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0.19607843f, 0f, 0f));

        PriceText.transform.parent = cardObject.transform;
        PriceText.transform.localPosition = new Vector3(0f, -1.65f * cardSizeScale, -0.4f);
        PriceText.layer = LayerMask.NameToLayer("Interface");


        if (isNeedShowCrystalIcon)
        {
            float posX = -0.3f;
            // Without a Renderer on the label, posX stays -0.3. Otherwise it is minus half the
            // label width: a width of 0.8 gives -0.4 and places the icon at x -0.5.
            if (PriceText.GetComponent<Renderer>() != null)
            {
                posX = -PriceText.GetComponent<Renderer>().bounds.size.x * 0.5f;
            }

            GameObject CrystalIcon = SpriteCreator.CreateSpriteFromAtlas("CrystalIcon", "Atlases/Interface3", "crystals_icon.png", 1f * cardSizeScale) as GameObject;

            CrystalIcon.transform.parent = cardObject.transform;
            CrystalIcon.transform.localPosition = new Vector3(posX - 0.1f, -1.6f * cardSizeScale, -0.4f);

            CrystalIcon.layer = LayerMask.NameToLayer("Interface");

            // The price then moves right to x 0.3 so the icon and number sit side by side. The
            // width used above is a size, so this move does not change it.
            PriceText.transform.localPosition = new Vector3(0.3f, -1.65f * cardSizeScale, -0.4f);
        }

        // At scale 0.85 the call receives 3.2 and 4.25.
        MouseInput.MakeButton(cardObject, 3.2f, 5.0f * cardSizeScale, buttonDelegate);

        return cardObject;
    }

    /// <summary>
    /// Like CreateBackgroundForLifeItem, but the title sits 0.45 x multiplier above the top edge
    /// and has the count text and a crystal or gold icon (chosen by isCrystals) beneath it.
    /// </summary>
    public static GameObject CreateBackgroundForGoldAndCrystalsItem(string cardTitleText, string cardTopSprite, string titleCountText, float titleSize, Color32 textColor, bool isCrystals = true, float sizeMultiplier = 1f)
    {
        GameObject result = new GameObject("CardPicture");

        Vector2 cardSize = SpriteCreator.GetSpriteSize("Atlases/Interface3", "card_back_3.png") * 2;


        cardSize *= sizeMultiplier;




        ZeroLevelMenu.SetParentAndPosition(result, CreateSimpleBackground(sizeMultiplier, cardTopSprite , -1f), Vector3.zero);

        GameObject mainTitleObject = new GameObject("MainTitleObject");

        ZeroLevelMenu.SetParentAndPosition(result, mainTitleObject, new Vector3(0f, cardSize.y / 2 + 0.45f * sizeMultiplier, -0.1f));


        RadialText.CreateRadialText(mainTitleObject.transform, new Vector3(0f, 0f, -0.1f), cardTitleText, titleSize * sizeMultiplier, textColor);

        GameObject titleCount = SpriteCreator.createTextLabel("Title", titleCountText, titleSize * sizeMultiplier, TextAnchor.MiddleRight, TextAlignment.Center, Color.yellow);
        // A right-anchored label placed at half its width w spans -w/2 to w/2 and so is centred,
        // and the icon goes 0.25 past its right edge. For example, w = 0.6 places the label at 0.3
        // and the icon at 0.55. The label needs a Renderer, or the bounds access throws.
        ZeroLevelMenu.SetParentAndPosition(mainTitleObject, titleCount, new Vector3(0f + titleCount.GetComponent<Renderer>().bounds.size.x / 2, -0.325f * sizeMultiplier, -0.1f));

        if (isCrystals)
        {
            GameObject crystalIcon = SpriteCreator.CreateSpriteFromAtlas("CrystalIcon", "Atlases/Interface3", "crystals_icon.png", 0.55f * sizeMultiplier) as GameObject;
            ZeroLevelMenu.SetParentAndPosition(mainTitleObject, crystalIcon, new Vector3(0.25f + titleCount.GetComponent<Renderer>().bounds.size.x / 2, -0.3f * sizeMultiplier, -0.4f));
        }
        else
        {
            GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas("MoneylIcon", "Atlases/Interface2", "gold_small.png", 0.55f * sizeMultiplier) as GameObject;
            ZeroLevelMenu.SetParentAndPosition(mainTitleObject, goldIcon, new Vector3(0.25f + titleCount.GetComponent<Renderer>().bounds.size.x / 2, -0.3f * sizeMultiplier, -0.4f));
        }

        SpriteCreator.MakeInterfaceLayer(result, "Interface");

        return result;
    }

    /// <summary>
    /// Builds the bare card body: four quarters of card_back_3, a two-piece title strip from
    /// cardTopSprite, two bottom corner pieces and a two-piece shadow. sizeMultiplier scales the
    /// body, strip and corners, and yScale goes only to the title strip pieces.
    /// </summary>
    public static GameObject CreateSimpleBackground(float sizeMultiplier, string cardTopSprite, float yScale = -1f)
    {
        GameObject result = new GameObject("CardPicture");

        Vector2 cardSize = SpriteCreator.GetSpriteSize("Atlases/Interface3", "card_back_3.png") * 2;

        cardSize *= sizeMultiplier;


        // With pivots (1,0), (0,0), (1,1) and (0,1) and all four pieces placed at the origin, the
        // quarters meet at the centre and together span cardSize.
        GameObject leftTopPart = SpriteCreator.CreateSpriteFromAtlas("LeftTopPart", "Atlases/Interface3", "card_back_3.png", new Vector2(1, 0), sizeMultiplier, true) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, leftTopPart, Vector2.zero);

        GameObject rightTopPart = SpriteCreator.CreateSpriteFromAtlas("RightTopPart", "Atlases/Interface3", "card_back_3.png", new Vector2(0, 0), sizeMultiplier, true, true) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, rightTopPart, Vector2.zero);


        GameObject rightBotPart = SpriteCreator.CreateSpriteFromAtlas("RightBotPart", "Atlases/Interface3", "card_back_3.png", new Vector2(1, 1), sizeMultiplier) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, rightBotPart, Vector2.zero);


        GameObject leftBotPart = SpriteCreator.CreateSpriteFromAtlas("LeftBotPart", "Atlases/Interface3", "card_back_3.png", new Vector2(0, 1), sizeMultiplier, false, true) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, leftBotPart, Vector2.zero);





        GameObject leftTitlePart = SpriteCreator.CreateSpriteFromAtlas("TitleBackround", "Atlases/Interface3", cardTopSprite, new Vector2(1, 0.5f), sizeMultiplier, false, false, -1f, yScale) as GameObject;
        // The strip height is cardSize.y / 2 + 0.26, where the 0.26 is not multiplied by
        // sizeMultiplier.
        ZeroLevelMenu.SetParentAndPosition(result, leftTitlePart, new Vector3(0, cardSize.y / 2 + 0.26f, -0.1f));

        GameObject rightTitlePart = SpriteCreator.CreateSpriteFromAtlas("TitleBackround", "Atlases/Interface3", cardTopSprite, new Vector2(0, 0.5f), sizeMultiplier, false, true, -1f, yScale) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, rightTitlePart, new Vector3(0, cardSize.y / 2 + 0.26f, -0.1f));



        GameObject cornerLeftPart = SpriteCreator.CreateSpriteFromAtlas("LeftCorner", "Atlases/Interface2", "card_angle.png", new Vector2(0, 0), sizeMultiplier * 0.6f) as GameObject;
        // Both corners scale the 0.09 x offset with sizeMultiplier, so they stay symmetric at any
        // multiplier.
        ZeroLevelMenu.SetParentAndPosition(result, cornerLeftPart, new Vector3(-cardSize.x / 2 - 0.09f * sizeMultiplier, -cardSize.y / 2 - 0.09f * sizeMultiplier, -0.1f));

        cornerLeftPart = SpriteCreator.CreateSpriteFromAtlas("RightCorner", "Atlases/Interface2", "card_angle.png", new Vector2(1, 0), sizeMultiplier * 0.6f, false, true) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, cornerLeftPart, new Vector3(cardSize.x / 2 + 0.09f * sizeMultiplier, -cardSize.y / 2 - 0.09f * sizeMultiplier, -0.1f));






        GameObject leftCardShadow = SpriteCreator.CreateSpriteFromAtlas("LeftCardShadow", "Atlases/Interface3", "card_back_3_shadow.png", new Vector2(1, 0.5f)) as GameObject;
        // The shadow halves sit at z +0.1, behind the body, and 0.08 x multiplier higher.
        ZeroLevelMenu.SetParentAndPosition(result, leftCardShadow, new Vector3(0, 0.08f * sizeMultiplier, 0.1f));
        // localScale is set after creation: at multiplier 1, y is 1.2 / 0.66 ≈ 1.818 and x is 1.1
        // times that, ≈ 2.0, so the shadow is wider than it is tall.
        leftCardShadow.transform.localScale = new Vector3(1.2f * sizeMultiplier / 0.66f * 1.1f, 1.2f * sizeMultiplier / 0.66f, 1f);

        // The variable is reused for the right half; the left half needs no further changes once
        // its scale is set.
        leftCardShadow = SpriteCreator.CreateSpriteFromAtlas("RightCardShadow", "Atlases/Interface3", "card_back_3_shadow.png", new Vector2(0, 0.5f), 1f, false, true) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(result, leftCardShadow, new Vector3(0, 0.08f * sizeMultiplier, 0.1f));
        leftCardShadow.transform.localScale = new Vector3(1.2f * sizeMultiplier / 0.66f * 1.1f, 1.2f * sizeMultiplier / 0.66f, 1f);


        // Runs after every piece is attached, so all of them exist when the Interface layer is
        // applied.
        SpriteCreator.MakeInterfaceLayer(result, "Interface");

        return result;
    }

    /// <summary>
    /// Adds the most-popular badge at a fixed offset toward the parent's lower right. Russian
    /// selects the _ru text sprite and every other language the _en one, and the text is a child of
    /// the badge back so they move together.
    /// </summary>
    public static void AttachMostPopularIcon(GameObject parentObject)
    {
        GameObject mostPopularBack = SpriteCreator.CreateSpriteFromAtlas("MostPopular", "Atlases/Interface3", "most_popular_back.png") as GameObject;
        ZeroLevelMenu.SetParentAndPosition(parentObject, mostPopularBack, new Vector3(1.265f, -1.7f, -0.2f));

        string path = "most_popular_en.png";
        if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
            path = "most_popular_ru.png";

        GameObject textIcon = SpriteCreator.CreateSpriteFromAtlas("Text", "Atlases/Interface3", path) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(mostPopularBack, textIcon, new Vector3(0.1f, -0.035f, -0.1f));
    }

    /// <summary>
    /// Adds a discount badge toward the parent's upper right with "+", the discount and "%" above
    /// the localized Discount label. float.ToString() follows the current culture, so 20 shows as
    /// +20% and 12.5 as +12.5% or +12,5%.
    /// </summary>
    public static void AttachFreeIcon(GameObject parentObject, float discount)
    {
        GameObject freeIconBack = SpriteCreator.CreateSpriteFromAtlas("Free", "Atlases/Interface3", "free_back.png") as GameObject;
        ZeroLevelMenu.SetParentAndPosition(parentObject, freeIconBack, new Vector3(1.285f, 0.8f, -0.2f));

        GameObject text = SpriteCreator.createTextLabel("DiscountCount", "+" + discount.ToString() + "%", 0.085f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white);
        ZeroLevelMenu.SetParentAndPosition(freeIconBack, text, new Vector3(0, 0.175f, -0.1f));

        text = SpriteCreator.createTextLabel("DiscountLabel2", Localizations.GetString(LocalizationEnum.Discount), 0.075f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white);
        ZeroLevelMenu.SetParentAndPosition(freeIconBack, text, new Vector3(0, -0.05f , -0.1f));
    }
}
