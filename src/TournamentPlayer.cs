/*
 * Builds and updates one tournament bracket entry: an avatar or placeholder frame, win and lose
 * marks, a name label and a progress bar, plus laurels and a name backing for the winner slot.
 * CreateNewPlayer assembles the parts in a set order, and SetParameters and ClearData reuse an
 * existing entry. UpdateHealthBar records the old and new values, and Update then moves the bar
 * between them over one second. UpdateGraphics reads the win and lose flags and the avatar id to
 * choose which parts show, and dims the entry to half alpha when either mark is shown.
 */
using UnityEngine;

public class TournamentPlayer : MonoBehaviour
{
    /// <summary>
    /// Returns a new root object named "Player" plus the index, with a TournamentPlayer attached
    /// and every part built under it. isMale arrives as an int: only 1 maps to true. With the
    /// defaults, the entry starts as an unnamed placeholder with an empty bar.
    /// </summary>
    public static GameObject CreateNewPlayer(int playerIndex, bool isWinnerPlace = false, string newPlayerName = "", int avatarId = -1, int isMale = 1, int startHelthMultiplier = 0)
    {
        // EMPTY CONTAINER
        GameObject newObject = new GameObject("Player" + playerIndex.ToString());
        TournamentPlayer newComponent = newObject.AddComponent<TournamentPlayer>();
        // Both the root transform and the winner flag are set before any builder runs. Every part
        // is parented to mainObjectTransform, and the winner flag chooses the placeholder art, the
        // label height and whether laurels are added.
        newComponent.mainObjectTransform = newObject.transform;

        newComponent.isAreTournamentWinner = isWinnerPlace;
        newComponent.avatarId = avatarId;
        newComponent.isMale = isMale == 1 ? true : false;

        // AVATAR
        newComponent.CreateAvatar();

        newComponent.SetName(newPlayerName);

        // TOURNAMENT PROGRESS BAR
        newComponent.UpdateHealthBar(startHelthMultiplier);

        // Runs after the avatar, label and bar exist, because it toggles and recolours all of
        // them.
        newComponent.UpdateGraphics();

        return newObject;
    }
    private Transform mainObjectTransform;

    private GameObject avatarObject;
    private GameObject nameBackLight;
    private GameObject healthBarObject;

    private GameObject hpTileObject;
    private GameObject hpGlossObject;

    private GameObject loseIcon;
    private GameObject winIcon;
    /// <summary>
    /// Only UpdateGraphics reads these flags, so changing them has no visible effect until it is
    /// called.
    /// </summary>
    public bool isNeedShowLoseIcon;
    public bool isNeedShowWinIcon;

    public TextMesh playerNameMesh;
    public int titleId;
    public int avatarId;
    public bool isMale;
    public int currentHealth;

    /// <summary>
    /// CreateAvatar compares avatarId against this value; it starts at -999 so no real id matches
    /// it at first.
    /// </summary>
    public int lastCreatedAvatarId = -999;
    /// <summary>
    /// Fixed when the entry is created and read by every builder below. The winner slot gets
    /// laurels and a name backing, never shows the bar or the marks, and draws its label lower.
    /// </summary>
    private bool isAreTournamentWinner;

    /// <summary>
    /// Turns the entry back into an empty slot: no marks, blank name, avatar -1, so the placeholder
    /// frame returns, health 0 and title 1. UpdateGraphics still has to be called to refresh
    /// visibility and alpha.
    /// </summary>
    public void ClearData()
    {
        isNeedShowLoseIcon = false;
        isNeedShowWinIcon = false;

        SetParameters(string.Empty, -1, true, 0, 1);
    }
    /// <summary>
    /// Name is set before the avatar so the label exists first. Because the bar already exists on a
    /// reused entry, the health change animates from the previous value rather than jumping.
    /// </summary>
    public void SetParameters(string newName, int newAvatar, bool newMale, int newHealth, int newTitleId = 1)
    {
        titleId = newTitleId;
        isMale = newMale;
        SetName(newName);
        avatarId = newAvatar;
        CreateAvatar();
        UpdateHealthBar(newHealth);
    }

