// Stand-in for the platform's in-app billing: every purchase is answered unpaid.
using UnityEngine;

public interface IBillingService
{
	bool Purchase(string productId, float price);
}

public class UnpaidBilling : IBillingService
{
	public bool Purchase(string productId, float price)
	{
		Debug.Log("billing: " + productId + " unpaid");
		return false;
	}
}

public static class InAppBilling
{
	public static IBillingService Service = new UnpaidBilling();

	public static bool Purchase(string productId, float price)
	{
		return Service.Purchase(productId, price);
	}
}
