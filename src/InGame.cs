// The level's controller: the character queue, throws, score, airstrike target, win and lose.
using UnityEngine;
using System.Collections.Generic;

public class InGame : MonoBehaviour
{
	[SerializeField]
	private Slingshot _slingshot;
	[SerializeField]
	private Character[] _characters;
	[SerializeField]
	private ShotPath _shotPath;
	[SerializeField]
	private Camera _cameraMain;
	[SerializeField]
	private Camera _cameraGUI;
	[SerializeField]
	private Transform _obstaclesPosition;
	[SerializeField]
	private int[] _starScores;
	[SerializeField]
	private ScoreLabel _scoreLabelPRFB;

	public PwpAirstrike _pwpAirstrike;

	private List<Character> _queue;
	private Character _thrown;
	private bool _inFlight;
	private bool _finished;
	private int _score;
	private Vector3 _cameraStart;

	private static InGame _instance = null;
	public static InGame Instance { get { return _instance; } }

	public Camera CameraGUI { get { return _cameraGUI; } }
	public Camera CameraMain { get { return _cameraMain; } }

	private void Awake()
	{
		_instance = this;
		_queue = new List<Character>(_characters);
	}

	private void Start()
	{
		InGameGUI.Instance.showNextTutorial();
		IxviRo.GetInstance().EnterGame();
		_cameraStart = _cameraMain.transform.position;
		chargeNext();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			InGameGUI.Instance.onBack();
		}

		if (_pwpAirstrike != null)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Ended && !Character.UIOverlap(touch.position))
				{
					_pwpAirstrike.Use(touch.position);
					InGameGUI.Instance.throwAirstrike();
					returnCamera(2f);
					_pwpAirstrike = null;
					break;
				}
			}
		}

		if (_inFlight && _thrown == null)
		{
			_inFlight = false;
			_shotPath.stopFollowing();
			chargeNext();
			if (_cameraMain.transform.position != _cameraStart)
			{
				returnCamera(0f);
			}
		}

		if (!_finished)
		{
			if (FindObjectsOfType<Enemy>().Length == 0)
			{
				_finished = true;
				int stars = _score >= _starScores[2] ? 3 : (_score >= _starScores[1] ? 2 : 1);
				GameMain.Instance.saveLevelResult(_score, stars);
				InGameGUI.Instance.WinGame(_score, stars);
			}
			else if (FindObjectsOfType<Character>().Length == 0)
			{
				_finished = true;
				InGameGUI.Instance.LoseGame();
			}
		}
	}

	private void chargeNext()
	{
		_queue.RemoveAll(c => c == null);
		if (_slingshot._Character == null && _queue.Count > 0)
		{
			_slingshot.chargeCharacter(_queue[0]);
			_queue.RemoveAt(0);
		}
	}

	public void characterThrowed(Character character)
	{
		_thrown = character;
		_inFlight = true;
		_shotPath.follow(character);
	}

	public void draggingSlingshot()
	{
		_shotPath.stopFollowing();
		_shotPath.clearPath();
	}

	public Character getNextCharacter()
	{
		if (_slingshot._Character != null)
		{
			return _slingshot._Character;
		}
		return _queue.Count > 0 ? _queue[0] : null;
	}

	public Vector3 lastAmmoPosition()
	{
		if (_queue.Count > 0)
		{
			return _queue[_queue.Count - 1].transform.position;
		}
		if (_slingshot._Character != null)
		{
			return _slingshot._Character.transform.position;
		}
		return _slingshot.transform.position;
	}

	public void addAmmunition(Character character)
	{
		_queue.Add(character);
		if (_thrown == null)
		{
			chargeNext();
		}
	}

	public void addToScore(int score, Vector3 position, Quaternion rotation)
	{
		_score += score;
		position.z -= 1f;
		ScoreLabel label = (ScoreLabel)Instantiate(_scoreLabelPRFB, position, _scoreLabelPRFB.transform.rotation);
		label._Score = score;
		InGameGUI.Instance.updateScore(_score);
	}

	private void returnCamera(float delay)
	{
		iTween.MoveTo(_cameraMain.gameObject, iTween.Hash("position", _cameraStart, "time", 1f, "delay", delay));
	}

	public void panCameraToObstaclesPosition()
	{
		Vector3 position = _obstaclesPosition.position;
		position.z = _cameraMain.transform.position.z;
		iTween.MoveTo(_cameraMain.gameObject, iTween.Hash("position", position, "time", 1f));
	}
}
