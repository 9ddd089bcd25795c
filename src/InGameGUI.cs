/*
 * Runs the in-game overlay of a level. Start wires the button handlers; the other methods then
 * toggle pause, the store, the power-up tray, tutorial prompts and the win and lose screens.
 * Pause, store and tutorials freeze play by saving Time.timeScale in TimeBefore and setting it to
 * zero, then put it back on the matching close, so each open and close must be paired. Power-up
 * buttons spend stock through Powerup.Instance and re-read ticket quantities from StoreHelper to
 * refresh their counters, or start a purchase when nothing is returned. Other scripts reach it
 * through the static Instance set in Awake.
 */
using UnityEngine;

public class InGameGUI : MonoBehaviour
{
	#region Declarations
	
	[SerializeField]
	private Button _pause;

	[SerializeField]
	private Button _store;

	[SerializeField]
	private Button _retryInGame;

	[SerializeField]
	private Button _continue;

	[SerializeField]
	private ButtonSwitch _sound;

	[SerializeField]
	private Button _levelSelect;

	[SerializeField]
	private Button _retry;

	[SerializeField]
	private GameObject _background;

	[SerializeField]
	private GameObject _pauseTile;

	[SerializeField]
	private GameObject _winTile;

	[SerializeField]
	private GameObject _loseTile;

	[SerializeField]
	private GameObject _finishScoreTile;

	[SerializeField]
	private Button _nextLevel;

	[SerializeField]
	private GameObject star1_ON;

	[SerializeField]
	private GameObject star2_ON;

	[SerializeField]
	private GameObject star3_ON;

	[SerializeField]
	private GameObject star1_OFF;

	[SerializeField]
	private GameObject star2_OFF;

	[SerializeField]
	private GameObject star3_OFF;

	[SerializeField]
	private TextMesh _finishScore;

	[SerializeField]
	private GameObject _dog;

	[SerializeField]
	private Button _powerupsButton;

	[SerializeField]
	private ButtonCounter _pwpCloneButton;

	[SerializeField]
	private ButtonCounter _pwpExtraCatButton;

	[SerializeField]
	private ButtonCounter _pwpFatsButton;

	[SerializeField]
	private ButtonCounter _pwpAirstrikeButton;

	[SerializeField]
	private GameObject _bgPWP;

	[SerializeField]
	private GameObject _scoreTile;

	[SerializeField]
	private GameObject _score;

	[SerializeField]
	private AudioClip _sndPWPExtraCat;

	[SerializeField]
	private AudioClip _sndPWPFats;

	[SerializeField]
	private AudioClip _sndPWPAirstrike;
	
	/// <summary>
	/// Time scale saved before play is frozen. Zero means nothing is saved, which LevelSelectClick
	/// and RetryClick test before they restore it.
	/// </summary>
	private float TimeBefore = 0;

	/// <summary>
	/// True while an airstrike has been taken from Powerup and waits for use. A second tap on the
	/// airstrike button cancels it, and throwAirstrike clears it.
	/// </summary>
	public bool _pwpAirstrikeSelected = false;

	/// <summary>
	/// Fetched from the same GameObject in Start and may stay null. Start and ShopClick check for
	/// null, but openStore and closeStore call it directly.
	/// </summary>
	private StoreGUIHandler _storeGUIHandler;

	private TutorialGUIHandler _tutorialGUIHandler;

	/// <summary>
	/// Set by pauseGame and cleared by resumeGame. openStore and closeStore read it so the store
	/// neither overwrites nor restores the time scale that pause saved.
	/// </summary>
	public bool _paused = false;

	public bool _showingStore = false;

	public bool _showingPowerups = false;

	/// <summary>
	/// The three power-up tutorial flags are set by showNextTutorial and cleared when that power-up
	/// is used. While any of them is true, TutorialClose leads the player to the powerups button
	/// instead of re-enabling the whole HUD.
	/// </summary>
	public bool _showingTutorialExtraCat = false;

