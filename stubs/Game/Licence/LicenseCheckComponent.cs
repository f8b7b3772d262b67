// Stand-in for the store's licence check plugin. No licence can be confirmed here, so every check
// calls back refused.
using System;

public class LicenseCheckComponent
{
	public enum LicenseStatus
	{
		Success,
		NoInternet,
		UnknownError
	}

	public static void CheckLisence(Action<LicenseStatus> onCheckResult)
	{
		onCheckResult(LicenseStatus.UnknownError);
	}
}
