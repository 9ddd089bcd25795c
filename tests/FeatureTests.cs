// One test per feature of the game, each driving the player's scenes with typed commands.
using System.IO;
using UnityEngine;
using Xunit;

public class FeatureTests
{
	/// <summary>
	/// Two slingshot shots from the launch point at 160,144, each followed by a four-second wait.
	/// On level 1-1 this is expected to win with a final score of 10500 and two stars, unlocking
	/// level 1-2.
	/// </summary>
	private static readonly string[] WIN = { "drag 160 144 126 110", "wait 4", "drag 160 144 120 108", "wait 4" };
	/// <summary>
	/// A short pull of ten pixels on each axis, then four seconds. On level 1-1 three of these
	/// leave the level running and the fourth is expected to lose it.
	/// </summary>
	private static readonly string[] WEAK = { "drag 160 144 150 134", "wait 4" };

	[Fact]
	public void startAndMainMenu()
	{
		Play play = new Play();
		// Output holds everything logged since construction, so the menu scene and its looping
		// music must show up before any command is run.
		Assert.StartsWith("scene: MenuMain", play.Output.ToString());
		Assert.Contains("sound: menu-music on GameMain loop", play.Output.ToString());
		// The GameMain object is kept so the test can check that the same instance survives the
		// change to MenuWorlds.
		GameObject main = Play.find("GameMain");
		Assert.Contains("scene: MenuWorlds", play.run("click Play"));
		Assert.Same(main, Play.find("GameMain"));
		// A fresh Play is used so that escape is pressed on the main menu itself, where it quits.
		Assert.Contains("quit", new Play().run("key escape"));
	}

	[Fact]
	public void storeInMenus()
	{
		Play play = new Play();
		play.run("click Buy");
		Assert.Contains("StorePanel", play.run("show"));
		// While the store panel is open, the Play and Sound buttons behind it must not react: no
		// scene change, and the audio stays unpaused.
		Assert.DoesNotContain("scene:", play.run("click Play", "click Sound"));
		Assert.False(AudioListener.pause);
		// The extra-ammo purchase is logged as unpaid, but the rewarded ad still grants one. The
		// stored count goes from 2 to 3; the starting 2 is the same value RuleTests reads back
		// after a reload.
		Assert.Contains("log: billing: powerup-extra-ammo unpaid", play.run("click BuyExtraCat"));
		Assert.Contains("log: IxviRo: rewarded ad watched", play.run("click RewardedAd"));
		Assert.Contains("store-powerup-extra-ammo = 3", play.run("prefs"));
		// Escape first closes the open store instead of quitting, and only after that does Play
		// leave the scene.
		Assert.DoesNotContain("quit", play.run("key escape"));
		Assert.DoesNotContain("StorePanel", play.run("show"));
		Assert.Contains("scene: MenuWorlds", play.run("click Play"));
	}

	[Fact]
	public void soundSwitch()
	{
		Play play = new Play();
		play.run("click Sound");
		// The Sound button flips the global AudioListener.pause. The matching SoundOn or SoundOff
		// icon must appear in each scene, including after moving to MenuWorlds.
		Assert.True(AudioListener.pause);
		Assert.Contains("SoundOff", play.run("show"));
		Assert.Contains("SoundOff", play.run("click Play", "show"));
		play.run("click Sound");
		Assert.False(AudioListener.pause);
		Assert.Contains("SoundOn", play.run("show"));
		// Sound can also be switched from the pause menu inside a level, after one second of play.
		play.run("click World1", "click level1", "wait 1", "click Pause", "click Sound");
		Assert.True(AudioListener.pause);
		Assert.Contains("SoundOff", play.run("show"));
	}

	[Fact]
	public void worldSelect()
	{
		Play play = new Play();
		Assert.Contains("scene: MenuMain", play.run("click Play", "click Back"));
		// Both the Back button and escape return from world selection to the main menu.
		Assert.Contains("scene: MenuMain", play.run("click Play", "key escape"));
		// A leftward swipe of 300 pixels must settle the world strip on its second page at x =
		// -10, and World2 clicked there sets world 2 as selected.
		play.run("click Play", "drag 600 240 300 240", "wait 4");
		Assert.Contains("  Worlds (-10, 0)", play.run("show"));
		Assert.Contains("scene: MenuLevels", play.run("click World2"));
		Assert.Equal(2, GameMain.Instance.getSelectedWorld());
	}

