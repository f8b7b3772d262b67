/*
 * Edits the player's profile: it shows the avatar and crown for the player's level, lets the name
 * be typed and checked, and opens the avatar, colors and flags menus. A blinking caret image is
 * drawn after the typed text while the field is unfocused. When hiding finishes, the gender
 * handler is removed, character info is sent with the response ignored, and chat user data is
 * sent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileConfigLayer : BaseLayer
{
	private const int NAME_CHARACTER_LIMIT = 10;

    
    public AvatarComponent avatarComponent;
    public CrownComponent crownComponent;
	
    public InputField inputField;
    public Image image_caret;

    private float tm_caret_blink;
	

    public RawImageUV[] imageForResize;

    #region BaseLayer

    protected override void OnResize()
    {
        if (imageForResize != null)
        {
            for (int i = 0; i < imageForResize.Length; i++)
            {
                imageForResize[i].GetImageSize();
            }
        }
    }
	
	protected override void Init()
	{
		inputField.onValueChanged.AddListener(delegate(string val){

            // Cuts the input while typing, so pasting 14 characters leaves the first 10.
            if(val.Length > NAME_CHARACTER_LIMIT)
            {
                inputField.text = inputField.text.Substring(0, NAME_CHARACTER_LIMIT);
            }

        });
	}
	
	protected override void OnShow()
	{

	    avatarComponent.titleId = PlayerData.preferences.level;
	    avatarComponent.avatarData = PlayerData.preferences.avatarData;
		avatarComponent.UpdateImages();

	    crownComponent.titleId = PlayerData.preferences.level;
	    crownComponent.UpdateImages();
		
		inputField.text = PlayerData.preferences.playerName;
		
        PlayerData.preferences.onChangeGenderAction += OnChangeGender;

        // Called here so the imageForResize entries measure themselves each time the layer opens.
        OnResize();
	}

	protected override void OnFinishHiding() 
	{
        PlayerData.preferences.onChangeGenderAction -= OnChangeGender;
		PlayerData.preferences.SendCharacterInfo(new ServerResponseDelegate(delegate(string response) { }));
        ChatManager.SendUserData(null);
	}

    #endregion
	
	public void OnAvatarClick()
	{	
		BaseMenu.Show<ProfileConfigAvatarMenu>();
	}

    public void OnPaintEquipClick()
    {
        BaseMenu.Show<ProfileConfigColorsMenu>();
    }

    public void OnChangeFlagClick()
    {   
        BaseMenu.Show<ProfileConfigFlagsMenu>();
    }


    public void OnChangeGender()
    {
        avatarComponent.avatarData = PlayerData.preferences.avatarData;
        avatarComponent.UpdateImages();
    }
    
    public void OnEditNameComplete()
    {
         if(inputField.text.Length > NAME_CHARACTER_LIMIT)
        {
            inputField.text = inputField.text.Substring(0, NAME_CHARACTER_LIMIT);
        }

        // Empty text, or exactly one, two or three spaces, restores the stored name and returns
        // without updating the miniflag. Any other text is saved, and the profileSettings guide
        // entry is set to 9.
        if (inputField.text == string.Empty || inputField.text == " " || inputField.text == "  " || inputField.text == "   ")
        {
            inputField.text = PlayerData.preferences.playerName;
            return;
        }
        else
        {
            PlayerData.preferences.playerName = inputField.text;
            PlayerData.preferences.guides["profileSettings"] = 9;	
        }
    
        PlayerModelLayer.instance.miniflag.playerName = PlayerData.preferences.playerName;
        PlayerModelLayer.instance.miniflag.UpdateContent();
    }

    void Update()
    {
        // The timer wraps every second, and the caret shows during the first half of each cycle
        // only while the field is unfocused, so at 0.7 s it is hidden. It sits 18 units right of
        // the text's preferred width, so 100 units of text puts it at x = 118.
        tm_caret_blink += Time.deltaTime;
        if (tm_caret_blink > 1.0f)
        {
            tm_caret_blink -= 1.0f;
        }

        bool active     = tm_caret_blink < 0.5f && !inputField.isFocused;
        if (image_caret.gameObject.activeSelf != active)
        {
            image_caret.gameObject.SetActive(active);
        }

        float real_width = inputField.textComponent.preferredWidth;
        image_caret.rectTransform.anchoredPosition = new Vector2(18 + real_width, 0);
    }
}
