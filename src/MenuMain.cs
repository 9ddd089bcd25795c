/*
 * Main menu with play, store and sound buttons. The sound switch pauses or resumes all audio
 * through AudioListener.pause and always shows the resulting state. Opening the store disables
 * play and sound, and closing it enables them again; Escape closes an open store, and otherwise
 * quits.
 */
using UnityEngine;

public class MenuMain : MonoBehaviour 
{
	[SerializeField]
	private Button m_play, m_buy;
	
	[SerializeField]
	private ButtonSwitch _soundButton;
	
	private StoreGUIHandler _storeGUIHandler;
	
	// Use this for initialization
	void Start () 
	{
		m_play.setClick(PlayClick);
		m_buy.setClick(BuyClick);
		_soundButton.setClick(SoundClick);

		// The switch is on when audio is not paused.
		_soundButton.toggleValue(!AudioListener.pause);
		
		_storeGUIHandler = gameObject.GetComponent<StoreGUIHandler>();
	}
	
	private void PlayClick(Button button, Vector3 pointer) 
	{		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
		Application.LoadLevel("MenuWorlds");
	}
	
	private void BuyClick(Button button, Vector3 pointer) 
	{		
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
		
		// Without a StoreGUIHandler on this object, buy only plays its sound.
		if(_storeGUIHandler != null)
		{
			toggleStore();
		}
	}

	private void SoundClick(Button button, Vector3 pointer) 
	{
		_soundButton.DefaultClick (button, pointer);
		if(button.audio != null && button.audio.enabled)
		{
			GameMain.Instance.Sound.playSound(button.audio.clip,1,false);
		}
		AudioListener.pause = !AudioListener.pause;
		_soundButton.toggleValue(!AudioListener.pause);
	}
	
	// Update is called once per frame
	void Update () 
	{
		 if (Input.GetKeyUp(KeyCode.Escape))
		 {
			if(_storeGUIHandler != null && _storeGUIHandler.getStoreOpen())
			{
				closeStore();
			}
			else
			{
				Application.Quit();
			}
		}
	}

	private void toggleStore()
	{
		if(_storeGUIHandler.getStoreOpen())
		{
			closeStore();
		}
		else
		{
			openStore();
		}
	}

	private void openStore()
	{
		_storeGUIHandler.openStore();
		// The buy button stays enabled so the same button can close the store again.
		_soundButton._Enabled = false;
		m_play._Enabled = false;
	}

	private void closeStore()
	{
		_storeGUIHandler.closeStore();
		_soundButton._Enabled = true;
		m_play._Enabled = true;	
	}
}
