/*
 * Shows one tutorial panel at a time, together with a shared close button. showNextTutorial walks
 * _tutorials in order and shows the first type that has no PlayerPrefs flag. It sets and saves
 * that flag before showing, so each type appears at most once. closeTutorial hides the shown panel
 * and the button, then calls the registered close handler.
 */
using UnityEngine;

public class TutorialGUIHandler : MonoBehaviour
{
	public enum TutorialType
	{
		PowerupExtraCat,
		PowerupAirstrike,
		PowerupFat
	}

	[SerializeField]
	private TutorialType[] _tutorials;
	[SerializeField]
	private GameObject[] _panels;
	[SerializeField]
	private Button _closeButton;
	[SerializeField]
	private Transform _pointer;
	[SerializeField]
	private GameObject _airstrikePoint;
	[SerializeField]
	private bool _forceOnCloseTutorial;

	private bool _showing = false;
	private TutorialType _showed;
	private Button.ClickHandler _onCloseTutorial;

	public Transform Pointer { get { return _pointer; } }

	public GameObject AirstrikePoint { get { return _airstrikePoint; } }

	public bool _ForceOnCloseTutorial
	{
		get
		{
			return _forceOnCloseTutorial;
		}
		set
		{
			this._forceOnCloseTutorial = value;
		}
	}

	private void Start()
	{
		_closeButton.setClick(CloseClick);
	}

	public void setOnCloseTutorial(Button.ClickHandler handler)
	{
		_onCloseTutorial = handler;
	}

	public bool showNextTutorial()
	{
		foreach (TutorialType type in _tutorials)
		{
			// The key uses the enum name, for example "tutorial-PowerupFat".
			string key = "tutorial-" + type;
			if (PlayerPrefs.GetInt(key, 0) == 0)
			{
				PlayerPrefs.SetInt(key, 1);
				PlayerPrefs.Save();
				showTutorial(type);
				return true;
			}
		}
		return false;
	}

	public TutorialType getShowedTutorial()
	{
		return _showed;
	}

	public bool getShowingTutorial()
	{
		return _showing;
	}

	public void showTutorial(TutorialType type)
	{
		_showing = true;
		_showed = type;
		// _panels is indexed by enum value, so PowerupExtraCat, PowerupAirstrike and PowerupFat
		// need their panels at 0, 1 and 2.
		_panels[(int)type].SetActive(true);
		_closeButton.gameObject.SetActive(true);
	}

	public void closeTutorial()
	{
		_showing = false;
		_panels[(int)_showed].SetActive(false);
		_closeButton.gameObject.SetActive(false);
		if (_onCloseTutorial != null)
		{
			// The handler gets the close button and a zero pointer, as if it had been clicked.
			_onCloseTutorial(_closeButton, Vector3.zero);
		}
	}

	private void CloseClick(Button button, Vector3 pointer)
	{
		closeTutorial();
	}
}