	public bool _showingTutorialAirstrike = false;

	public bool _showingTutorialFat = false;

	#endregion

	#region Unity Methods

	#region Singlenton Methods

	/// <summary>
	/// Assigned in each Awake, so the most recent instance wins and nothing clears it when the
	/// object is destroyed.
	/// </summary>
	private static InGameGUI _instance = null;
	public static InGameGUI Instance { get { return _instance; } }

	#endregion

	void Awake()
	{
		_instance = this;

		TimeBefore = 0;
	}
	
	// Use this for initialization
	void Start () 
	{
		// The in-game retry button and the retry button on the pause and end screens share
		// RetryClick.
		_pause.Click += PauseClick;

		_continue.Click += ContinueClick;

		_store.Click += ShopClick;

		_retryInGame.Click += RetryClick;

		_levelSelect.Click += LevelSelectClick;

		_retry.Click += RetryClick;

		_nextLevel.Click += NextLevelClick;

		_sound.setClick(SoundClick);

		// The switch shows "on" when the audio listener is not paused. It stays hidden until
		// pauseGame or LoseGame shows it.
		_sound.toggleValue(!AudioListener.pause);
		_sound.gameObject.SetActive(false);

		_powerupsButton.setClick(PowerupsClick);
		_pwpExtraCatButton.setClick(PWPExtraCatClick);
		_pwpFatsButton.setClick(PWPFatsClick);
		_pwpAirstrikeButton.setClick(PWPAirstrikeClick);

		// Counters are filled only when a store instance exists; otherwise they keep their
		// serialized values.
		if (Market.Store.Instance != null)
		{
			var pwpExtraCatTicket = StoreHelper.getExtraCatTicket();
			_pwpExtraCatButton.Number = (int)pwpExtraCatTicket.Quantity;

			var pwpFatsTicket = StoreHelper.getFatsTicket();
			_pwpFatsButton.Number = (int)pwpFatsTicket.Quantity;

			var pwpAirstrikeTicket = StoreHelper.getAirstrikeTicket();
			_pwpAirstrikeButton.Number = (int)pwpAirstrikeTicket.Quantity;
		}

		_storeGUIHandler = this.gameObject.GetComponent<StoreGUIHandler>();
		if (_storeGUIHandler != null)
		{
			_storeGUIHandler.setOnSuccess(StoreTransactionSuccess);
			_storeGUIHandler.setOnFail(StoreTransactionFail);
			_storeGUIHandler.setOnRewardedAdSuccess(RewardedAdSuccess);
		}

		_tutorialGUIHandler = this.gameObject.GetComponent<TutorialGUIHandler>();
		if (_tutorialGUIHandler != null)
		{
			_tutorialGUIHandler.setOnCloseTutorial(TutorialClose);

		}

		// Sets the tray background's x scale to zero so the tray starts closed; togglePowerups
		// tweens it between 0 and 1.
		Vector3 t = Vector3.zero;
		t.Set(0.0f, _bgPWP.transform.localScale.y, _bgPWP.transform.localScale.z);
		_bgPWP.transform.localScale = t;

		// The power-up buttons stay hidden until togglePowerupsEnd runs after the tray has opened.
		_pwpExtraCatButton.SetActive(false);
		_pwpFatsButton.SetActive(false);
		_pwpAirstrikeButton.SetActive(false);
	}

