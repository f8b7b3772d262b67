/*
 * Builds interface buttons and button-shaped panels as trees of sprites taken from texture
 * atlases, and plays a pop-in scale animation on any object. CreateSmall and CreateMedium stack a
 * base, two copies of an icon, a highlight sprite and an optional shadow under one root. They then
 * pass the root, two sprite groups, a collider size and the click delegate to
 * ButtonScript.MakeButton. CreateMedium takes its base from CreateMediumBackground, and
 * CreateBigBackground builds a larger framed panel the same way, measuring border sprites to place
 * corners and edges. AnimateButton works on its own through Timer, scaling an object from zero to
 * one with two small overshoots.
 */
using UnityEngine;

/// <summary>
/// Создаёт различные кнопки с текстурами из атласа Interface
/// </summary>
public class SkinButton
{
    /// <summary>
    /// Returns the root of a small button. The base and highlight sprites always come from
    /// Atlases/Interface2, and only the icons use atlasName. size scales every sprite, iconSize
    /// further scales only the icons, and colliderSize scales only the click area: with size 0.5
    /// and colliderSize 2 the collider is 1.2 by 1.2.
    /// </summary>
    static public GameObject CreateSmall(string buttonName, string iconSprite, MouseInput.ButtonClickDelegate clickDelegate, bool isNeedUseShadow = false, string atlasName = "Atlases/Interface2", float size = 1.0f, float iconSize = 1.0f, float colliderSize = 1.0f)
    {
        GameObject button = SpriteCreator.CreateSpriteFromAtlas(buttonName, "Atlases/Interface2", "button_small.png", size);
        button.layer = LayerMask.NameToLayer("Interface");

        // The icon is built twice with the same sprite, size and offset, so that one copy can go
        // into each of the two sprite groups given to MakeButton below.
        GameObject icon = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon", atlasName, iconSprite, size * iconSize);
        icon.transform.parent = button.transform;
        // Local z offsets set the stacking relative to the base: icons at -0.2, the highlight at
        // -0.4, and the optional shadow at +0.05, on the opposite side of the base from the icons.
        icon.transform.localPosition = new Vector3(0, 0, -0.2f);
        icon.layer = LayerMask.NameToLayer("Interface");

        GameObject icon2 = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon2", atlasName, iconSprite, size * iconSize);
        icon2.transform.parent = button.transform;
        icon2.transform.localPosition = new Vector3(0, 0, -0.2f);
        icon2.layer = LayerMask.NameToLayer("Interface");

        GameObject active = SpriteCreator.CreateSpriteFromAtlas("ButtonActive", "Atlases/Interface2", "button_small_active.png", size);
        active.transform.parent = button.transform;
        active.transform.localPosition = new Vector3(0, 0, -0.4f);
        active.layer = LayerMask.NameToLayer("Interface");

        // The shadow is shifted 0.025 up and is not passed to MakeButton, so it belongs to neither
        // sprite group.
        if (isNeedUseShadow == true)
        {
            GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("ButtonShadow", "Atlases/Interface2", "button_small_2.png", size);
            shadow.transform.parent = button.transform;
            shadow.transform.localPosition = new Vector3(0,0.025f, 0.05f);
            shadow.layer = LayerMask.NameToLayer("Interface");        
        }

        // icon alone forms the first group, and icon2 with the highlight forms the second; how
        // each group is shown is decided inside ButtonScript.MakeButton. Each collider side is 1.2
        // × size × colliderSize, which is 1.2 with the defaults.
        ButtonScript.MakeButton(button, new GameObject[1] { icon }, new GameObject[2] { icon2, active }, clickDelegate, 1.2f * size * colliderSize, 1.2f * size * colliderSize, true);

        return button;
    }

