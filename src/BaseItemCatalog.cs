/// <summary>
/// Plain data record of one base item level's upgrade cost, time and requirements.
/// </summary>
public class BaseItemCatalog : object
{
	public int itemLevel;

	public int upgradeCost;

	public int secondsToUpgrade;

	public int crystalsToUpgrade;

	public int skin;

	public int requiredStep;

	public bool canOpenOverStep;
}
