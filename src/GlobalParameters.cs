/// <summary>
/// Build-wide flags and the client version number, shared as static members.
/// </summary>
public class GlobalParameters 
{
	public const bool isWebplayer = false;
	public const bool isWinUni81 = false;
	public static int clientVersion = 34;
}