    /// <summary>
    /// The base here is the framed panel from CreateMediumBackground, parented under parent, rather
    /// than a single sprite. The collider given to MakeButton is a fixed 1.2 by 1.2 and does not
    /// follow size.
    /// </summary>
    static public GameObject CreateMedium(Transform parent, string buttonName, string iconSprite, MouseInput.ButtonClickDelegate clickDelegate, bool isNeedUseShadow = false, string atlasName = "Atlases/Interface2", float size = 1.0f)
    {
        GameObject button = CreateMediumBackground(parent, buttonName, size);

        GameObject icon = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon", atlasName, iconSprite, size);
        ZeroLevelMenu.SetParentAndPosition(button, icon, new Vector3(0, 0, -0.2f), false);
        icon.layer = LayerMask.NameToLayer("Interface");

        GameObject icon2 = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon2", atlasName, iconSprite, size);
        ZeroLevelMenu.SetParentAndPosition(button, icon2, new Vector3(0, 0, -0.2f), false);
        icon2.layer = LayerMask.NameToLayer("Interface");

        // The highlight reuses the small button's active sprite at 1.2 × size, for example 1.2 at
        // size 1.
        GameObject active = SpriteCreator.CreateSpriteFromAtlas("ButtonActive", "Atlases/Interface2", "button_small_active.png", size * 1.2f);
        ZeroLevelMenu.SetParentAndPosition(button, active, new Vector3(0, 0, -0.4f), false);
        active.layer = LayerMask.NameToLayer("Interface");

        if (isNeedUseShadow == true)
        {
            // This shadow uses a longer CreateSpriteFromAtlas overload with an explicit pivot and
            // a final 1.22 argument. It sits a fixed 0.46 below the centre and 0.1 behind the base
            // whatever the size.
            GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("BottomShadow", "Atlases/Interface2", "big_button_shadow_bottom.png", new Vector2(0.5f, 1f), 1f, false, false, 1.22f);
            ZeroLevelMenu.SetParentAndPosition(button, shadow, new Vector3(0f, -0.46f, 0.1f), false);
            shadow.layer = LayerMask.NameToLayer("Interface");
        }

        ButtonScript.MakeButton(button, new GameObject[1] { icon }, new GameObject[2] { icon2, active }, clickDelegate, 1.2f, 1.2f, true);

        return button;
    }

    /// <summary>
    /// Builds a framed panel under a new empty object called name: four corners, four border
    /// strips, four fill tiles, two lights and four shadows. sizeMultiplyer is applied both to
    /// every sprite and to the measured sizes, so the pieces stay on the frame lines at any scale.
    /// </summary>
    static public GameObject CreateBigBackground(Transform parent, string name, float sizeMultiplyer = 1.0f)
    {
        GameObject chatWindow = new GameObject(name);
        chatWindow.transform.parent = parent;

        // Inner width is the bottom strip's width and inner height is the left strip's height,
        // both scaled. For example, a bottom strip 2 wide, a left strip 1 high and a multiplier of
        // 1.5 give (3, 1.5), so the corners land at x = ±1.5, y = ±0.75.
        Vector2 bigButtonSizeBottom = new Vector2(SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_big_bottom.png").x, SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_big_left.png").y) * sizeMultiplyer;
        // Only .x, the border thickness, is used from this value; it pushes the left and right
        // shadows one border width past the frame edge.
        Vector2 bigButtonSizeLeft = SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_big_left.png") * sizeMultiplyer;

