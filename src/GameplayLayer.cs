/// <summary>
/// The bare gameplay screen of GameplayMenu: the prefab's own content, with no code of its own.
/// </summary>
public class GameplayLayer : BaseLayer
{
}
