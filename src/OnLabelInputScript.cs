/*
 * Turns a clickable area into a one-line text field and keeps the typed text in sync with what the
 * field shows. CreateInput builds the label, the button and the cursor, and clicking the button
 * starts input and opens UniversalKeyboard. While input is on, Update blinks the cursor. On
 * Windows and macOS players and editors it reads keystrokes from Input.inputString; on other
 * platforms it copies the text from the on-screen keyboard. Every added or removed character goes
 * through OnAddSymbol or OnDeleteSymbol. These scroll the visible part of the text so it fits
 * textFieldWidth and move the cursor to its end. Enter, or the keyboard closing, hands the full
 * text to OnInputComplete.
 */
using UnityEngine;
using System;

class OnLabelInputScript : MonoBehaviour
{
    /// <summary>
    /// Most characters allText may hold; both input paths cut or refuse anything beyond it.
    /// </summary>
    public int MESSAGE_LIMIT = 100;
    public string typedText = string.Empty;
    /// <summary>
    /// The full entered text, whereas visibleText may show only its tail, starting at
    /// visibleOffset.
    /// </summary>
    public string allText = string.Empty;
    /// <summary>
    /// Called with allText when input ends by Enter, ProcessEnterPressed or the on-screen keyboard
    /// closing.
    /// </summary>
    public Action<string> OnInputComplete;
    private GameObject textLabel;
    private TextMesh defaultText;
    /// <summary>
    /// Placeholder shown while the field is empty and not being edited; it stays null unless
    /// CreateDefaultMessage runs.
    /// </summary>
    private string defaultMessage;
    public TextMesh visibleText = null;
    public GameObject inputCursor = null;
    public bool isTextInputNow = false;
    private float cursorTimer = 0;

    /// <summary>
    /// Width, in the same units as the renderer bounds, that the visible text must fit into; the
    /// scroll code keeps 0.1 less than this as the real limit.
    /// </summary>
    private float textFieldWidth = 7f;
    /// <summary>
    /// Index in allText of the first shown character; it grows as text overflows to the left.
    /// </summary>
    private int visibleOffset = 0;

    private UniversalKeyboard screenKeyboard = null;
    /// <summary>
    /// Adds the component to parent and puts the label's left edge at -size.x/2, so text starts at
    /// the left of a size-wide button centred on parent. The cursor becomes a child of the label,
    /// so its later local positions are measured from the text start.
    /// </summary>
    public static OnLabelInputScript CreateInput(GameObject parent, Vector2 size, Action<string> _onInputComplete)
    {
        OnLabelInputScript script = parent.AddComponent<OnLabelInputScript>();
        script.OnInputComplete = _onInputComplete;

        script.textLabel = SpriteCreator.createTextLabel("TextLabel", string.Empty, 0.15f, TextAnchor.MiddleLeft, TextAlignment.Left, Color.black, SpriteCreator.ArialFont);
        ZeroLevelMenu.SetParentAndPosition(parent, script.textLabel, new Vector3(-size.x * 0.5f, 0f, -0.2f));

        GameObject buttonObject = new GameObject("InputButton");
        ZeroLevelMenu.SetParentAndPosition(parent, buttonObject, Vector3.zero);

        MouseInput.MakeButton(buttonObject, size.x, size.y, script.OnInputLabelPressed);

        script.visibleText = script.textLabel.GetComponent<TextMesh>();

        script.inputCursor = SpriteCreator.createTexturedSprite("Cursour", new Vector2(0.14f, 0.6f), Resources.Load("Interface/Materials/curseur") as Material, false, new Vector2(0.5f, 0.5f), false, false);
        ZeroLevelMenu.SetParentAndPosition(script.textLabel, script.inputCursor.gameObject, new Vector3(0, 10, 0));
        script.inputCursor.GetComponent<Renderer>().material.color = Color.black;

        return script;
    }

    void Awake()
    {
    }

    /// <summary>
    /// Placeholder text is drawn in its own label; Update blanks it whenever there is text or input
    /// is active.
    /// </summary>
    public void CreateDefaultMessage(string message, Vector3 localPos = default(Vector3))
    {
        defaultMessage = message;
        defaultText = SpriteCreator.createTextLabel("DefaultMessage", defaultMessage, 0.12f, TextAnchor.MiddleLeft, TextAlignment.Left, MainMenu.GetBrownColor(1f)).GetComponent<TextMesh>();
        ZeroLevelMenu.SetParentAndPosition(gameObject, defaultText.gameObject, localPos);
    }

    public void OnInputLabelPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // Input starts only on button release. The cursor is placed at the width of the text
        // already shown, so editing continues at the end.
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            isTextInputNow = true;

            inputCursor.transform.localPosition = new Vector3(visibleText.GetComponent<Renderer>().bounds.size.x, -0.015f, -0.5f);