        // Corners go at (±width/2, ±height/2) and borders at the middle of each edge. The
        // right-hand corners reuse the left corner textures, created with two extra arguments
        // (false, true).
        GameObject leftTopAngle = SpriteCreator.CreateSpriteFromAtlas("LeftTopCorner", "Atlases/Interface2", "button_big_angle_top.png", new Vector2(1, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, leftTopAngle, new Vector3(-bigButtonSizeBottom.x / 2, bigButtonSizeLeft.y / 2, 0), false);

        GameObject leftBorder = SpriteCreator.CreateSpriteFromAtlas("LeftBorder", "Atlases/Interface2", "button_big_left.png", new Vector2(1, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, leftBorder, new Vector3(-bigButtonSizeBottom.x / 2, 0, 0), false);

        GameObject leftBottomAngle = SpriteCreator.CreateSpriteFromAtlas("LeftBottomCorner", "Atlases/Interface2", "button_big_angle_bottom.png", new Vector2(1, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, leftBottomAngle, new Vector3(-bigButtonSizeBottom.x / 2, -bigButtonSizeLeft.y / 2, 0), false);

        GameObject bottomBorder = SpriteCreator.CreateSpriteFromAtlas("BottomBorder", "Atlases/Interface2", "button_big_bottom.png", new Vector2(0.5f, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, bottomBorder, new Vector3(0, -bigButtonSizeLeft.y / 2, 0), false);

        GameObject RightbottomAnge = SpriteCreator.CreateSpriteFromAtlas("RightBottomCorner", "Atlases/Interface2", "button_big_angle_bottom.png", new Vector2(0, 1), sizeMultiplyer, false, true);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, RightbottomAnge, new Vector3(bigButtonSizeBottom.x / 2, -bigButtonSizeLeft.y / 2, 0), false);

        GameObject rightBorder = SpriteCreator.CreateSpriteFromAtlas("RightBorder", "Atlases/Interface2", "button_big_right.png", new Vector2(0, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, rightBorder, new Vector3(bigButtonSizeBottom.x / 2, 0, 0), false);

        GameObject RightTopAngle = SpriteCreator.CreateSpriteFromAtlas("RightTopCorner", "Atlases/Interface2", "button_big_angle_top.png", new Vector2(0, 0), sizeMultiplyer, false, true);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, RightTopAngle, new Vector3(bigButtonSizeBottom.x / 2, bigButtonSizeLeft.y / 2, 0), false);

        GameObject topBorder = SpriteCreator.CreateSpriteFromAtlas("TopBorder", "Atlases/Interface2", "button_big_top.png", new Vector2(0.5f, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, topBorder, new Vector3(0, bigButtonSizeLeft.y / 2, 0), false);

        // Four copies of the fill texture are placed at the origin, each with a different corner
        // anchor, so the copies meet at the centre.
        GameObject texture = SpriteCreator.CreateSpriteFromAtlas("CenterField1", "Atlases/Interface2", "button_big_texture.png", new Vector2(1, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, texture, new Vector3(0, 0, 0), false);

        texture = SpriteCreator.CreateSpriteFromAtlas("CenterField2", "Atlases/Interface2", "button_big_texture.png", new Vector2(1, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, texture, new Vector3(0, 0, 0), false);

        texture = SpriteCreator.CreateSpriteFromAtlas("CenterField2", "Atlases/Interface2", "button_big_texture.png", new Vector2(0, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, texture, new Vector3(0, 0, 0), false);

        texture = SpriteCreator.CreateSpriteFromAtlas("CenterField2", "Atlases/Interface2", "button_big_texture.png", new Vector2(0, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, texture, new Vector3(0, 0, 0), false);

        // Both lights share a fixed local position 0.296 above the centre and -0.05 in z that is
        // not scaled by sizeMultiplyer. The right light reuses the same texture with the extra
        // (false, true) arguments.
        GameObject LeftLight = SpriteCreator.CreateSpriteFromAtlas("LeftLight", "Atlases/Interface2", "button_big_light.png", new Vector2(1, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, LeftLight, new Vector3(0, 0.296f, -0.05f), false);

        GameObject RightLight = SpriteCreator.CreateSpriteFromAtlas("RightLight", "Atlases/Interface2", "button_big_light.png", new Vector2(0, 0), sizeMultiplyer, false, true);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, RightLight, new Vector3(0, 0.296f, -0.05f), false);


        // Shadows sit at z 0.1, on the opposite side from the lights. The side shadows are moved
        // out by one border thickness, while the top and bottom shadows sit on the edge lines.
        GameObject shadow = SpriteCreator.CreateSpriteFromAtlas("LeftShadow", "Atlases/Interface2", "big_button_shadow_left.png", new Vector2(1, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, shadow, new Vector3(-bigButtonSizeBottom.x / 2 - bigButtonSizeLeft.x, 0, 0.1f), false);

        shadow = SpriteCreator.CreateSpriteFromAtlas("BottomShadow", "Atlases/Interface2", "big_button_shadow_bottom.png", new Vector2(0.5f, 1f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, shadow, new Vector3(0, -bigButtonSizeLeft.y / 2, 0.1f), false);

        shadow = SpriteCreator.CreateSpriteFromAtlas("LeftShadow", "Atlases/Interface2", "big_button_shadow_right.png", new Vector2(0, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, shadow, new Vector3(bigButtonSizeBottom.x / 2 + bigButtonSizeLeft.x, 0, 0.1f), false);

        shadow = SpriteCreator.CreateSpriteFromAtlas("TopShadow", "Atlases/Interface2", "big_button_shadow_top.png", new Vector2(0.5f, 0f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(chatWindow, shadow, new Vector3(0, bigButtonSizeLeft.y / 2, 0.1f), false);

        return chatWindow;
    }

    /// <summary>
    /// Создание фона в виде средней кнопки
    /// </summary>
    static public GameObject CreateMediumBackground(Transform parent, string name, float sizeMultiplyer = 1.0f)
    {
        // Uses the same frame layout as CreateBigBackground with the button_med sprites, but with
        // one centred fill sprite and no lights or shadows.
        GameObject result = new GameObject(name);
        result.transform.parent = parent;

        // Width comes from the bottom strip and height from the left strip, both scaled. Every
        // corner and border position below is derived from this value.
        Vector2 mediumButtonSizeBottom = new Vector2(SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_med_bottom.png").x, SpriteCreator.GetSpriteSize("Atlases/Interface2", "button_med_left.png").y) * sizeMultiplyer;

        GameObject leftTopAngle = SpriteCreator.CreateSpriteFromAtlas("LeftTopCorner", "Atlases/Interface2", "button_med_angle_top.png", new Vector2(1, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, leftTopAngle, new Vector3(-mediumButtonSizeBottom.x / 2, mediumButtonSizeBottom.y / 2, 0), false);

        GameObject leftBorder = SpriteCreator.CreateSpriteFromAtlas("LeftBorder", "Atlases/Interface2", "button_med_left.png", new Vector2(1, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, leftBorder, new Vector3(-mediumButtonSizeBottom.x / 2, 0, 0), false);

        GameObject leftBottomAngle = SpriteCreator.CreateSpriteFromAtlas("LeftBottomCorner", "Atlases/Interface2", "button_med_angle_bottom.png", new Vector2(1, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, leftBottomAngle, new Vector3(-mediumButtonSizeBottom.x / 2, -mediumButtonSizeBottom.y / 2, 0), false);

        GameObject bottomBorder = SpriteCreator.CreateSpriteFromAtlas("BottomBorder", "Atlases/Interface2", "button_med_bottom.png", new Vector2(0.5f, 1), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, bottomBorder, new Vector3(0, -mediumButtonSizeBottom.y / 2, 0), false);

        GameObject RightbottomAnge = SpriteCreator.CreateSpriteFromAtlas("RightBottomCorner", "Atlases/Interface2", "button_med_angle_bottom.png", new Vector2(0, 1), sizeMultiplyer, false, true);
        ZeroLevelMenu.SetParentAndPosition(result, RightbottomAnge, new Vector3(mediumButtonSizeBottom.x / 2, -mediumButtonSizeBottom.y / 2, 0), false);

        GameObject rightBorder = SpriteCreator.CreateSpriteFromAtlas("RightBorder", "Atlases/Interface2", "button_med_right.png", new Vector2(0, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, rightBorder, new Vector3(mediumButtonSizeBottom.x / 2, 0, 0), false);

        GameObject RightTopAngle = SpriteCreator.CreateSpriteFromAtlas("RightTopCorner", "Atlases/Interface2", "button_med_angle_top.png", new Vector2(0, 0), sizeMultiplyer, false, true);
        ZeroLevelMenu.SetParentAndPosition(result, RightTopAngle, new Vector3(mediumButtonSizeBottom.x / 2, mediumButtonSizeBottom.y / 2, 0), false);

        GameObject topBorder = SpriteCreator.CreateSpriteFromAtlas("TopBorder", "Atlases/Interface2", "button_med_top.png", new Vector2(0.5f, 0), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, topBorder, new Vector3(0, mediumButtonSizeBottom.y / 2, 0), false);

        // A single fill sprite with a centre anchor at the origin, where the big panel uses four
        // quadrant tiles.
        GameObject texture = SpriteCreator.CreateSpriteFromAtlas("CenterField1", "Atlases/Interface2", "button_med_texture.png", new Vector2(0.5f, 0.5f), sizeMultiplyer);
        ZeroLevelMenu.SetParentAndPosition(result, texture, new Vector3(0, 0, 0), false);

        return result;
    }

    /// <summary>
    /// "Взрывное" появление кнопки из точки.
    /// </summary>
    public static void AnimateButton(GameObject animationObject, ResultAction action = null, float animTime = 0.6f, float startTime = -0.1f)
    {
		// When the object is null or already destroyed, no timer is started and action is never
		// called.
		if(animationObject!=null && animationObject.transform!=null)
		{
	        Transform animTransform = animationObject.transform;
	        // The scale is set to zero before the timer is added, so the object starts collapsed
	        // until the first timer callback runs.
	        animTransform.localScale = Vector3.zero;
	        Timer.Add(startTime, animTime,
	            delegate(float time)
	                {
	                    // If the timer passes time running from 0 to 1, val spans 0 to 2.7. The
	                    // scale grows linearly to 1, then rises to 1.1 and falls back, then rises
	                    // to 1.07 and falls back to 1.0.
	                    float val = time * 2.7f;
	                    // Each branch maps val to at most 1.1, which is below every later
	                    // threshold, so only one branch applies per call. For example, time 0.5
	                    // gives val 1.35, which becomes 1 + 0.35 × 0.2 = 1.07.
	                    if ( val > 1.0f && val <= 1.5f ) { val = 1.0f + (val - 1.0f) * 0.2f; }
	                    if ( val > 1.5f && val <= 2.0f ) { val = 1.0f + (2.0f - val) * 0.2f; }
	                    if ( val > 2.0f && val <= 2.35f ) { val = 1.0f + (val - 2.0f) * 0.2f; }
	                    if ( val > 2.35f) { val = 1.0f + (2.7f - val) * 0.2f; }
	                    // Unity's null comparison also catches a destroyed object, so scaling
	                    // stops if the object is destroyed while the timer is still running.
	                    if ( null != animTransform ) { animTransform.localScale = Vector3.one * val; }
	                },
                delegate()
                    {
                        if ( null != animTransform )
                        {
                            // When the timer finishes, the scale snaps to exactly one whatever the
                            // last tick produced, and action runs only if the object still exists.
                            animTransform.localScale = Vector3.one;
                            if (null != action) { action(); }
                        }
                    }
                ); 
		}
    }
}
