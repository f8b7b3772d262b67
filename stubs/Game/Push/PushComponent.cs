// Stand-in for the push notification plugin: it keeps the receiver it is given, and no push ever
// arrives here.
public class PushComponent
{
	public enum PushPlatform
	{
	}

	public delegate void PushReceiverDelegate(PushPlatform platform, string pushMessage);

	public static PushReceiverDelegate onReceivePushDelegate;

	public static void SetPushReceiver(PushReceiverDelegate receiver)
	{
		onReceivePushDelegate = receiver;
	}
}
