// Stand-in for the Yandex store billing plugin: no purchase is left open here to consume.
public class YandexStoreComponent
{
	public static void ConsumeNotEndedPurchase(string productId)
	{
	}
}
