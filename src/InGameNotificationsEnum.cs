/// <summary>
/// Ids of the local push notifications that the game schedules and cancels.
/// </summary>
public static class InGameNotificationsEnum
{
	public const int live_id = ParsePushNotifications.livesNotification;
}
