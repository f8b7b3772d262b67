// Stand-in for the second form of the MiniJSON library, which encodes as the first does.
public static class MiniJSON_maxnick
{
	public static string jsonEncode(object json)
	{
		return MiniJSON_dortador.jsonEncode(json);
	}
}
