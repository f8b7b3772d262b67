// Stand-in for the Nokia X store billing plugin: no purchase is left open here to consume.
public class NokiaXStore
{
	public static void ConsumeNotEndedPurchase(string productId)
	{
	}
}
