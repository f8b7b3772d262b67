/*
 * Creates and animates the victory label in the player's language. InitComponent loads a Russian
 * or "_en" prefab variant and hides every label it has. ShowWinLabel reveals the label for the
 * current language, plus a technical-win label when the battle says so. It scales them up from
 * zero over 0.3 s, then fires star particles at fixed points laid out per language.
 */
using UnityEngine;

public class WinLabelComponent : MonoBehaviour
{
    public RectTransform russianLabel;
    public RectTransform englishLabel;
	public RectTransform technicalWinLabel;

    /// <summary>
    /// The language label chosen in ShowWinLabel; the animation callback reads it on every tick.
    /// </summary>
    RectTransform usedTransform;

    public static WinLabelComponent InitComponent(RectTransform parentTransform)
    {
        string path = "Prefabs/Components/WinLabelComponent";
        // Any language other than Russian loads the "_en" prefab variant.
        if (Localizations.currentLanguage != BaseFunctions.SystemLanguages.Russian)
        {
            path += "_en";
        }
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        RectTransform rectTransform = go.transform as RectTransform;
        rectTransform.SetParent(parentTransform, false);
        WinLabelComponent component = go.GetComponent<WinLabelComponent>();
        // Null checks allow a prefab variant that lacks one of the two language labels; the
        // technical label has no such check.
        if (component.russianLabel != null)
        {
            component.russianLabel.gameObject.SetActive(false);
        }
        if (component.englishLabel != null)
        {
            component.englishLabel.gameObject.SetActive(false);
        }
		component.technicalWinLabel.gameObject.SetActive(false);

        return component;
    }

	public void ShowWinLabel()
	{
		if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
		{
			russianLabel.gameObject.SetActive(true);
			usedTransform = russianLabel.transform as RectTransform;
		}
		else
		{
			englishLabel.gameObject.SetActive(true);
			usedTransform = englishLabel.transform as RectTransform;
		}
		
		if (Battle.currentBattle.isTechnicalWin)
		{
			technicalWinLabel.gameObject.SetActive(true);
		}
		else
		{
			technicalWinLabel.gameObject.SetActive(false);
		}
		
		// Starts from zero so the first animation tick grows the label visibly from nothing to
		// full size.
		usedTransform.localScale = Vector3.zero;
		Timer.Add(0.3f, (float animationTime) =>
		{
			usedTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);
			// Re-checked on each tick; the technical label scales together with the language label
			// only when the battle was a technical win.
			if (Battle.currentBattle.isTechnicalWin)
			{
				technicalWinLabel.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);
			}
		}, () => 
		{
			// Stars start only after the 0.3 s scale animation finishes.
			this.ShowWinnerEffects();
		});
	}
	
	private void ShowWinnerEffects()
	{
		GameObject starEmitterObject = (GameObject)Instantiate(Resources.Load("Prefabs/star_emitter"));
		// The emitter object is destroyed 2 seconds after creation, whatever is still emitting.
		Destroy(starEmitterObject, 2);
		if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
		{
			// The Russian layout emits at ten fixed points with 4 as the second argument; the
			// other layout uses six points with 6.
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-5.536f, -2.49f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-3.995f, -2.689f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-2.714f, -2.49f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-1.529f, -2.715f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-0.435f, -2.485f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(0.739f, -2.714f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(2.213f, -2.714f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(3.597f, -2.714f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(4.631f, -2.714f, 0), 4, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(5.735f, -2.714f, 0), 4, 2, 1);
		}
		else
		{
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-2.409f, -2.5045f, 0), 6, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-1.086f, -2.5145f, 0), 6, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(-0.198f, -2.708f, 0), 6, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(0.986f, -2.715f, 0), 6, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(2.095f, -2.717f, 0), 6, 2, 1);
			starEmitterObject.GetComponent<EmitterController>().Emit(new Vector3(3.007f, -2.714f, 0), 6, 2, 1);
		}
	}
}
