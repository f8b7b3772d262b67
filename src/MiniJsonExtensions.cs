/*
 * Extension methods that pass JSON encoding and decoding to MiniJSON_dortador. The decoders cast
 * with as, so a decoded value of any other type comes back as null.
 */
using System.Collections;
using System.Collections.Generic;

public static class MiniJsonExtensions
{
	public static string toJson( this Hashtable obj )
	{
		return MiniJSON_dortador.jsonEncode( obj );
	}

	public static string toJson( this Dictionary<string,string> obj )
	{
		return MiniJSON_dortador.jsonEncode( obj );
	}

	public static ArrayList arrayListFromJson( this string json )
	{
		return MiniJSON_dortador.jsonDecode( json ) as ArrayList;
	}

	public static Hashtable hashtableFromJson( this string json )
	{
		return MiniJSON_dortador.jsonDecode( json ) as Hashtable;
	}
}
