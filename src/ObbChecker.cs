/*
 * Shows a splash screen with a sprite-built progress bar and decides when the game may move on to
 * LoaderScene. When the expansion plugin is enabled, Start checks the expansion files. If they
 * exist the scene loads at once; otherwise a download starts, its state and progress callbacks
 * drive the bar, and completion rechecks the files before loading. Update separately follows
 * streamed-level progress while isStreamLoadingInProgress is set.
 */
using UnityEngine;
using System.Globalization;

public class ObbChecker : MonoBehaviour
{
    public Material black;
    public Material splashMaterial;
    public Material whiteMaterial;
    public Material leftBorderMaterial;
    public Material tileBorderMaterial;
    public Material tileProgressMaterial;
    public Material lighProgressMaterial;
    public Material backgroundMaterial;

    public GameObject splashObject;
    public GameObject progressBar;
    public GameObject tileProgress;
    public GameObject lightProgress;
    public TextMesh stateDescriptionMesh;
    public Font smallFont;

    private const string StartGameScene = "LoaderScene";
    public bool isStreamLoadingInProgress = false;

    void Start()
    {
        Vector2 splashSize = SpriteCreator.GetSpriteSizeByMaterial(splashMaterial);
        // Both axes use the same ratio, so the splash keeps its aspect ratio while its width
        // becomes the real size returned for one unit.
        float ratio = SpriteCreator.getRealSizeX(1) / splashSize.x;
        splashObject = SpriteCreator.createTexturedSprite("Splash", splashSize * ratio, splashMaterial, false, new Vector2(0.5f, 0.5f));
        splashObject.layer = LayerMask.NameToLayer("Interface");
        progressBar = new GameObject("ProgressBar");
        progressBar.transform.localPosition = new Vector3(0, -3.5f, -0.1f);

        // Bar layout in local x: the background is 8.2 wide and centred, the borders are pinned
        // outward at -4 and +4, and the track is 8.0 wide from -4 to +4.
        GameObject background = SpriteCreator.createTexturedSprite("Background", new Vector2(8.2f, SpriteCreator.GetSpriteSizeByMaterial(backgroundMaterial).y), backgroundMaterial, false, new Vector2(0.5f, 0.5f));
        background.transform.parent = progressBar.transform;
        background.transform.localPosition = new Vector3(0, 0, 0);
        background.layer = LayerMask.NameToLayer("Interface");

        GameObject leftBorder = SpriteCreator.createTexturedSprite("LeftBorder", SpriteCreator.GetSpriteSizeByMaterial(leftBorderMaterial), leftBorderMaterial, false, new Vector2(1.0f, 0.5f));
        leftBorder.transform.parent = progressBar.transform;
        leftBorder.transform.localPosition = new Vector3(-4.0f, 0, -0.3f);
        leftBorder.layer = LayerMask.NameToLayer("Interface");

        GameObject rightBorder = SpriteCreator.createTexturedSprite("RightBorder", SpriteCreator.GetSpriteSizeByMaterial(leftBorderMaterial), leftBorderMaterial, false, new Vector2(0.0f, 0.5f), false, true);
        rightBorder.transform.parent = progressBar.transform;
        rightBorder.transform.localPosition = new Vector3(4.0f, 0, -0.3f);
        rightBorder.layer = LayerMask.NameToLayer("Interface");

        GameObject tileBorder = SpriteCreator.createTexturedSprite("TileBorder", new Vector2(8.0f, SpriteCreator.GetSpriteSizeByMaterial(tileBorderMaterial).y), tileBorderMaterial, false, new Vector2(0.0f, 0.5f));
        tileBorder.transform.parent = progressBar.transform;
        tileBorder.transform.localPosition = new Vector3(-4.0f, 0, -0.3f);
        tileBorder.layer = LayerMask.NameToLayer("Interface");

        // The fill is anchored at its left edge, so scaling x from 0 to 1 grows it from -4.075
        // rightward to +4.075. The light sprite is anchored at its right edge and tracks the end
        // of the fill.
        tileProgress = SpriteCreator.createTexturedSprite("TileProgress", new Vector2(8.15f, SpriteCreator.GetSpriteSizeByMaterial(tileProgressMaterial).y), tileProgressMaterial, false, new Vector2(0.0f, 0.5f));
        tileProgress.transform.parent = progressBar.transform;
        tileProgress.transform.localPosition = new Vector3(-4.075f, 0.01f, -0.1f);
        tileProgress.layer = LayerMask.NameToLayer("Interface");

        lightProgress = SpriteCreator.createTexturedSprite("LightProgress", SpriteCreator.GetSpriteSizeByMaterial(lighProgressMaterial), lighProgressMaterial, false, new Vector2(1.0f, 0.5f));
        lightProgress.transform.parent = progressBar.transform;
        lightProgress.transform.localPosition = new Vector3(4.075f, 0.01f, -0.2f);
        lightProgress.layer = LayerMask.NameToLayer("Interface");

        stateDescriptionMesh = SpriteCreator.createTextLabel("State description", string.Empty, 0.18f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white).GetComponent<TextMesh>();
        stateDescriptionMesh.transform.localPosition = new Vector3(0, -4.5f, -0.1f);
        stateDescriptionMesh.gameObject.layer = LayerMask.NameToLayer("Interface");

        // check obb files.
        if (PluginParameters.pluginParameters.enabledPlugins[(int)PluginParameters.ComponentNames.OBBExpansionComponent])
        {
            // If the files are present, the bar is hidden and the start scene loads. If they are
            // missing, the download starts with this class's two handlers and the bar resets to
            // empty.
            OBBExpansionComponent.IsExpansionFilesExist(true, false, (bool isObbExist) =>
            {

                if (isObbExist)
                {

                    progressBar.SetActive(false);

                    Application.LoadLevel(StartGameScene);
                }
                else
                {
                    Debug.Log("Obb out");
                    OBBExpansionComponent.StartDowloanig(OnDownloadStateChanged, OnDownloadProgressUpdated);

                    UpdateProgressBar(0);
                }

            }, true);
        }
        else
        {
            // With the expansion plugin disabled, no check is made and the start scene loads
            // immediately.
            progressBar.SetActive(false);
            Application.LoadLevel(StartGameScene);
        }
    }
	
