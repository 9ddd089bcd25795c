/*
 * Scene singleton that holds the ticket catalogue. Awake loads each ticket's count from
 * PlayerPrefs, and Save writes every count back. Buy asks InAppBilling to charge. On success it
 * adds one to the ticket, saves and raises success; otherwise it raises fail.
 */
using UnityEngine;

namespace Market
{
	public class Store : MonoBehaviour
	{
		[SerializeField]
		private Ticket[] _catalogue;

		private static Store _instance = null;
		public static Store Instance { get { return _instance; } }

		private void Awake()
		{
			// A second Store leaves Instance on the first one and does not load counts.
			if (_instance == null)
			{
				_instance = this;
				foreach (Ticket ticket in _catalogue)
				{
					// The count is stored as an int under "store-" plus the id, and the serialized
					// quantity is the default when that key is absent.
					ticket.Quantity = PlayerPrefs.GetInt("store-" + ticket.Id, (int)ticket.Quantity);
				}
			}
		}

		private void OnDestroy()
		{
			if (this == _instance)
			{
				_instance = null;
			}
		}

		public Ticket FindTicket(string id)
		{
			foreach (Ticket ticket in _catalogue)
			{
				if (ticket.Id == id)
				{
					return ticket;
				}
			}
			return null;
		}

		public void Take(Ticket ticket, long n)
		{
			// Clamped at zero, so taking 5 from 3 leaves 0.
			ticket.Quantity = System.Math.Max(0, ticket.Quantity - n);
		}

		public bool IsEquipped(Ticket ticket)
		{
			return ticket.Quantity > 0;
		}

		public void Save()
		{
			foreach (Ticket ticket in _catalogue)
			{
				PlayerPrefs.SetInt("store-" + ticket.Id, (int)ticket.Quantity);
			}
			PlayerPrefs.Save();
		}

		public void Buy(ITransaction transaction)
		{
			if (InAppBilling.Purchase(transaction.Ticket.Id, transaction.Price))
			{
				transaction.Ticket.Quantity++;
				Save();
				transaction.raiseSuccess();
			}
			else
			{
				transaction.raiseFail();
			}
		}
	}
}
