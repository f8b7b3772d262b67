// Stand-in for the VK sign-in plugin: never connected, and every request calls back with an error.
using System;

public class VKComponent
{
	public enum TransactionResult
	{
		RESULT_SUCCESS,
		RESULT_ERROR
	}

	public static bool IsConnected()
	{
		return false;
	}

	public static void Login(Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}

	public static void GetUserDataAsync(Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}

	public static void GetFriendsDataAsync(Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}

	public static void PostToWall(string ownerId, string message, string picture, string link, Action<TransactionResult> onResult)
	{
		onResult(TransactionResult.RESULT_ERROR);
	}
}
