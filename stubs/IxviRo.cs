// Stand-in for the ad and analytics SDK: logs each call and reports every rewarded ad as watched.
using UnityEngine;

public class IxviRo
{
	private static IxviRo _instance = new IxviRo();

	public static IxviRo GetInstance()
	{
		return _instance;
	}

	public void EnterGame()
	{
		Debug.Log("IxviRo: EnterGame");
	}

	public void ExitGame()
	{
		Debug.Log("IxviRo: ExitGame");
	}

	public void OnWin()
	{
		Debug.Log("IxviRo: OnWin");
	}

	public void OnLose()
	{
		Debug.Log("IxviRo: OnLose");
	}

	public void ShowRewardedAd(System.Action<bool> onFinished)
	{
		Debug.Log("IxviRo: rewarded ad watched");
		onFinished(true);
	}
}