    /// <summary>
    /// avatarId -1 means no avatar and shows the placeholder frame. For a real id that equals
    /// lastCreatedAvatarId, nothing changes; for any other real id, the current avatar object is
    /// destroyed. For -1, an existing avatar is swapped for the placeholder, and with none yet the
    /// full first-time build below runs.
    /// </summary>
    public void CreateAvatar()
    {
        if (avatarId != -1)
        {
            if (lastCreatedAvatarId == avatarId)
            {
                return;
            }
            else
            {
                if (avatarObject != null)
                {
                    DestroyImmediate(avatarObject);
                }
            }
        }
        else if (avatarId == -1 && avatarObject != null)
        {
            // An avatar already exists, so only the placeholder sprite is replaced; the icons and
            // winner decorations from the first build are kept.
            DestroyImmediate(avatarObject);
            avatarObject = SpriteCreator.CreateSpriteFromAtlas("Avatar", "Atlases/Interface2", isAreTournamentWinner ? "tourney_avatar_1.png" : "tourney_avatar_2.png", 1f);
            avatarObject.transform.parent = mainObjectTransform;
            avatarObject.transform.localPosition = Vector3.zero;
            avatarObject.layer = LayerMask.NameToLayer("Interface");
        }
        else if (avatarId == -1 && avatarObject == null)
        {
            // First call with no avatar object. The win and lose icons, laurels and name backing
            // are created only here, once per entry.
            avatarObject = SpriteCreator.CreateSpriteFromAtlas("Avatar", "Atlases/Interface2", isAreTournamentWinner ? "tourney_avatar_1.png" : "tourney_avatar_2.png", 1f);
            avatarObject.transform.parent = mainObjectTransform;
            avatarObject.transform.localPosition = Vector3.zero;
            avatarObject.layer = LayerMask.NameToLayer("Interface");

            loseIcon = SpriteCreator.CreateSpriteFromAtlas("LoseIcon", "Atlases/Interface2", "statistics_lose.png", 0.7f);
            loseIcon.transform.parent = mainObjectTransform;
            loseIcon.transform.localPosition = new Vector3(0.35f, 0.25f, -0.2f);
            loseIcon.layer = LayerMask.NameToLayer("Interface");

            winIcon = SpriteCreator.CreateSpriteFromAtlas("WinIcon", "Atlases/Interface2", "statistics_win.png", 0.65f);
            winIcon.transform.parent = mainObjectTransform;
            winIcon.transform.localPosition = new Vector3(0.39f, 0.25f, -0.2f);
            winIcon.layer = LayerMask.NameToLayer("Interface");

            // Two copies of the same laurel sprite sit at x -0.4 and 0.4, and the name backing is
            // two halves meeting at its centre. All of them are parented so that they travel with
            // the entry.
            if (isAreTournamentWinner)
            {
                // WINNER STUFF
                GameObject leftLaurel = SpriteCreator.CreateSpriteFromAtlas("LeftLaurel", "Atlases/Interface3", "laurels_big.png", new Vector2(0.5f, 0.5f), 0.6f, false, true);
                leftLaurel.transform.parent = mainObjectTransform;
                leftLaurel.transform.localPosition = new Vector3(-0.4f, -0.35f, -0.5f);
                leftLaurel.layer = LayerMask.NameToLayer("Interface");

                leftLaurel = SpriteCreator.CreateSpriteFromAtlas("RightLaurel", "Atlases/Interface3", "laurels_big.png", new Vector2(0.5f, 0.5f), 0.6f, false, false);
                leftLaurel.transform.parent = mainObjectTransform;
                leftLaurel.transform.localPosition = new Vector3(0.4f, -0.35f, -0.5f);
                leftLaurel.layer = LayerMask.NameToLayer("Interface");

                // The halves of the name backing are grouped under one object so that HideName and
                // UpdateGraphics can toggle them with a single SetActive.
                nameBackLight = new GameObject("nameBackLight");
                nameBackLight.transform.parent = mainObjectTransform;
                nameBackLight.transform.localPosition = new Vector3(0f, -0.75f, 0f);

                GameObject component = SpriteCreator.CreateSpriteFromAtlas("LeftNameBack", "Atlases/Interface2", "tourney_name_back.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
                component.transform.parent = nameBackLight.transform;
                component.transform.localPosition = Vector3.zero;
                component.layer = LayerMask.NameToLayer("Interface");

                component = SpriteCreator.CreateSpriteFromAtlas("RightNameBack", "Atlases/Interface2", "tourney_name_back.png", new Vector2(0f, 0.5f), 1f, false, true);
                component.transform.parent = nameBackLight.transform;
                component.transform.localPosition = Vector3.zero;
                component.layer = LayerMask.NameToLayer("Interface");
            }
        }
    }

    /// <summary>
    /// The first call creates the label. Later calls only assign the text when it differs, so
    /// repeated calls with the same name do nothing.
    /// </summary>
    public void SetName(string newName)
    {
        if (playerNameMesh == null)
        {
            GameObject playerNameObject = SpriteCreator.createTextLabel("PlayerName", newName, 0.075f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f));
            playerNameObject.transform.parent = mainObjectTransform;
            playerNameObject.layer = LayerMask.NameToLayer("Interface");

            // Ordinary entries put the label above the bar, which sits at y -0.75. The winner has
            // no bar, so its label drops onto the name backing at that height.
            if (!isAreTournamentWinner)
            {
                playerNameObject.transform.localPosition = new Vector3(0f, -0.6f, -0.1f);
            }
            else
            {
                playerNameObject.transform.localPosition = new Vector3(0f, -0.775f, -0.1f);
            }
            playerNameMesh = playerNameObject.GetComponent<TextMesh>();
        }
        else if (playerNameMesh.text != newName)
        {
            playerNameMesh.text = newName;
        }
    }
    /// <summary>
    /// Hides the label and, for the winner, its backing. UpdateGraphics turns the backing back on
    /// when an avatar is set, but it never reactivates the label.
    /// </summary>
    public void HideName()
    {
        this.playerNameMesh.gameObject.SetActive(false);

        if (nameBackLight != null)
        {
            nameBackLight.SetActive(false);
        }
    }
    /// <summary>
    /// The previous currentHealth becomes the animation start and the new value the end. On the
    /// first call the bar is built directly at the new width with no animation; later calls restart
    /// the one-second animation that Update plays.
    /// </summary>
    public void UpdateHealthBar(int newHealthValue)
    {
        startHealthValue = currentHealth;
        currentHealth = newHealthValue;
        endHealthValue = currentHealth;

        // The ratio is taken in floats to keep the fraction. A value of half of
        // BattleCatalog.maxPlayerHealth gives 0.5.
        float sliceValue = (float)currentHealth / (float)BattleCatalog.maxPlayerHealth;

        if (healthBarObject != null)
        {
            // Resetting the timer lets a new value interrupt a running animation. The animation
            // then restarts from currentHealth, the last target, not from the width shown
            // mid-animation.
            isNeedAnimateHealth = true;
            healthAnimateTimer = 0f;
        }
        else
        {
            // The back tile spans the full width between the edge caps at x -0.4 and 0.4. The fill
            // tile and the gloss are the two parts that Update later resizes and moves.
            healthBarObject = new GameObject("HealthBar");
            healthBarObject.transform.parent = mainObjectTransform;
            healthBarObject.transform.localPosition = new Vector3(0f, -0.75f, -0.1f);

            GameObject component = SpriteCreator.CreateSpriteFromAtlas("LeftPart", "Atlases/Interface2", "tourney_scale_edge.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
            component.transform.parent = healthBarObject.transform;
            component.transform.localPosition = new Vector3(-0.4f, 0f, -0.3f);
            component.layer = LayerMask.NameToLayer("Interface");

            component = SpriteCreator.CreateSpriteFromAtlas("RightPart", "Atlases/Interface2", "tourney_scale_edge.png", new Vector2(0f, 0.5f), 1f, false, true, -1f, -1f);
            component.transform.parent = healthBarObject.transform;
            component.transform.localPosition = new Vector3(0.4f, 0f, -0.3f);
            component.layer = LayerMask.NameToLayer("Interface");

            component = SpriteCreator.CreateSpriteFromAtlas("BackTile", "Atlases/Interface2", "tourney_back_tail.png", new Vector2(0f, 0.5f), 1f, false, false, -1f, -1f);
            component.transform.parent = healthBarObject.transform;
            component.transform.localPosition = new Vector3(-0.4f, -0.005f, 0f);
            component.transform.localScale = new Vector3(86.4f, 1f, 1f);
            component.layer = LayerMask.NameToLayer("Interface");

            hpTileObject = SpriteCreator.CreateSpriteFromAtlas("HpTile", "Atlases/Interface2", "tourney_scale_tail.png", new Vector2(0f, 0.5f), 1f, false, false, -1f, -1f);
            hpTileObject.transform.parent = healthBarObject.transform;
            hpTileObject.transform.localPosition = new Vector3(-0.4f, -0.005f, -0.1f);
            // Fill width scales with the ratio: with sliceValue 0.5, the x-scale is 43.2 against
            // the back tile's 86.4.
            hpTileObject.transform.localScale = new Vector3(86.4f * sliceValue, 1f, 1f);
            hpTileObject.layer = LayerMask.NameToLayer("Interface");

            hpGlossObject = SpriteCreator.CreateSpriteFromAtlas("HpGloss", "Atlases/Interface2", "tourney_scale_top.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
            hpGlossObject.transform.parent = healthBarObject.transform;
            // The gloss tracks the right end of the fill, going from x -0.4 when empty to 0.4 when
            // full. With sliceValue 0.5 it sits at x 0.
            hpGlossObject.transform.localPosition = new Vector3(-0.4f + 0.8f * sliceValue, -0.005f, -0.2f);

            hpGlossObject.layer = LayerMask.NameToLayer("Interface");
        }

        // The winner slot builds the bar but always keeps it hidden.
        if (isAreTournamentWinner)
        {
            healthBarObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks are never shown on the winner slot. An entry with no avatar hides its bar and name
    /// backing. An entry showing either mark is drawn at alpha 0.5, otherwise at full alpha.
    /// </summary>
    public void UpdateGraphics()
    {
        if (isNeedShowLoseIcon && !isAreTournamentWinner)
        {
            loseIcon.SetActive(true);
        }
        else
        {
            loseIcon.SetActive(false);
        }
        if (isNeedShowWinIcon && !isAreTournamentWinner)
        {
            winIcon.SetActive(true);
        }
        else
        {
            winIcon.SetActive(false);
        }

        // avatarId -1 marks an empty slot, so the bar and the backing are hidden whatever the
        // health value is.
        if (avatarId == -1)
        {
            healthBarObject.SetActive(false);
            if (nameBackLight != null)
            {
                nameBackLight.SetActive(false);
            }
        }
        else
        {
            if (!isAreTournamentWinner)
            {
                healthBarObject.SetActive(true);
            }
            else
            {
                healthBarObject.SetActive(false);
            }

            if (nameBackLight != null)
            {
                nameBackLight.SetActive(true);
            }
        }

        // A win mark and a lose mark both dim the entry, so finished contestants fade next to
        // those still playing.
        if (isNeedShowLoseIcon || isNeedShowWinIcon)
        {
            MakePlayerTransparent(0.5f);
        }
        else
        {
            MakePlayerTransparent(1f);
        }
    }
    /// <summary>
    /// Sets alpha on every renderer under the avatar, on the name label and on every bar renderer.
    /// Reading renderer.material gives each renderer its own material instance, so entries fade
    /// independently.
    /// </summary>
    public void MakePlayerTransparent(float newAlpha)
    {
        Renderer[] renderersInChildren = avatarObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderersInChildren.Length; i++)
        {
            Color newColor = renderersInChildren[i].material.color;
            // A child named "Back" fades twice as much when dimmed, so 0.5 gives it 0.25, and it
            // returns to full alpha at 1.
            if (renderersInChildren[i].name != "Back")
            {
                newColor.a = newAlpha;
            }
            else
            {
                if (newAlpha < 1f)
                {
                    newColor.a = newAlpha * 0.5f;
                }
                else
                {
                    newColor.a = newAlpha;
                }
            }
            renderersInChildren[i].material.color = newColor;
        }

        playerNameMesh.color = MainMenu.GetBrownColor(newAlpha);

        Renderer[] healthRenderers = healthBarObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < healthRenderers.Length; i++)
        {
            // Bar parts are reset to white with the new alpha, which replaces any other tint they
            // had.
            healthRenderers[i].material.color = new Color(1f, 1f, 1f, newAlpha);
        }
    }

    /// <summary>
    /// Animation state shared between UpdateHealthBar, which sets it, and Update, which plays it
    /// over one second.
    /// </summary>
    private bool isNeedAnimateHealth;
    private int startHealthValue;
    private int endHealthValue;
    private float healthAnimateTimer;

    void Start()
    {
    }
    /// <summary>
    /// Runs only while an animation is pending, moving the fill width and the gloss position each
    /// frame until the timer reaches 1.
    /// </summary>
    void Update()
    {
        if (isNeedAnimateHealth && healthAnimateTimer < 1f)
        {
            healthAnimateTimer += Time.deltaTime;
            // Clamping to 1 makes the last frame land exactly on endHealthValue before the flag is
            // cleared.
            if(healthAnimateTimer > 1f)
            {
                healthAnimateTimer = 1f;
                isNeedAnimateHealth = false;
            }

            // Interpolates the health values, then converts to a ratio. From 2 to 4 at timer 0.5
            // gives 3, and that divided by maxPlayerHealth sets the width the same way as at build
            // time.
            float sliceValue = Mathf.Lerp(startHealthValue, endHealthValue, healthAnimateTimer) / BattleCatalog.maxPlayerHealth;

            hpTileObject.transform.localScale = new Vector3(86.4f * sliceValue, 1f, 1f);
            hpGlossObject.transform.localPosition = new Vector3(-0.4f + 0.8f * sliceValue, -0.005f, -0.2f);
        }
    }
}
