/*
 * Purchase contract whose ticket and price Store.Buy reads before raising the outcome.
 */
namespace Market
{
	public delegate void TransactionHandler(ITransaction transaction);

	public interface ITransaction
	{
		Ticket Ticket { get; }
		float Price { get; }
		void raiseSuccess();
		void raiseFail();
	}
}