	[Fact]
	public void levelSelect()
	{
		Play play = new Play();
		// Prefs are seeded before the grid is built, so level 2 shows its number and two stars
		// while level 3 stays under a Lock.
		PlayerPrefs.SetInt("Level1-2-unlocked", 1);
		PlayerPrefs.SetInt("Level1-2-stars", 2);
		Assert.Contains("scene: MenuWorlds", play.run("click Play", "click World1", "key escape"));
		string grid = play.run("click World1", "show");
		Assert.Contains("  level2 (0, 1)\n  Number (0, 1) \"2\"\n  Star1 (-0.3, 0.6)\n  Star2 (0, 0.6)\n  level3 (2, 1)\n  Lock (2, 1)\n", grid);
		// Next and a swipe each move the level pages to x = -17, and Previous brings them back to
		// 0; the two-second waits let each move finish.
		Assert.Contains("  Levels (-17, 0)", play.run("click Next", "wait 2", "show"));
		Assert.Contains("  Levels (0, 0)", play.run("click Previous", "wait 2", "show"));
		Assert.Contains("  Levels (-17, 0)", play.run("drag 600 240 300 240", "wait 2", "show"));
		Assert.Contains("  Levels (0, 0)", play.run("click Previous", "wait 2", "show"));
		Assert.Contains("scene: Level1-2", play.run("click level2"));
	}

	[Fact]
	public void slingshot()
	{
		Play play = new Play();
		play.level(1, 1);
		Transform samurai = Play.find("Samurai").transform;
		Assert.Equal(new Vector3(-5, -2, 0), samurai.position);
		// A pull of 34 pixels left and down launches the samurai from (-5, -2) past x = -2 and y =
		// -1 within half a second, leaving path dots behind.
		play.run("drag 160 144 126 110", "wait 0.5");
		Assert.True(samurai.position.x > -2 && samurai.position.y > -1);
		Assert.Contains("PathDot(Clone)", play.run("show"));
		play.run("wait 3.5");
		// Once the first shot is over, the Kamikaze is expected at the same launch position the
		// samurai started from.
		Assert.Equal(new Vector3(-5, -2, 0), Play.find("Kamikaze").transform.position);
	}

	[Fact]
	public void hits()
	{
		Play play = new Play();
		play.level(1, 1);
		string flight = play.run("drag 160 144 126 110", "wait 1.6");
		Assert.Contains("sound: enemy-hit on Enemy1", flight);
		string shown = play.run("show");
		// After 1.6 seconds of flight the first enemy is hit: the score shows 5000 and a floating
		// score label appears around x = 5.
		Assert.Contains("  Score (106, 4.2) \"5000\"", shown);
		Assert.Contains("ScoreLabel(Clone) (5, ", shown);
		// Two seconds later the samurai plays its death sound and Enemy1 has been destroyed.
		Assert.Contains("sound: character-die on Samurai", play.run("wait 2"));
		Assert.Null(Play.find("Enemy1"));
	}

