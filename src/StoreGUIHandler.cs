/*
 * Store panel controller. Each buy button builds a TransactionIAP for its powerup ticket at the
 * single serialized price, attaches the registered success and fail handlers, and hands it to
 * Store.Instance.Buy. The rewarded-ad button asks IxviRo for an ad. If the ad was watched, the
 * ticket named by _rewardTicket gains one, the store is saved, and _rewardId goes to the reward
 * handler. openStore and closeStore show or hide the panel and keep _open in step.
 */
using UnityEngine;

public class StoreGUIHandler : MonoBehaviour
{
	public delegate void RewardedAdHandler(int idReward);

	[SerializeField]
	private GameObject _panel;
	[SerializeField]
	private Button _buyExtraCat, _buyFats, _buyAirstrike;
	[SerializeField]
	private float _price;
	[SerializeField]
	private Button _rewardedAd;
	[SerializeField]
	private string _rewardTicket;
	[SerializeField]
	private int _rewardId;

	private bool _open = false;
	private Market.TransactionHandler _onSuccess;
	private Market.TransactionHandler _onFail;
	private RewardedAdHandler _onRewardedAdSuccess;

	private void Start()
	{
		_buyExtraCat.setClick(BuyExtraCatClick);
		_buyFats.setClick(BuyFatsClick);
		_buyAirstrike.setClick(BuyAirstrikeClick);
		_rewardedAd.setClick(RewardedAdClick);
	}

	public void setOnSuccess(Market.TransactionHandler handler)
	{
		_onSuccess = handler;
	}

	public void setOnFail(Market.TransactionHandler handler)
	{
		_onFail = handler;
	}

	public void setOnRewardedAdSuccess(RewardedAdHandler handler)
	{
		_onRewardedAdSuccess = handler;
	}

	public void openStore()
	{
		_open = true;
		_panel.SetActive(true);
	}

	public void closeStore()
	{
		_open = false;
		_panel.SetActive(false);
	}

	public bool getStoreOpen()
	{
		return _open;
	}

	private void BuyExtraCatClick(Button button, Vector3 pointer)
	{
		buy(StoreHelper.getExtraCatTicket());
	}

	private void BuyFatsClick(Button button, Vector3 pointer)
	{
		buy(StoreHelper.getFatsTicket());
	}

	private void BuyAirstrikeClick(Button button, Vector3 pointer)
	{
		buy(StoreHelper.getAirstrikeTicket());
	}

	private void buy(Market.Ticket ticket)
	{
		// The handlers are read when the transaction is built, so setOnSuccess and setOnFail must
		// be called before a click for its outcome to be reported. Store.Buy raises the outcome
		// before it returns.
		Market.TransactionIAP transaction = new Market.TransactionIAP(ticket, _price);
		transaction.Success += _onSuccess;
		transaction.Fail += _onFail;
		Market.Store.Instance.Buy(transaction);
	}

	private void RewardedAdClick(Button button, Vector3 pointer)
	{
		IxviRo.GetInstance().ShowRewardedAd(RewardedAdFinished);
	}

	private void RewardedAdFinished(bool watched)
	{
		if (watched)
		{
			// FindTicket returns null for an id missing from the catalogue, so _rewardTicket must
			// name a catalogued ticket.
			Market.Store.Instance.FindTicket(_rewardTicket).Quantity++;
			Market.Store.Instance.Save();
			if (_onRewardedAdSuccess != null)
			{
				_onRewardedAdSuccess(_rewardId);
			}
		}
	}
}
