using UnityEngine;

/// <summary>
/// The on-screen keyboard behind a text label, opened with the label's text. done turns true when
/// the keyboard closes, or when the owner sets it on Enter.
/// </summary>
public class UniversalKeyboard
{
	TouchScreenKeyboard keyboard;
	bool is_done = false;

	public static UniversalKeyboard Open(string text)
	{
		UniversalKeyboard result = new UniversalKeyboard();
		result.keyboard = TouchScreenKeyboard.Open(text, TouchScreenKeyboardType.Default);
		return result;
	}

	public string text
	{
		get { return keyboard.text; }
	}

	public bool done
	{
		get { return is_done || keyboard.done; }
		set { is_done = value; }
	}
}
