/// <summary>
/// Texts of the battle annotations. Each annotation has a key of its own for the player's side
/// ("annotation_SuccessHitToHead_0") and the enemy's side ("..._1"); a side without its own text
/// shows the common one ("annotation_SuccessHitToHead").
/// </summary>
public class AnnotationsLocalization
{
	public static string GetString(int playerIndex, int annotationType)
	{
		string annotationKey = "annotation_" + (AnnotationComponent.AnnotationType)annotationType;
		return Localizations.GetStringOrDefault(annotationKey + "_" + playerIndex, annotationKey);
	}
}
