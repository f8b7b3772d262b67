/*
 * Builds one row of a result screen: a description label on the left with a half-transparent
 * backing and a coloured result label on the right, both placed by aspect ratio. HideLabels makes
 * both labels transparent. StartShowAnimation then fades in and pulses the description, then the
 * result, and finally calls an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultRow : MonoBehaviour
{
    public delegate void OnCompleteShowingDelegate();

    private TextMesh descriptionLabel;
    private Transform descriptionLabelTransform = null;
    /// <summary>
    /// Colours are kept in fields because TextMesh.color returns a copy; alpha is changed here and
    /// the whole colour written back.
    /// </summary>
    private Color descriptionColor;

    private TextMesh resultLabelText;
    private Transform resultLabelTextTransform = null;
    private Color resultColor;

    public bool isLabelHidden = false;

    public static ResultRow CreateResultRow(string labelText, string resultText, Color resultColor, int rowIndex)
    {
        GameObject obj = new GameObject("BatleResultRow" + rowIndex.ToString());
        ResultRow row = obj.AddComponent<ResultRow>();
        GameObject background = null;

        // Description.
        row.descriptionColor = MainMenu.GetBrownColor(1f);
        GameObject labelObject = SpriteCreator.createTextLabel("LabelName", labelText, 0.112f, TextAnchor.MiddleLeft, TextAlignment.Center, row.descriptionColor);
        // The callback destroys any backing made by an earlier call before creating a new one, so
        // repeated layout leaves only one backing behind the label.
        ZeroLevelMenu.SetParentAndPosition(obj, labelObject, (Transform transform) =>
            {
                if (background != null)
                {
                    Destroy(background);
                }

                // The backing is parented to the row at its origin, not to the label, so it stays
                // centred while the label moves.
                background = SpriteCreator.CreateSpriteFromAtlas("LeftBackgound", "Atlases/Interface2", "back_light.png", new Vector3(0.5f, 0.5f), 1f, false, false, SpriteCreator.getRealSizeX(0.6666f) - 0.2f, 0.48000002f);

                background.transform.parent = transform.parent;
                background.transform.localPosition = Vector3.zero;
                background.layer = LayerMask.NameToLayer("Interface");
                background.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0.5f);

                // X scales with aspect relative to 4:3: at 1.3333 the label sits at -3.95, and at
                // 16:9 (about 1.7777) at about -5.27.
                transform.localPosition = new Vector3(-3.95f * SpriteCreator.GetLimitedAspect() / 1.3333f, -0.05f, -0.1f);
            });
        
        row.descriptionLabelTransform = labelObject.transform;
        row.descriptionLabel = labelObject.GetComponent<TextMesh>();

        // Result.
        row.resultColor = resultColor;
        GameObject resultTextLabel = SpriteCreator.createTextLabel("ResultText", resultText, 0.14400001f, TextAnchor.MiddleLeft, TextAlignment.Center, row.resultColor);
        // Same scaling on the right: x = 2 at 4:3, about 2.67 at 16:9.
        ZeroLevelMenu.SetParentAndPosition(obj, resultTextLabel, new Vector3(2f * SpriteCreator.GetLimitedAspect() / 1.3333f, -0.05f, -0.1f));
        row.resultLabelTextTransform = resultTextLabel.transform;
        row.resultLabelText = resultTextLabel.GetComponent<TextMesh>();

        return row;
    }

    public string ResultLabelText
    {
        get
        {
            return resultLabelText.text;
        }
        set
        {
            resultLabelText.text = value;
        }
    }

    public Transform ResultLabelTransform
    {
        get
        {
            return resultLabelTextTransform;
        }
    }

    /// <summary>
    /// Only alpha is cleared, so StartShowAnimation can fade the original colours back in.
    /// </summary>
    public void HideLabels()
    {
        isLabelHidden = true;
        descriptionColor.a = 0f;
        descriptionLabel.color = descriptionColor;
        resultColor.a = 0f;
        resultLabelText.color = resultColor;
    }

    public void StartShowAnimation(ResultAction resultDelegate = null)
    {
        isLabelHidden = false;

        // Two 0.5 stages run one after the other: the description first, then, from the first
        // stage's end callback, the result. resultDelegate runs only after both.
        Timer.Add(0.5f, delegate(float lerpValue)
        {
            if (descriptionLabelTransform != null && descriptionLabel != null)
            {
                // Scale peaks at 1.1 when lerpValue is 0.5, because sin(PI/2) = 1, and falls back
                // to 1 at the end while alpha rises from 0 to 1.
                float scale = 1f + Mathf.Sin(lerpValue * Mathf.PI) * 0.1f;
                descriptionLabelTransform.localScale = Vector3.one * scale;
                descriptionColor.a = lerpValue;
                descriptionLabel.color = descriptionColor;
            }

        }, delegate
        {
            Timer.Add(0.5f, delegate(float lerpValue2)
            {
                if (descriptionLabelTransform != null && descriptionLabel != null)
                {
                    float scale = 1f + Mathf.Sin(lerpValue2 * Mathf.PI) * 0.1f;
                    resultLabelTextTransform.localScale = Vector3.one * scale;
                    resultColor.a = lerpValue2;
                    resultLabelText.color = resultColor;
                }
            }, delegate
            {
                if (resultDelegate != null)
                {
                    resultDelegate();
                }
            });
        });
    }

    void Start()
    {

    }

    void Update()
    {
    }
}
