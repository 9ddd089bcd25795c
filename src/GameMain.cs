using UnityEngine;

public class GameMain : MonoBehaviour
{
	private const int WORLDS = 4;
	private const int LEVELS = 12;

	[SerializeField]
	private AudioClip _menuBGM;
	[SerializeField]
	private AudioClip _levelBGM;

	private int _world = 1;
	private int _level = 1;

	private SoundManager _sound;
	public SoundManager Sound { get { return _sound; } }

	private static GameMain _instance = null;
	public static GameMain Instance { get { return _instance; } }

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			_sound = GetComponent<SoundManager>();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		if (this == _instance)
		{
			_instance = null;
		}
	}

	private void Start()
	{
		if (this == _instance)
		{
			playMenuBGM();
		}
	}

	public int getSelectedWorld()
	{
		return _world;
	}

	public int getSelectedLevel()
	{
		return _level;
	}

	public void gotoWorld(int world)
	{
		_world = world;
		Application.LoadLevel("MenuLevels");
	}

	public void gotoLevel(int world, int level)
	{
		_world = world;
		_level = level;
		_sound.playBGM(_levelBGM);
		Application.LoadLevel(getLevelName(world, level));
	}

	public static string getLevelName(int world, int level)
	{
		return "Level" + world + "-" + level;
	}

	public LevelData getLevelData(int world, int level)
	{
		string key = getLevelName(world, level);
		LevelData data = new LevelData();
		data.World = world;
		data.Level = level;
		data.Locked = (world != 1 || level != 1) && PlayerPrefs.GetInt(key + "-unlocked", 0) == 0;
		data.BestScore = PlayerPrefs.GetInt(key + "-score", 0);
		data.Stars = PlayerPrefs.GetInt(key + "-stars", 0);
		return data;
	}

	public LevelData getNextLevelData()
	{
		if (_level < LEVELS)
		{
			return getLevelData(_world, _level + 1);
		}
		if (_world < WORLDS)
		{
			return getLevelData(_world + 1, 1);
		}
		return null;
	}

	public void saveLevelResult(int score, int stars)
	{
		string key = getLevelName(_world, _level);
		PlayerPrefs.SetInt(key + "-score", System.Math.Max(score, PlayerPrefs.GetInt(key + "-score", 0)));
		PlayerPrefs.SetInt(key + "-stars", System.Math.Max(stars, PlayerPrefs.GetInt(key + "-stars", 0)));

		LevelData next = getNextLevelData();
		if (next != null)
		{
			PlayerPrefs.SetInt(getLevelName(next.World, next.Level) + "-unlocked", 1);
		}
		PlayerPrefs.Save();
	}

	public void playMenuBGM()
	{
		_sound.playBGM(_menuBGM);
	}
}
