/*
 * Wires the world-select screen's buy, sound and back buttons, and lets Escape close the store
 * before leaving the screen. Opening the store disables the sound button and the world scroller,
 * and closing it re-enables them, so both stay in step with the store's open flag.
 */
using UnityEngine;

public class MenuWorld : MonoBehaviour {
  [SerializeField]
  Button m_buy;
  [SerializeField]
  ButtonSwitch _soundButton;
  [SerializeField]
  Button _backButton;
  [SerializeField]
  InertialDrag _worldsScroll;

  StoreGUIHandler _storeGUIHandler;

  void Start ()
  {
    m_buy.setClick(BuyClick);
    _soundButton.setClick(SoundClick);
    // The button shows "on" while the listener is not paused, so it matches the global audio state
    // from the first frame.
    _soundButton.toggleValue(!AudioListener.pause);
    _backButton.setClick(BackClick);

    _storeGUIHandler = gameObject.GetComponent<StoreGUIHandler>();
  }

  void BuyClick(Button button, Vector3 pointer)
  {
    if (button.audio != null && button.audio.enabled)
      GameMain.Instance.Sound.playSound(button.audio.clip);

    if (_storeGUIHandler != null)
      toggleStore();
  }

  void SoundClick(Button button, Vector3 pointer)
  {
    _soundButton.DefaultClick(button, pointer);

    if (button.audio != null && button.audio.enabled)
      GameMain.Instance.Sound.playSound(button.audio.clip);

    // The global pause is flipped first and the toggle refreshed after it, so the icon always
    // reflects the new state.
    AudioListener.pause = ! AudioListener.pause;
    _soundButton.toggleValue(!AudioListener.pause);
  }

  void BackClick(Button button, Vector3 pointer)
  {
    if (button.audio != null && button.audio.enabled)
      GameMain.Instance.Sound.playSound(button.audio.clip);
    gotoMainMenu();
  }

  void gotoMainMenu()
  {
    Application.LoadLevel("MenuMain");
  }

  void Update ()
  {
    if (Input.GetKeyUp(KeyCode.Escape))
    {
      // With the store open, Escape only closes it; a second press then returns to the main menu.
      if (_storeGUIHandler != null && _storeGUIHandler.getStoreOpen() == true)
        closeStore();
      else
        gotoMainMenu();
    }
  }

  void toggleStore()
  {
    if (_storeGUIHandler.getStoreOpen() == true)
      closeStore();
    else
      openStore();
  }

  void openStore()
  {
    _storeGUIHandler.openStore();
    _soundButton._Enabled = false;
    if (_worldsScroll != null)
      _worldsScroll._Enabled = false;
  }

  void closeStore()
  {
    _storeGUIHandler.closeStore();
    _soundButton._Enabled = true;
    if (_worldsScroll != null)
      _worldsScroll._Enabled = true;
  }
}