	[Fact]
	public void specials()
	{
		Play play = new Play();
		play.level(1, 1);
		// A tap during flight fires the samurai special and slows time to 0.3. A second tap must
		// not fire it again, and after ten seconds time is back to 1.
		Assert.Contains("sound: samurai-attack on Samurai", play.run("drag 160 144 126 110", "wait 0.3", "tap 400 300"));
		Assert.Equal(0.3f, Time.timeScale);
		Assert.DoesNotContain("samurai-attack", play.run("tap 400 300", "wait 10"));
		Assert.Equal(1f, Time.timeScale);
		// The Kamikaze explodes on tap. Four seconds later the Cluster goes up with the same weak
		// pull, and its tap splits it into cluster bullets.
		Assert.Contains("sound: kamikaze-explosion on Kamikaze", play.run("drag 160 144 150 134", "wait 0.3", "tap 400 300"));
		string split = play.run("wait 4", "drag 160 144 150 134", "wait 0.3", "tap 400 300", "show");
		Assert.Contains("sound: cluster-split on Cluster", split);
		Assert.Contains("ClusterBullet(Clone)", split);

		play = new Play();
		play.level(1, 1);
		Samurai samurai = Play.find("Samurai").GetComponent<Samurai>();
		// With the private charge count set to 2, a tap after hurt still fires the special. The
		// twenty-second wait then checks that time scale is restored to 1.
		RuleTests.set(samurai, "m_charges", 2);
		play.run("drag 160 144 126 110", "wait 0.3", "tap 400 300");
		samurai.hurt();
		Assert.Contains("sound: samurai-attack on Samurai", play.run("tap 400 300"));
		play.run("wait 20");
		Assert.Equal(1f, Time.timeScale);

		play = new Play();
		play.level(1, 1);
		samurai = Play.find("Samurai").GetComponent<Samurai>();
		// The attack damage is set to 5, the samurai is forced into its special state and Enemy2
		// is moved to (-3, -2), next to the launch spot. The tap attack is expected to leave
		// Enemy2 at durability 15.
		RuleTests.set(samurai, "m_attackDamage", 5f);
		samurai._State = Character.StateEnum.Special;
		Play.find("Enemy2").transform.position = new Vector3(-3, -2, 0);
		play.run("tap 400 300", "wait 5");
		Assert.Equal(15f, RuleTests.durability("Enemy2"));
	}

	[Fact]
	public void winAndLose()
	{
		Play play = new Play();
		play.level(1, 1);
		// The WIN shots must fire the win hook and a panel with two of three stars, score 10500
		// and a NextLevel button.
		Assert.Contains("log: IxviRo: OnWin", play.run(WIN));
		string panel = play.run("show");
		foreach (string name in new string[] { "WinTile", "star2_ON", "star3_OFF", "FinishScore (100, 0.5) \"10500\"", "NextLevel" })
		{
			Assert.Contains(name, panel);
		}
		Assert.DoesNotContain("star3_ON", panel);
		// The win stores score 10500 and two stars for 1-1 and unlocks 1-2; the grid then shows
		// level1's second star and level2 as a numbered button.
		string prefs = play.run("prefs");
		Assert.Contains("  Level1-1-score = 10500\n  Level1-1-stars = 2\n", prefs);
		Assert.Contains("  Level1-2-unlocked = 1\n", prefs);
		string grid = play.run("click LevelSelect", "show");
		Assert.Contains("  Star2 (-2, 0.6)\n  level2 (0, 1)\n  Number (0, 1) \"2\"", grid);

		play = new Play();
		play.level(1, 1);
		play.run(WEAK);
		play.run(WEAK);
		play.run(WEAK);
		// After three weak shots no lose panel is up yet; the fourth shot must fire the lose hook
		// and show LoseTile.
		Assert.DoesNotContain("LoseTile", play.run("show"));
		Assert.Contains("log: IxviRo: OnLose", play.run(WEAK));
		Assert.Contains("LoseTile", play.run("show"));
	}

