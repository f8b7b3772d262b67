/*
 * Shows a three-answer questionary, records the one chosen answer and sends it to the server.
 * AttachQuestionary builds the interface on demand and attaches it. CreateQuestion makes each
 * numbered row with its checkbox, and OnCheckboxClick reads the answer index from the checkbox's
 * name and clears the other checkboxes. currentSelectedCheckbox holds the choice: -1 means none, 1
 * to 3 are answers, and 0 is set on close or back. OnOkClick runs from the OK button, the close
 * button or back; it saves that the questionary was shown, posts the answer and detaches both the
 * questionary and the promo menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestionaryMenu : MonoBehaviour 
{
    /// <summary>
    /// Checkboxes in question order, so index i holds answer i+1; the list is filled when the
    /// questionary is built.
    /// </summary>
    public static List<Checkbox> checkBoxes = new List<Checkbox>();
    /// <summary>
    /// Stays -1 until an answer is picked, and OnOkClick ignores the press while it is -1.
    /// </summary>
    public static int currentSelectedCheckbox = -1;

    public static void AttachQuestionary(int questionaryId)
    {
        // The promo menu is shown together with the questionary, and OnOkClick detaches the two
        // together.
        FacebookPromoMenu.ShowFacebookPromoMenu(false, true);

        // Builds the interface only when MenuProcessor does not already hold it, so the checkbox
        // list is filled once per build.
        if (MenuProcessor.GetInterface("Questionary"+questionaryId) == null)
        {
            CreateQuestionary1();
        }

        // Attaches at a position equal to the current count of attached interfaces.
        MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, "Questionary" + questionaryId, false);
    }

    public static void CreateQuestionary1()
    {
        GameObject questionaryObject = MenuProcessor.GetInterface("Questionary1");
        if (questionaryObject == null)
        {
            questionaryObject = new GameObject("Questionary1");

            GameObject title = SpriteCreator.createTextLabel("MenuTitle", Localizations.GetString(Localizations.StringsEnum.QuestionaryMenuTitle), 0.19f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);
            title.transform.parent = questionaryObject.transform;
            title.transform.localPosition = new Vector3(-3f, 3.68f, -0.1f);

            // The same text in black, 0.03 higher and at depth -0.05 behind the title's -0.1, so
            // it shows as a drop shadow.
            GameObject shadow = SpriteCreator.createTextLabel("MenuTitleShadow", Localizations.GetString(Localizations.StringsEnum.QuestionaryMenuTitle), 0.19f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.black);
            shadow.transform.parent = questionaryObject.transform;
            shadow.transform.localPosition = new Vector3(-3f, 3.71f, -0.05f);

            GameObject questionHeader = SpriteCreator.createTextLabel("QuestionTitle", Localizations.GetString(Localizations.StringsEnum.QuestionaryQuestionTitle), 0.17f, TextAnchor.UpperLeft, TextAlignment.Left, new Color(27f / 255, 112f / 255, 0f));
            questionHeader.transform.parent = questionaryObject.transform;
            questionHeader.transform.localPosition = new Vector3(-5.67f, 2.75f, -0.1f);
            questionHeader.GetComponent<TextMesh>().lineSpacing = 0.75f;

            // A white copy 0.02 lower and behind the green header, serving as its shadow.
            GameObject questionHeaderShadow = SpriteCreator.createTextLabel("QuestionTitleShadow", Localizations.GetString(Localizations.StringsEnum.QuestionaryQuestionTitle), 0.17f, TextAnchor.UpperLeft, TextAlignment.Left, Color.white);
            questionHeaderShadow.transform.parent = questionaryObject.transform;
            questionHeaderShadow.transform.localPosition = new Vector3(-5.67f, 2.73f, -0.05f);
            questionHeaderShadow.GetComponent<TextMesh>().lineSpacing = 0.75f;

            GameObject question1 = CreateQuestion(1, Localizations.GetString(Localizations.StringsEnum.QuestionaryAnswer1), OnCheckboxClick);
            question1.transform.parent = questionaryObject.transform;
            question1.transform.localPosition = new Vector3(-5.4f, 0.83f, -0.1f);
            // Keeps the Checkbox component made inside the row so that OnMenuShowing and
            // OnCheckboxClick can clear it.
            checkBoxes.Add(question1.GetComponentInChildren<Checkbox>());

            // Separator: the sprite is turned 90 degrees about z and stretched 7 times along its
            // local y, which after the turn lies horizontally between the first and second
            // answers.
            GameObject band = SpriteCreator.CreateSpriteFromAtlas("Band1", "Atlases/Interface2", "band.png", 1f);
            band.transform.parent = questionaryObject.transform;
            band.transform.localPosition = new Vector3(-3f, 0.21f, -0.1f);
            band.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            band.transform.localScale = new Vector3(1f, 7f, 1f);

            GameObject question2 = CreateQuestion(2, Localizations.GetString(Localizations.StringsEnum.QuestionaryAnswer2), OnCheckboxClick);
            question2.transform.parent = questionaryObject.transform;
            question2.transform.localPosition = new Vector3(-5.4f, -0.328f, -0.1f);
            checkBoxes.Add(question2.GetComponentInChildren<Checkbox>());

            band = SpriteCreator.CreateSpriteFromAtlas("Band2", "Atlases/Interface2", "band.png", 1f);
            band.transform.parent = questionaryObject.transform;
            band.transform.localPosition = new Vector3(-3f, -1.12f, -0.1f);
            band.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            band.transform.localScale = new Vector3(1f, 7f, 1f);

            GameObject question3 = CreateQuestion(3, Localizations.GetString(Localizations.StringsEnum.QuestionaryAnswer3), OnCheckboxClick);
            question3.transform.parent = questionaryObject.transform;
            question3.transform.localPosition = new Vector3(-5.4f, -1.58f, -0.1f);
            checkBoxes.Add(question3.GetComponentInChildren<Checkbox>());

            GameObject confirmButton = SpriteCreator.CreateSpriteFromAtlas("ConfirmQuestionary", "Atlases/Interface2", "button_long.png", 1f);
            confirmButton.transform.parent = questionaryObject.transform;
            confirmButton.transform.localPosition = new Vector3(-3f, -2.86f, -0.3f);

            GameObject confirmLabel = SpriteCreator.createTextLabel("Label", "OK", 0.14f, TextAnchor.MiddleCenter, TextAlignment.Center, new Color32(255, 235, 4, 255));

            confirmLabel.transform.parent = confirmButton.transform;
            confirmLabel.transform.localPosition = new Vector3(0f, -0.05f, -0.2f);

            GameObject confirmButtonActive = SpriteCreator.CreateSpriteFromAtlas("ActivePart", "Atlases/Interface2", "button_small_active.png", 1f);
            confirmButtonActive.transform.parent = confirmButton.transform;
            confirmButtonActive.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            // Widened 2.8 times so the active highlight covers the long button.
            confirmButtonActive.transform.localScale = new Vector3(2.8f, 1f, 1f);

            // OnOkClick handles the press and does nothing until an answer has been picked.
            ButtonScript.MakeButton(confirmButton, new GameObject[] { }, new GameObject[] { confirmButtonActive }, OnOkClick, 1f, 1f, false);

            GameObject closeButton = MainMenu.CreateSmallButton("ButtonCloseQuestionary", "close.png", OnCloseClick,false);

            closeButton.transform.parent = questionaryObject.transform;
            OnResize.AddTrackedObject(closeButton.transform, (Transform objectTransform) =>
            {
                // Set in world space, so the close button sits at the right edge of the screen and
                // 0.1 in front of its parent's depth.
                objectTransform.position = new Vector3(SpriteCreator.getRealXCoordinate(1) - SpriteCreator.getTrueRealSizeX(0.045f), 3.5f+0.6f, objectTransform.parent.position.z - 0.1f);
            });

            // Registered with its showing, hiding and back handlers; the object stays hidden until
            // MenuProcessor attaches it.
            MenuProcessor.RegisterInterface(questionaryObject, OnMenuShowing, OnMenuHiding, OnBackPressed);
            questionaryObject.SetActive(false);
        }
    }

    public static void OnMenuShowing()
    {
        // Each showing starts with no answer chosen and every checkbox cleared.
        currentSelectedCheckbox = -1;
        for (int i = 0; i < checkBoxes.Count; i++)
        {
            checkBoxes[i].DeactivateCheck();
        }
    }

    public static void OnMenuHiding()
    {
    }

    public static void OnCloseClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
                OnBackPressed();
        }
        
    }

    public static void OnBackPressed()
    {
        // Closing or going back counts as answer 0, which passes the -1 check in OnOkClick. The
        // questionary is then still marked as shown, and the server receives answer_id 0.
        currentSelectedCheckbox = 0;
        OnOkClick(null, MouseInput.MouseState.ButtonUp);
    }

    public static void OnOkClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp && currentSelectedCheckbox != -1)
        {
            // The preference is saved before the server call, and the response callback does
            // nothing, so the stored flag does not depend on the reply.
            MainInterface.playerPreferences.isQuestionaryShowed = true;
            MainInterface.SavePreferences();
            // Sends the store type as its enum's integer value, the answer id and the client build
            // version, with keys and values passed as matching arrays.
            ServerOperations.CallUniversallCommand("questionary_answer", new string[] { "store_type", "answer_id", "client_build_version" }, new string[] { ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), currentSelectedCheckbox.ToString(), MainInterface.GetClientBuildVersion() },
            (string serverResponse) =>
            {
            });

            MenuProcessor.DetachInterface("Questionary1");
            MenuProcessor.DetachInterface("FacebookPromoMenu");
        }
    }

    public static void OnCheckboxClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            // Strips the 8-character "Checkbox" prefix that CreateQuestion puts in the checkbox
            // name, so "Checkbox2" becomes 2; the parsed value is 1-based.
            int clickedIndex = int.Parse(clickedObject.name.Remove(0, 8));
            currentSelectedCheckbox = clickedIndex;

            // Clears every checkbox except the clicked one, which is not touched here. Example:
            // clicking answer 2 clears list indices 0 and 2.
            for (int i = 0; i < checkBoxes.Count; i++)
            {
                if (clickedIndex != i+1)
                {
                    checkBoxes[i].DeactivateCheck();
                }
            }
        }
    }

    private static GameObject CreateQuestion(int questionIndex, string questionText, MouseInput.ButtonClickDelegate clickDelegate)
    {
        // The row root is named "Question" plus the index. Its number label sits at the origin,
        // the answer text just to the right and the checkbox at x 4.714.
        GameObject question = new GameObject("Question" + questionIndex);

        GameObject questionNumber = SpriteCreator.createTextLabel("Number", questionIndex + ".", 0.13f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
        questionNumber.transform.parent = question.transform;
        questionNumber.transform.localPosition = new Vector3(0f, 0f, 0f);

        GameObject questionTextLabel = SpriteCreator.createTextLabel("QuestionText", questionText, 0.13f, TextAnchor.UpperLeft, TextAlignment.Left, MainMenu.GetBrownColor());
        questionTextLabel.transform.parent = question.transform;
        questionTextLabel.transform.localPosition = new Vector3(0.27f, 0.24f, 0f);

        GameObject checkbox = Checkbox.CreateCheckbox("Checkbox" + questionIndex, clickDelegate);
        checkbox.transform.parent = question.transform;
        checkbox.transform.localPosition = new Vector3(4.714f, 0.05f, 0f);
        // Widens the checkbox collider to 5.5 and moves its center 2.25 to the left. It then spans
        // about -0.29 to 5.21 in row space, so a click on the answer text also hits the checkbox.
        BoxCollider cbColider = checkbox.GetComponentInChildren<BoxCollider>();
        cbColider.size = new Vector3(5.5f, 1f, 0.1f);
        cbColider.center = new Vector3(-2.25f, 0f, 0f);

        return question;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