	/// <summary>
	/// A non-null result from Ammo counts as the power-up applied: the counter is re-read from the
	/// ticket, and if this was the tutorial step the pointer is hidden and the HUD is re-enabled. A
	/// null result starts a Market.TransactionIAP for the extra-cat ticket, and its success handler
	/// refreshes all three counters.
	/// </summary>
	public void PWPExtraCatClick(Button button, Vector3 pointer)
	{
		_pwpExtraCatButton.toggleButton(false);

		PwpAmmo p = Powerup.Instance.Ammo();
		if (p != null)
		{
			_pwpExtraCatButton.audio.Play();

			if (Market.Store.Instance != null)
			{
				var pwpExtraCatTicket = StoreHelper.getExtraCatTicket();
				_pwpExtraCatButton.Number = (int)pwpExtraCatTicket.Quantity;
			}

			if (_showingTutorialExtraCat)
			{
				_showingTutorialExtraCat = false;
				_tutorialGUIHandler.Pointer.gameObject.SetActive(false);

				_pause._Enabled = true;
				_store._Enabled = true;
				_retryInGame._Enabled = true;
				_powerupsButton._Enabled = true;
				_pwpExtraCatButton._Enabled = true;
				_pwpAirstrikeButton._Enabled = true;
				_pwpFatsButton._Enabled = true;
			}

		}
		else
		{
			_store.audio.Play();

			Market.Ticket ticket = StoreHelper.getExtraCatTicket();
			Market.TransactionIAP transaction = new Market.TransactionIAP(ticket, 1.0f);
			transaction.Success += StoreTransactionSuccess;
			transaction.Fail += StoreTransactionFail;

			Market.Store.Instance.Buy(transaction);
		}
	}

	/// <summary>
	/// Does nothing beyond the button sound when InGame has no next character. Otherwise it follows
	/// the same pattern as the extra-cat power-up, with Fat applied to that character.
	/// </summary>
	public void PWPFatsClick(Button button, Vector3 pointer)
	{
		_pwpFatsButton.toggleButton(false);
		_pwpFatsButton.audio.Play();

		Character character = InGame.Instance.getNextCharacter();
		if (character != null)
		{
			PwpFat p = Powerup.Instance.Fat(character);
			if (p != null)
			{
				if (_sndPWPFats != null)
				{
					GameMain.Instance.Sound.playSound(_sndPWPFats);
				}

				if (Market.Store.Instance != null)
				{
					var pwpFatsTicket = StoreHelper.getFatsTicket();
					_pwpFatsButton.Number = (int)pwpFatsTicket.Quantity;
				}

				if (_showingTutorialFat)
				{
					_showingTutorialFat = false;
					_tutorialGUIHandler.Pointer.gameObject.SetActive(false);

					_pause._Enabled = true;
					_store._Enabled = true;
					_retryInGame._Enabled = true;
					_powerupsButton._Enabled = true;
					_pwpExtraCatButton._Enabled = true;
					_pwpAirstrikeButton._Enabled = true;
					_pwpFatsButton._Enabled = true;
				}

			}
			else
			{
				_store.audio.Play();

				Market.Ticket ticket = StoreHelper.getFatsTicket();
				Market.TransactionIAP transaction = new Market.TransactionIAP(ticket, 1.0f);
				transaction.Success += StoreTransactionSuccess;
				transaction.Fail += StoreTransactionFail;

				Market.Store.Instance.Buy(transaction);
			}
		}
	}