	[Fact]
	public void inGameMenu()
	{
		Play play = new Play();
		play.level(1, 1);
		play.run("click Pause");
		// Pause and the store each stop time at 0, and closing either with Continue or escape
		// restores 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Play.find("PauseTile"));
		play.run("click Continue");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Play.find("PauseTile"));
		play.run("click Store");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Play.find("StorePanel"));
		play.run("key escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Play.find("StorePanel"));
		// With nothing open in a level, escape opens the pause tile.
		play.run("key escape");
		Assert.NotNull(Play.find("PauseTile"));
		play.run("click MenuPausePlay");
		Assert.Equal(1f, Time.timeScale);
		// Retry from the in-game button and retry from the pause menu both reload Level1-1. Each
		// one-second wait lets the reloaded level run before Pause is clicked.
		Assert.Contains("scene: Level1-1", play.run("click RetryInGame"));
		Assert.Contains("scene: Level1-1", play.run("wait 1", "click Pause", "click MenuPauseRetry"));
		// A store opened from the pause menu goes back to the pause tile when escape closes it,
		// unlike the store opened directly in play.
		play.run("wait 1", "click Pause", "click MenuPauseBuy");
		Assert.NotNull(Play.find("StorePanel"));
		play.run("key escape");
		Assert.Null(Play.find("StorePanel"));
		Assert.NotNull(Play.find("PauseTile"));
		play.run("click MenuPausePlay");
		Assert.Equal(1f, Time.timeScale);
		// Leaving through the pause menu goes to the level grid; replaying level 1 and winning
		// there offers NextLevel into 1-2.
		Assert.Contains("scene: MenuLevels", play.run("click Pause", "click MenuPauseLevels"));
		play.run("click level1", "wait 1");
		play.run(WIN);
		Assert.Contains("scene: Level1-2", play.run("click NextLevel"));
	}

	[Fact]
	public void powerups()
	{
		Play play = new Play();
		play.level(1, 1);
		// The powerup bar needs a second to open. Spending one extra cat spawns a Cluster clone
		// and drops the stored count from 2 to 1, which the counter text shows.
		Assert.Contains("sound: powerup-spawn", play.run("click Powerups", "wait 1", "click PwpExtraCat"));
		Assert.Contains("  CounterText (94.3, -4.5) \"1\"", play.run("show"));
		Assert.NotNull(Play.find("Cluster(Clone)"));
		Assert.Contains("store-powerup-extra-ammo = 1", play.run("prefs"));
		// Two clicks on the airstrike button arm and then disarm it, so the tap launches nothing;
		// a single click followed by a tap does launch.
		Assert.DoesNotContain("airstrike-launch", play.run("click PwpAirstrike", "click PwpAirstrike", "tap 600 100", "wait 1"));
		Assert.Contains("sound: airstrike-launch", play.run("click PwpAirstrike", "tap 600 100", "wait 1"));
		Assert.NotNull(Play.find("AirstrikeAmmo(Clone)"));
		// The first click spends the last extra cat. The second finds none: it is logged as
		// unpaid, spawns nothing and leaves the stored count at 0.
		play.run("click PwpExtraCat");
		string none = play.run("click PwpExtraCat", "prefs");
		Assert.Contains("log: billing: powerup-extra-ammo unpaid", none);
		Assert.DoesNotContain("powerup-spawn", none);
		Assert.Contains("store-powerup-extra-ammo = 0", none);
		Transform samurai = Play.find("Samurai").transform;
		// The fat powerup scales the samurai to 1.5 and its mass to 3 within 2.5 seconds, and both
		// are back at 1 eight seconds later.
		Assert.Contains("sound: powerup-fat", play.run("click PwpFats", "wait 2.5"));
		Assert.Equal(1.5f, samurai.localScale.x, 3);
		Assert.Equal(3f, samurai.GetComponent<Rigidbody2D>().mass, 3);
		play.run("wait 8");
		Assert.Equal(1f, samurai.localScale.x, 3);
		Assert.Equal(1f, samurai.GetComponent<Rigidbody2D>().mass, 3);

		play = new Play();
		play.level(1, 1);
		play.run("click Powerups", "wait 1");
		// With every Character destroyed, clicking extra cat must spawn nothing. Running the click
		// on a task with a 5000 ms limit fails the test if the click never returns.
		foreach (Character character in Object.FindObjectsOfType<Character>())
		{
			Object.Destroy(character.gameObject);
		}
		string clicked = null;
		Assert.True(System.Threading.Tasks.Task.Run(() => clicked = play.run("click PwpExtraCat")).Wait(5000));
		Assert.DoesNotContain("powerup-spawn", clicked);
	}

	[Fact]
	public void tutorials()
	{
		Play play = new Play();
		// Level 1-2 opens with the extra-cat tutorial, which holds time at 0 until it is closed.
		// Its pointer moves from the powerup button to the extra-cat button and is removed once
		// that is used, and a retry does not show the tutorial again.
		play.level(1, 2);
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("TutorialExtraCat", play.run("show"));
		play.run("click TutorialClose");
		Assert.Equal(1f, Time.timeScale);
		Transform pointer = Play.find("Pointer").transform;
		Assert.Equal(new Vector3(-8.1f, -5.7f, 0), pointer.position);
		play.run("click Powerups", "wait 1");
		Assert.Equal(new Vector3(-6.6f, -5.7f, 0), pointer.position);
		play.run("click PwpExtraCat");
		Assert.Null(Play.find("Pointer"));
		Assert.DoesNotContain("TutorialExtraCat", play.run("click RetryInGame", "wait 1", "show"));

		play = new Play();
		play.level(1, 4);
		// On level 1-4, arming the airstrike moves the camera to x = 6, with Mountains at 3 and
		// Clouds at 4.8. After the tap and four seconds the camera is back at 0.
		play.run("click TutorialClose", "click Powerups", "wait 1", "click PwpAirstrike", "wait 1.5");
		Assert.NotNull(Play.find("AirstrikePoint"));
		Assert.Equal(6f, Camera.main.transform.position.x, 2);
		Assert.Equal(3f, Play.find("Mountains").transform.position.x, 2);
		Assert.Equal(4.8f, Play.find("Clouds").transform.position.x, 2);
		play.run("tap 400 100", "wait 4");
		Assert.Equal(0f, Camera.main.transform.position.x, 2);
	}

	[Fact]
	public void adHooks()
	{
		Play play = new Play();
		// level returns the log of entering the level, which must include the EnterGame hook;
		// Pause sends ExitGame and Continue sends EnterGame again.
		Assert.Contains("log: IxviRo: EnterGame", play.level(1, 1));
		Assert.Contains("log: IxviRo: ExitGame", play.run("click Pause"));
		Assert.Contains("log: IxviRo: EnterGame", play.run("click Continue"));
	}

	[Fact]
	public void displays()
	{
		Play play = new Play();
		play.level(1, 1);
		Assert.Contains("  FPSDisplay (0, 0) \"FPS: 60.00\"\n", play.run("show"));
		Assert.Equal(0.7f, Play.find("Sun").transform.localScale.x, 3);
		Transform samurai = Play.find("Samurai").transform;
		Transform arm = Play.find("LeftArm").transform;
		// Before any pull the left arm sits exactly on the samurai; the drag alone, with no wait,
		// must offset it by (0.25, 0.1).
		Assert.Equal(samurai.position, arm.position);
		play.run("drag 160 144 126 110");
		Assert.Equal(new Vector3(0.25f, 0.1f, 0), arm.position - samurai.position);
		Assert.Contains("\"EnemyLife: 20\"", play.run("show"));
		play.run("wait 1.6");
		// The score label from the first hit must rise by more than 0.2 and start fading within
		// 0.6 seconds, and be gone a second after that.
		TextMesh label = Play.find("ScoreLabel(Clone)").GetComponent<TextMesh>();
		float y = label.transform.position.y;
		play.run("wait 0.6");
		Assert.True(label.transform.position.y > y + 0.2f);
		Assert.True(label.color.a < 1f);
		play.run("wait 1");
		Assert.Null(Play.find("ScoreLabel(Clone)"));
	}

	[Fact]
	public void soundManager()
	{
		Play play = new Play();
		// The first AudioSource on GameMain is the looping music channel, switched from menu to
		// level music when a level starts. The second plays the non-looping click.
		AudioSource[] channels = Play.find("GameMain").GetComponents<AudioSource>();
		Assert.Equal("menu-music", channels[0].clip.name);
		Assert.True(channels[0].loop);
		Assert.Contains("sound: level-music on GameMain loop", play.level(1, 1));
		Assert.Equal("level-music", channels[0].clip.name);
		Assert.True(channels[0].isPlaying);
		Assert.Equal("click", channels[1].clip.name);
		Assert.False(channels[1].loop);
	}

	[Fact]
	public void progressSurvivesRestart()
	{
		// A unique temporary prefs file lets the session end and a new Play reload it, proving
		// level 2 stays unlocked; finally removes the file even when an assertion fails.
		string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
		try
		{
			Play play = new Play(prefs);
			play.run("click Play", "click World1", "click level1", "wait 1");
			play.run(WIN);
			play.Session.end();
			play = new Play(prefs);
			Assert.Contains("  Number (0, 1) \"2\"", play.run("click Play", "click World1", "show"));
		}
		finally
		{
			File.Delete(prefs);
		}
	}
}