    public void OnDownloadStateChanged(OBBExpansionComponent.DownloadingStates newState, string stateDescription)
    {
        stateDescriptionMesh.text = stateDescription;

        // Relies on the enum's numeric order: every state from PausedNetworkUnavailable through
        // PausedSDKVersion, inclusive, counts as paused and is only logged.
        if ((int)newState >= (int)OBBExpansionComponent.DownloadingStates.PausedNetworkUnavailable && (int)newState <= (int)OBBExpansionComponent.DownloadingStates.PausedSDKVersion)
        {
            Debug.Log("Download paused");
        }
        else if ((int)newState == (int)OBBExpansionComponent.DownloadingStates.Completed)
        {

            // Hide progress bar.
            stateDescriptionMesh.text = string.Empty;
            progressBar.SetActive(false);

            // The files are checked again after completion. On failure the screen stays up without
            // the bar and only logs.
            OBBExpansionComponent.IsExpansionFilesExist(true, false, (bool isExist) =>
            {
                if (isExist)
                {
                    Application.LoadLevel(StartGameScene);
                }
                else
                {
                    Debug.Log("Obb checksum error");
                }
            }, true);
        }
    }

    public void OnDownloadProgressUpdated(string downloadSpeed, string timeRemaining, string progress, string downloadedBytes, string allBytes)
    {
        // The byte counts arrive as strings and are parsed with invariant culture, so '.' is the
        // decimal separator whatever the device locale; "250" of "1000" gives 0.25. The other
        // three strings are not used.
        float currentProgress = float.Parse(downloadedBytes, CultureInfo.InvariantCulture.NumberFormat);
        float maxProgress = float.Parse(allBytes, CultureInfo.InvariantCulture.NumberFormat);

        UpdateProgressBar(currentProgress / maxProgress);
    }

    /// <summary>
    /// Expects a fraction from 0 to 1. For 0.25 the fill is 8.15 × 0.25 = 2.0375 wide from -4.075,
    /// so it ends at -2.0375. The light moves to 4.075 - 8.15 × 0.75 = -2.0375, the same point.
    /// </summary>
    public void UpdateProgressBar(float newValue)
    {
        tileProgress.transform.localScale = new Vector3(newValue, 1, 1);
        lightProgress.transform.localPosition = new Vector3(4.075f - 8.15f * (1.0f - newValue), 0.01f, -0.2f);
    }
    
    void Update()
    {
        if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.FBPayments)
        {
            FacebookComponent.UpdateFBFrameAutoresize();
        }
              
        // The bar follows LoaderScene's stream progress, and the scene loads only once levels 1
        // through levelCount - 2 can all be loaded; until then the method returns early each
        // frame.
        if (isStreamLoadingInProgress == true)
        {
            UpdateProgressBar(Application.GetStreamProgressForLevel(StartGameScene));
            
            for (int i = 1; i < Application.levelCount - 1; i++)
            {
                if (Application.CanStreamedLevelBeLoaded(i) == false)
                {
                    return;
                }
            }
            
            // Cleared before loading so that the load is issued only once.
            isStreamLoadingInProgress = false;
            Application.LoadLevel(StartGameScene);
        }
    }
}