	/// <summary>
	/// Works as a two-state switch. The first tap takes a PwpAirstrike, hands it to
	/// InGame.Instance._pwpAirstrike and disables the other buttons, but leaves the airstrike
	/// button enabled so a second tap can cancel. The cancel branch calls Cancel, clears the
	/// reference and re-enables the buttons.
	/// </summary>
	public void PWPAirstrikeClick(Button button, Vector3 pointer)
	{
		if (!_pwpAirstrikeSelected)
		{
			PwpAirstrike p = Powerup.Instance.Airstrike();
			if (p != null)
			{
				_pwpAirstrikeButton.audio.Play();

				_pwpAirstrikeSelected = true;

				InGame.Instance._pwpAirstrike = p;
				
				_pause._Enabled = false;
				_store._Enabled = false;
				_retryInGame._Enabled = false;
				_powerupsButton._Enabled = false;
				_pwpExtraCatButton._Enabled = false;
				_pwpFatsButton._Enabled = false;

				// During the airstrike tutorial the pointer gives way to a target marker and the
				// camera pans toward the obstacles. The tutorial flag stays set until
				// throwAirstrike.
				if (_showingTutorialAirstrike)
				{
					_tutorialGUIHandler.Pointer.gameObject.SetActive(false);
					_tutorialGUIHandler.AirstrikePoint.SetActive(true);
					InGame.Instance.panCameraToObstaclesPosition();
				}

			}
			else
			{
				_store.audio.Play();
				
				Market.Ticket ticket = StoreHelper.getAirstrikeTicket();
				Market.TransactionIAP transaction = new Market.TransactionIAP(ticket, 1.0f);
				transaction.Success += StoreTransactionSuccess;
				transaction.Fail += StoreTransactionFail;
				
				Market.Store.Instance.Buy(transaction);

				// When no airstrike is available, a purchase starts and the selection flag stays
				// false.
				_pwpAirstrikeButton.toggleButton(false);
			}
		}
		else
		{
			_store.audio.Play();

			_pwpAirstrikeSelected = false;

			InGame.Instance._pwpAirstrike.Cancel();

			InGame.Instance._pwpAirstrike = null;

			_pwpAirstrikeButton.toggleButton(false);
			
			_pause._Enabled = true;
			_store._Enabled = true;
			_retryInGame._Enabled = true;
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
		}
	}

	/// <summary>
	/// Ends the selection started in PWPAirstrikeClick. It clears the flag, refreshes the counter
	/// from the ticket, ends the airstrike tutorial if one is running, and re-enables the buttons
	/// that the selection disabled.
	/// </summary>
	public void throwAirstrike()
	{
		_pwpAirstrikeButton.toggleButton(false);

		if (GameMain.Instance != null && _sndPWPAirstrike != null)
		{
			GameMain.Instance.Sound.playSound(_sndPWPAirstrike);
		}

		_pwpAirstrikeSelected = false;
			
		if (Market.Store.Instance != null)
		{
			var pwpAirstrikeTicket = StoreHelper.getAirstrikeTicket();
			_pwpAirstrikeButton.Number = (int)pwpAirstrikeTicket.Quantity;
		}

		if (_showingTutorialAirstrike)
		{
			_showingTutorialAirstrike = false;
			_tutorialGUIHandler.AirstrikePoint.SetActive(false);
		}

		_pause._Enabled = true;
		_store._Enabled = true;
		_retryInGame._Enabled = true;
		_powerupsButton._Enabled = true;
		_pwpExtraCatButton._Enabled = true;
		_pwpFatsButton._Enabled = true;
	}

	/// <summary>
	/// An open store takes priority, so a back press while the store is open closes the store
	/// rather than toggling pause.
	/// </summary>
	public void onBack()
	{
		if (_showingStore)
		{
			toggleStore();
		}
		else
		{
			togglePause();
		}
	}

	/// <summary>
	/// Closing hides the three buttons at once and then shrinks the tray. Opening grows the tray
	/// first and shows the buttons only in togglePowerupsEnd. Both tweens share the name
	/// "powerupsScale".
	/// </summary>
	public void togglePowerups()
	{
		if (_showingPowerups)
		{
			_showingPowerups = false;
			_pwpExtraCatButton.SetActive(false);
			_pwpAirstrikeButton.SetActive(false);
			_pwpFatsButton.SetActive(false);

			iTween.ScaleTo(_bgPWP, iTween.Hash("name", "powerupsScale",
			                                   "x", 0.0f,
			                                   "speed", 3.0f, "easetype", iTween.EaseType.easeOutQuad));
		}
		else
		{
			_showingPowerups = true;

			// iTween calls "togglePowerupsEnd" by name on the given GameObject when the tween
			// completes, so renaming that method silently stops the buttons from appearing.
			iTween.ScaleTo(_bgPWP, iTween.Hash("name", "powerupsScale",
			                                   "x", 1.0f,
			                                   "speed", 3.0f, "easetype", iTween.EaseType.easeInQuad,
			                                   "oncomplete", "togglePowerupsEnd", "oncompletetarget",
			                                   this.gameObject));
		}


	}

