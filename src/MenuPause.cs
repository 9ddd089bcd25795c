/*
 * Pause menu that passes each of its four button clicks, with the button and pointer, to the
 * matching InGameGUI handler; it keeps no state of its own.
 */
using UnityEngine;

public class MenuPause : MonoBehaviour 
{
	[SerializeField]
	private Button m_play, m_buy, m_levels, m_retry;
	
	// Use this for initialization
	void Start () 
	{
		m_play.Click += PlayClick;
		m_buy.Click += BuyClick;
		m_levels.Click += LevelsClick;
		m_retry.Click += RetryClick;
	}
	
	private void PlayClick(Button button, Vector3 pointer) 
	{		
		InGameGUI.Instance.ContinueClick(button, pointer);
	}
	
	private void BuyClick(Button button, Vector3 pointer) 
	{		
		InGameGUI.Instance.ShopClick(button, pointer);
	}
	
	private void LevelsClick(Button button, Vector3 pointer) 
	{		
		InGameGUI.Instance.LevelSelectClick(button, pointer);
	}
	
	private void RetryClick(Button button, Vector3 pointer) 
	{		
		InGameGUI.Instance.RetryClick(button, pointer);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
