using UnityEngine;

public class ParamsLocalizations
{
    //Настройки
    public static readonly BaseFunctions.SystemLanguages _EDITOR_MODE_language = BaseFunctions.SystemLanguages.Russian;

	/*
	Английский       -  en
	Немецкий         -  de
	Испанский        -  es
	Французский      -  fr
	Итальянский      -  it
	Португальсикй    -  pt
	Польский         -  pl
	Русский          -  ru
	Турецкий         -  tr
	Украинский       -  uk	 
    * */
    public static readonly string _EDITOR_MODE_langcode = "ru";
	
	
	/// <summary>
	/// Read as a fixed flag.
	/// </summary>
	public static readonly bool _USE_SERVER_STRINGS = true;
	
	
}