	/// <summary>
	/// During a power-up tutorial the powerups button is locked, only the matching power-up is
	/// enabled, and the pointer is moved onto it.
	/// </summary>
	public void togglePowerupsEnd()
	{
		_pwpExtraCatButton.SetActive(true);
		_pwpAirstrikeButton.SetActive(true);
		_pwpFatsButton.SetActive(true);

		if (_showingTutorialExtraCat)
		{
			_powerupsButton._Enabled = false;
			_pwpExtraCatButton._Enabled = true;

			pointTutorialToButton(_pwpExtraCatButton);
		}
		else if (_showingTutorialAirstrike)
		{
			_powerupsButton._Enabled = false;
			_pwpAirstrikeButton._Enabled = true;

			pointTutorialToButton(_pwpAirstrikeButton);
		}
		else if (_showingTutorialFat)
		{
			_powerupsButton._Enabled = false;
			_pwpFatsButton._Enabled = true;

			pointTutorialToButton(_pwpFatsButton);
		}
	}

	public void PowerupsClick(Button button, Vector3 pointer)
	{
		_powerupsButton.audio.Play();

		togglePowerups();
	}

	public void togglePause()
	{
		if (!_paused)
		{
			pauseGame();
		}
		else
		{
			resumeGame();
		}
	}

