// Stand-in for the OK sign-in plugin: sign-in calls back with an error and nothing is posted.
using System;

public class OKComponent
{
	public enum TransactionResult
	{
		RESULT_ERROR
	}

	public static void Login(Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}

	public static void PostMediaTopic(string title, string imageUrl, string text)
	{
	}
}