            // The keyboard starts with allText. On non-desktop platforms Update copies its text
            // back, so existing text is kept rather than replaced.
            screenKeyboard = UniversalKeyboard.Open(allText);
        }
    }


    void Update()
    {
        if (!isTextInputNow)
        {
            return;
        }

        if (isTextInputNow)
        {
            cursorTimer += Time.deltaTime;

            // Blinks at two phases per second. For example cursorTimer 0.7 gives (int)1.4 = 1,
            // which is odd, so the cursor shows; 1.2 gives 2, even, so it hides.
            if (((int)(cursorTimer * 2f)) % 2 != 0)
            {
                inputCursor.SetActive(true);
            }
            else
            {
                inputCursor.SetActive(false);
            }
        }
        // Platforms with a physical keyboard read typed characters each frame; all others go
        // through the on-screen keyboard branch below.
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.OSXEditor)
        {
            if (visibleText != null && isTextInputNow == true)
            {
                char c;
                // Input.inputString holds the characters typed since the last frame, processed in
                // order, so a backspace only removes what comes before it.
                foreach (char c1 in Input.inputString)
                {
                    c = c1;
                    if (c == "\b"[0])
                    {
                        // Backspace on empty text does nothing, so Substring never gets a negative
                        // length.
                        if (allText.Length != 0)
                        {
                            allText = allText.Substring(0, allText.Length - 1);
                            OnDeleteSymbol();
                        }
                    }
                    else
                    {
                        if ((c == "\n"[0]) || (c == "\r"[0]))
                        {
                            // Enter ends input at once. The break drops any characters typed after
                            // it in the same frame.
                            ProcessEnterPressed();
                            break;
                        }
                        else if (c > 31 && c < 0xf6e0 && allText.Length < MESSAGE_LIMIT)
                        {
                            // Control characters (31 and below), characters from 0xf6e0 up and
                            // anything past MESSAGE_LIMIT are skipped silently.
                            allText += c;
                            OnAddSymbol();
                        }
                    }

                }

            }
        }
        else if (screenKeyboard != null)
        {
            // Keeps the old text so the length change below decides whether to scroll forward or
            // back.
            string cachedText = allText;
            if (screenKeyboard.text.Length <= MESSAGE_LIMIT)
            {
                allText = screenKeyboard.text;
            }
            else
            {
                // The keyboard may hold more than the limit, so only the first MESSAGE_LIMIT
                // characters are taken.
                allText = screenKeyboard.text.Substring(0, MESSAGE_LIMIT);

                if (Application.platform == RuntimePlatform.WP8Player ||
                    Application.platform == RuntimePlatform.WSAPlayerARM ||
                    Application.platform == RuntimePlatform.WSAPlayerX64 ||
                    Application.platform == RuntimePlatform.WSAPlayerX86)
                {
                    // On these platforms the keyboard is opened again with the cut text, so what
                    // it shows matches allText.
                    screenKeyboard = UniversalKeyboard.Open(allText);
                }
            }
            // Only the length difference counts: a same-length change (one character replaced)
            // calls neither handler.
            if (cachedText.Length < allText.Length)
            {
                OnAddSymbol();
            }
            else if (cachedText.Length > allText.Length)
            {
                OnDeleteSymbol();
            }
            // When the keyboard reports done, input ends, the text is handed over, and the
            // keyboard reference is dropped so this branch stops polling.
            if (screenKeyboard.done == true)
            {
                this.isTextInputNow = false;
                inputCursor.SetActive(false);
                OnInputComplete(this.allText);
                this.screenKeyboard = null;
            }
        }
        if (defaultText != null)
        {
            // Placeholder shows only when the text is empty and the field is not being edited.
            defaultText.text = (!string.IsNullOrEmpty(allText) || isTextInputNow) ? string.Empty : defaultMessage;
        }
    }
    /// <summary>
    /// Public so Enter can be triggered from outside. Marking the keyboard done lets its own
    /// closing logic see the field has finished.
    /// </summary>
    public void ProcessEnterPressed()
    {
        isTextInputNow = false;
        inputCursor.SetActive(false);
        OnInputComplete(allText);
        if (this.screenKeyboard != null)
        {
            this.screenKeyboard.done = true;
        }
    }
    private void OnDeleteSymbol()
    {
        // After a deletion visibleOffset may point past the end; clamping keeps Substring in
        // range.
        visibleOffset = Mathf.Min(visibleOffset, allText.Length);
        visibleText.text = allText.Substring(visibleOffset, allText.Length - visibleOffset);

        if (visibleOffset > 0)
        {
            // Scrolls back one character at a time while the text is narrower than the limit,
            // refilling the field from the left. For example, with allText "abcdefg" and offset 3
            // it tries "cdefg". If that is wider than the limit it steps back to 3; it stops at
            // offset 0 in any case.
            while (visibleText.GetComponent<Renderer>().bounds.size.x < textFieldWidth - 0.1f)
            {
                visibleOffset--;
                visibleText.text = allText.Substring(visibleOffset, allText.Length - visibleOffset);
                if (visibleOffset == 0)
                {
                    break;
                }

                if (visibleText.GetComponent<Renderer>().bounds.size.x > textFieldWidth - 0.1f)
                {
                    visibleOffset++;
                    visibleText.text = allText.Substring(visibleOffset, allText.Length - visibleOffset);
                    break;
                }
            }
        }

        // Cursor goes to the right edge of the rendered text, that is, after the last visible
        // character.
        inputCursor.transform.localPosition = new Vector3(visibleText.GetComponent<Renderer>().bounds.size.x, -0.015f, -0.5f);
    }

    private void OnAddSymbol()
    {
        // Redraws from the current offset first, so only the new character's width can push the
        // text over the limit.
        visibleText.text = allText.Substring(visibleOffset, allText.Length - visibleOffset);

        // Drops leading characters one at a time until the text fits within textFieldWidth - 0.1,
        // so the newest characters always stay in view.
        while (visibleText.GetComponent<Renderer>().bounds.size.x > textFieldWidth - 0.1f)
        {
            visibleOffset++;
            Debug.Log("visibleOffset:" + visibleOffset + " alltext:" + allText.Length);
            visibleText.text = allText.Substring(visibleOffset, allText.Length - visibleOffset);
        }

        inputCursor.transform.localPosition = new Vector3(visibleText.GetComponent<Renderer>().bounds.size.x, -0.015f, -0.5f);
    }
}