	/// <summary>
	/// _pause stays enabled so the same button can resume play. For example, with a time scale of
	/// 1, TimeBefore becomes 1 and the scale becomes 0 until resumeGame.
	/// </summary>
	public void pauseGame()
	{
		_paused = true;

		TimeBefore = Time.timeScale;
		
		Time.timeScale = 0f;

		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		_continue.gameObject.SetActive(true);
		_sound.gameObject.SetActive(true);
		_levelSelect.gameObject.SetActive(true);
		_retry.gameObject.SetActive(true);
		
		_background.gameObject.SetActive(true);
		_pauseTile.gameObject.SetActive(true);
		
		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().ExitGame();
		}
	}

	/// <summary>
	/// Restores the saved scale and resets TimeBefore to the zero sentinel, then hides the pause
	/// panel and re-enables the HUD.
	/// </summary>
	public void resumeGame()
	{
		_paused = false;

		Time.timeScale = TimeBefore;

		TimeBefore = 0;

		_continue.gameObject.SetActive(false);
		_sound.gameObject.SetActive(false);
		_levelSelect.gameObject.SetActive(false);
		_retry.gameObject.SetActive(false);
		
		_background.gameObject.SetActive(false);
		_pauseTile.gameObject.SetActive(false);

		_store._Enabled = true;
		_retryInGame._Enabled = true;
		_powerupsButton._Enabled = true;
		_pwpExtraCatButton._Enabled = true;
		_pwpAirstrikeButton._Enabled = true;
		_pwpFatsButton._Enabled = true;

		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().EnterGame();
		}
	}

	public void PauseClick(Button button, Vector3 pointer)
	{
		_pause.audio.Play();
		
		togglePause();
	}

	/// <summary>
	/// Plays the pause button's sound rather than its own.
	/// </summary>
	public void ContinueClick(Button button, Vector3 pointer)
	{
		_pause.audio.Play();
		
		resumeGame();
	}

	/// <summary>
	/// This button is shown only by WinGame and only when getNextLevelData returned a level.
	/// </summary>
	public void NextLevelClick(Button button, Vector3 pointer)
	{
		_nextLevel.audio.Play();
		
		LevelData nextLevelData = GameMain.Instance.getNextLevelData();
		GameMain.Instance.gotoLevel(nextLevelData.World, nextLevelData.Level);
	}

	public void ShopClick(Button button, Vector3 pointer)
	{
		_pause.audio.Play();

		if (_storeGUIHandler != null)
		{
			toggleStore();
		}
	}
	
	/// <summary>
	/// Requires the clicked button to be a ButtonExtended; any other type makes the cast throw.
	/// Swapping _Normal and _Pressedd flips the button's look, while AudioListener.pause mutes or
	/// unmutes all game audio.
	/// </summary>
	public void SoundClick(Button button, Vector3 pointer)
	{
		_sound.audio.Play();

		ButtonExtended buttonExt = (ButtonExtended)button;

		GameObject tmp = buttonExt._Normal;
		buttonExt._Normal = buttonExt._Pressedd;
		buttonExt._Pressedd = tmp;
		
		AudioListener.pause = !AudioListener.pause;

		_sound.toggleValue(!AudioListener.pause);
	}

	public void toggleStore()
	{
		if (!_showingStore)
		{
			openStore();
		}
		else
		{
			closeStore();
		}
	}

	/// <summary>
	/// When the game is already paused, the time scale is already zero and TimeBefore still holds
	/// the scale saved by pauseGame, so it is left untouched.
	/// </summary>
	public void openStore()
	{
		_showingStore = true;

		if (!_paused)
		{
			TimeBefore = Time.timeScale;
		
			Time.timeScale = 0f;
		}

		_pause._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		_storeGUIHandler.openStore();

		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().ExitGame();
		}
	}

	/// <summary>
	/// Mirrors openStore: the time scale is restored only when pause is not active, so closing the
	/// store over a pause screen keeps play frozen.
	/// </summary>
	public void closeStore()
	{
		_showingStore = false;

		if (!_paused)
		{
			Time.timeScale = TimeBefore;

			TimeBefore = 0;
		}

		_storeGUIHandler.closeStore();
		
		_pause._Enabled = true;
		_retryInGame._Enabled = true;
		_powerupsButton._Enabled = true;
		_pwpExtraCatButton._Enabled = true;
		_pwpAirstrikeButton._Enabled = true;
		_pwpFatsButton._Enabled = true;

		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().EnterGame();
		}
	}

	/// <summary>
	/// Freezes play only when the tutorial handler actually shows a tutorial. For power-up
	/// tutorials it sets the matching flag and refreshes that counter so the tutorial shows current
	/// stock.
	/// </summary>
	public bool showNextTutorial()
	{
		bool showingTut = _tutorialGUIHandler.showNextTutorial();
		if (showingTut)
		{
			TimeBefore = Time.timeScale;
			Time.timeScale = 0f;
			
			_pause._Enabled = false;
			_store._Enabled = false;
			_retryInGame._Enabled = false;
			_powerupsButton._Enabled = false;
			_pwpExtraCatButton._Enabled = false;
			_pwpAirstrikeButton._Enabled = false;
			_pwpFatsButton._Enabled = false;

			TutorialGUIHandler.TutorialType showedTutorial = _tutorialGUIHandler.getShowedTutorial();
			if (showedTutorial == TutorialGUIHandler.TutorialType.PowerupExtraCat)
			{
				_showingTutorialExtraCat = true;

				if (Market.Store.Instance != null)
				{
					_pwpExtraCatButton.Number = (int)StoreHelper.getExtraCatTicket().Quantity;
				}
			}
			else if (showedTutorial == TutorialGUIHandler.TutorialType.PowerupAirstrike)
			{
				_showingTutorialAirstrike = true;

				if (Market.Store.Instance != null)
				{
					_pwpAirstrikeButton.Number = (int)StoreHelper.getAirstrikeTicket().Quantity;
				}
			}
			else if (showedTutorial == TutorialGUIHandler.TutorialType.PowerupFat)
			{
				_showingTutorialFat = true;
				
				if (Market.Store.Instance != null)
				{
					_pwpFatsButton.Number = (int)StoreHelper.getFatsTicket().Quantity;
				}
			}

			// A forced close shuts the tutorial right after it is shown; the power-up flag set
			// above stays true.
			if (_tutorialGUIHandler._ForceOnCloseTutorial)
			{
				_tutorialGUIHandler._ForceOnCloseTutorial = false;
				_tutorialGUIHandler.closeTutorial();
			}
		}
		return showingTut;
	}

	/// <summary>
	/// Freezes play and locks the HUD before showing the requested tutorial. The HUD is unlocked
	/// again in TutorialClose.
	/// </summary>
	public void showTutorial(TutorialGUIHandler.TutorialType tutorialType)
	{
		TimeBefore = Time.timeScale;
		Time.timeScale = 0f;

		_pause._Enabled = false;
		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		_tutorialGUIHandler.showTutorial(tutorialType);
	}

	/// <summary>
	/// Reports true while the handler's panel is open and also during the follow-up steps that
	/// guide the player through a power-up.
	/// </summary>
	public bool getShowingTutorial()
	{
		return _tutorialGUIHandler.getShowingTutorial() ||
			_showingTutorialExtraCat || _showingTutorialAirstrike || _showingTutorialFat;
	}

	/// <summary>
	/// Time.timeScale carries over to the next scene, so a saved scale is restored before loading.
	/// For example, pausing at 1 leaves TimeBefore at 1, and that 1 is put back before "MenuLevels"
	/// loads.
	/// </summary>
	public void LevelSelectClick(Button button, Vector3 pointer)
	{
		if (TimeBefore != 0)
		{
			Time.timeScale = TimeBefore;
			TimeBefore = 0;
		}

		_levelSelect.audio.Play();

		GameMain.Instance.playMenuBGM();
		
		Application.LoadLevel("MenuLevels");
	}

	/// <summary>
	/// Restores any saved time scale for the same reason as LevelSelectClick, then reloads the
	/// currently selected world and level.
	/// </summary>
	public void RetryClick(Button button, Vector3 pointer)
	{
		if (TimeBefore != 0)
		{
			Time.timeScale = TimeBefore;
			TimeBefore = 0;
		}

		_retry.audio.Play();

		GameMain.Instance.gotoLevel(GameMain.Instance.getSelectedWorld(), GameMain.Instance.getSelectedLevel());
	}

	/// <summary>
	/// Only star values of 1, 2 or 3 light stars; any other value shows no stars. The first star's
	/// off image is never activated here.
	/// </summary>
	public void WinGame(int totalScore, int stars)
	{
		_pause._Enabled = false;
		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		if (stars == 1)
		{
			star1_ON.gameObject.SetActive(true);
			star2_OFF.gameObject.SetActive(true);
			star3_OFF.gameObject.SetActive(true);
		}
		else if (stars == 2)
		{
			star1_ON.gameObject.SetActive(true);
			star2_ON.gameObject.SetActive(true);
			star3_OFF.gameObject.SetActive(true);
		}
		else if (stars == 3)
		{
			star1_ON.gameObject.SetActive(true);
			star2_ON.gameObject.SetActive(true);
			star3_ON.gameObject.SetActive(true);
		}

		_finishScore.GetComponent<TextMesh>().text = totalScore.ToString();
		_finishScore.gameObject.SetActive(true);

		// The next-level button appears only when there is a next level to go to.
		LevelData nextLevelData = GameMain.Instance.getNextLevelData();
		if (nextLevelData != null)
		{
			_nextLevel.gameObject.SetActive(true);
		}

		_levelSelect.gameObject.SetActive(true);
		_retry.gameObject.SetActive(true);

		_background.gameObject.SetActive(true);
		_winTile.gameObject.SetActive(true);
		_finishScoreTile.gameObject.SetActive(true);

		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().ExitGame();

			IxviRo.GetInstance().OnWin();
		}
	}

	/// <summary>
	/// Unlike WinGame, it shows the sound toggle and the dog but no score tile or next-level
	/// button.
	/// </summary>
	public void LoseGame()
	{
		_pause._Enabled = false;
		_store._Enabled = false;
		_retryInGame._Enabled = false;
		_powerupsButton._Enabled = false;
		_pwpExtraCatButton._Enabled = false;
		_pwpAirstrikeButton._Enabled = false;
		_pwpFatsButton._Enabled = false;

		_sound.gameObject.SetActive(true);
		_levelSelect.gameObject.SetActive(true);
		_retry.gameObject.SetActive(true);

		_background.gameObject.SetActive(true);
		_loseTile.gameObject.SetActive(true);

		_dog.gameObject.SetActive(true);

		if (IxviRo.GetInstance() != null)
		{
			IxviRo.GetInstance().ExitGame();

			IxviRo.GetInstance().OnLose();
		}
	}

	public void updateScore(int score)
	{
		_score.GetComponent<TextMesh>().text = score.ToString();
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	#region Store Methods
	
	// Transaction methods

	public void StoreTransactionSuccess(Market.ITransaction transaction)
	{
		// Refreshes all three counters whatever was bought, since the transaction itself is not
		// inspected.
		Market.Ticket ticket = StoreHelper.getExtraCatTicket();
		_pwpExtraCatButton.Number = (int)ticket.Quantity;
		
		ticket = StoreHelper.getFatsTicket();
		_pwpFatsButton.Number = (int)ticket.Quantity;
		
		ticket = StoreHelper.getAirstrikeTicket();
		_pwpAirstrikeButton.Number = (int)ticket.Quantity;
	}
	
	/// <summary>
	/// A failed purchase leaves the counters and buttons as they were.
	/// </summary>
	public void StoreTransactionFail(Market.ITransaction transaction)
	{

	}

	// Rewarded Ad methods

	public void RewardedAdSuccess(int idReward)
	{
		// Refreshes all three counters for any reward id.
		Market.Ticket ticket = StoreHelper.getExtraCatTicket();
		_pwpExtraCatButton.Number = (int)ticket.Quantity;
		
		ticket = StoreHelper.getFatsTicket();
		_pwpFatsButton.Number = (int)ticket.Quantity;
		
		ticket = StoreHelper.getAirstrikeTicket();
		_pwpAirstrikeButton.Number = (int)ticket.Quantity;
	}

	#endregion

	#region Tutorial Methods

	/// <summary>
	/// Restores the time scale saved by showTutorial or showNextTutorial. For power-up tutorials
	/// only the powerups button is enabled and the pointer moves onto it, and togglePowerupsEnd
	/// then carries the tutorial on to the power-up button.
	/// </summary>
	public void TutorialClose(Button button, Vector3 pointer)
	{
		Time.timeScale = TimeBefore;
		
		TimeBefore = 0;

		if (_showingTutorialExtraCat || _showingTutorialAirstrike || _showingTutorialFat)
		{
			_powerupsButton._Enabled = true;

			pointTutorialToButton(_powerupsButton);

			_tutorialGUIHandler.Pointer.gameObject.SetActive(true);
		}
		else
		{
			_pause._Enabled = true;
			_store._Enabled = true;
			_retryInGame._Enabled = true;
			_powerupsButton._Enabled = true;
			_pwpExtraCatButton._Enabled = true;
			_pwpAirstrikeButton._Enabled = true;
			_pwpFatsButton._Enabled = true;
		}
	}

	/// <summary>
	/// Maps the button from the GUI camera into main-camera world space by going through screen
	/// coordinates. The pointer is then placed 0.6 units left of and 1.5 units below that point.
	/// </summary>
	private void pointTutorialToButton(Button button)
	{
		Vector3 buttonPos = button.gameObject.transform.position;
		buttonPos = InGame.Instance.CameraGUI.WorldToScreenPoint(buttonPos);
		buttonPos = InGame.Instance.CameraMain.GetComponent<Camera>().ScreenToWorldPoint(buttonPos);

		buttonPos.x -= 0.6f;
		buttonPos.y -= 1.5f;

		_tutorialGUIHandler.Pointer.gameObject.transform.position = buttonPos;
	}
	
	#endregion

	#endregion
}
