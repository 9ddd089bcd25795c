// Test-only billing that answers every purchase paid; tests set it and restore UnpaidBilling.
using UnityEngine;

public class PaidBilling : IBillingService
{
	public bool Purchase(string productId, float price)
	{
		Debug.Log("billing: " + productId + " paid");
		return true;
	}
}
