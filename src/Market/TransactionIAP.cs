/*
 * One purchase attempt carrying a ticket and a price. Store.Buy calls raiseSuccess or raiseFail,
 * which pass this transaction to the handlers added to Success or Fail, if there are any.
 */
namespace Market
{
	public class TransactionIAP : ITransaction
	{
		private Ticket _ticket;
		private float _price;

		public event TransactionHandler Success;
		public event TransactionHandler Fail;

		public TransactionIAP(Ticket ticket, float price)
		{
			_ticket = ticket;
			_price = price;
		}

		public Ticket Ticket { get { return _ticket; } }

		public float Price { get { return _price; } }

		public void raiseSuccess()
		{
			if (Success != null)
			{
				Success(this);
			}
		}

		public void raiseFail()
		{
			if (Fail != null)
			{
				Fail(this);
			}
		}
	}
}
