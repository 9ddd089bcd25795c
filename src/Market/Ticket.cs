/*
 * Serializable catalogue entry that pairs an id with a count, which Store persists and changes.
 */
using UnityEngine;

namespace Market
{
	[System.Serializable]
	public class Ticket
	{
		[SerializeField]
		private string _id;
		[SerializeField]
		private long _quantity;

		public string Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public long Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				_quantity = value;
			}
		}
	}
}
