// The rules the features rest on, driven through the live scenes.
using System.IO;
using System.Reflection;
using Market;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Reads the private _durability float of the named object's HitterAbstract component by
	/// reflection. A missing object, component or field ends in an exception.
	/// </summary>
	public static float durability(string name)
	{
		Component hitter = Play.find(name).GetComponent<HitterAbstract>();
		return (float)hitter.GetType().GetField("_durability", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hitter);
	}

	/// <summary>
	/// Sets a private instance field by name. The boxed value must match the field's type, as with
	/// the float damage and int charge count FeatureTests passes.
	/// </summary>
	public static void set(Object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Searches only the button's direct children and returns null when no Counter(Clone) is found.
	/// </summary>
	private static Transform counter(string button)
	{
		foreach (Transform child in Play.find(button).transform)
		{
			if (child.name == "Counter(Clone)")
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Jumps straight to a level and lets it start for 0.1 seconds. It then adds the extra points,
	/// kills every Enemy and waits a second so the win panel is up.
	/// </summary>
	private static void win(Play play, int world, int level, int extra)
	{
		GameMain.Instance.gotoLevel(world, level);
		play.run("wait 0.1");
		InGame.Instance.addToScore(extra, Vector3.zero, Quaternion.identity);
		foreach (Enemy enemy in Object.FindObjectsOfType<Enemy>())
		{
			enemy.die();
		}
		play.run("wait 1");
	}

	[Fact]
	public void unlockChainStarsAndNextLevel()
	{
		Play play = new Play();
		GameMain main = GameMain.Instance;
		// At first only 1-1 is unlocked, and the next level after the current one is level 2.
		Assert.False(main.getLevelData(1, 1).Locked);
		Assert.True(main.getLevelData(1, 2).Locked);
		Assert.Equal(2, main.getNextLevelData().Level);

		// Winning 1-12 with no extra points stores 10000 and two stars and unlocks 2-1. A later
		// result of 100 and one star must not replace the stored best.
		win(play, 1, 12, 0);
		Assert.Equal(10000, PlayerPrefs.GetInt("Level1-12-score"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level1-12-stars"));
		Assert.NotNull(Play.find("star2_ON"));
		Assert.Null(Play.find("star3_ON"));
		Assert.False(main.getLevelData(2, 1).Locked);
		main.saveLevelResult(100, 1);
		Assert.Equal(10000, PlayerPrefs.GetInt("Level1-12-score"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level1-12-stars"));
		Assert.Contains("scene: Level2-1", play.run("click NextLevel"));

		// With 5000 extra points, 4-12 earns three stars; it has no next level, so the win panel
		// has no NextLevel button.
		win(play, 4, 12, 5000);
		Assert.Null(main.getNextLevelData());
		Assert.Equal(3, PlayerPrefs.GetInt("Level4-12-stars"));
		Assert.NotNull(Play.find("star3_ON"));
		Assert.NotNull(Play.find("WinTile"));
		Assert.Null(Play.find("NextLevel"));
	}

	[Fact]
	public void storeTakeSaveLoadAndBuy()
	{
		string file = Path.GetTempFileName();
		try
		{
			new Play(file);
			Store store = Store.Instance;
			Ticket fat = store.FindTicket("powerup-fat-ammo");
			Assert.True(store.IsEquipped(fat));
			// After taking 5 the fat ammo's quantity is 0 and the ticket is no longer equipped.
			store.Take(fat, 5);
			Assert.Equal(0, fat.Quantity);
			Assert.False(store.IsEquipped(fat));

			string result = "";
			// Under the unpaid service the buy fires Fail and adds nothing. The same transaction
			// under PaidBilling fires Success and adds one, and finally restores the unpaid
			// service for later tests.
			TransactionIAP buy = new TransactionIAP(fat, 0.99f);
			buy.Success += t => result += "success ";
			buy.Fail += t => result += "fail ";
			store.Buy(buy);
			Assert.Equal("fail ", result);
			Assert.Equal(0, fat.Quantity);
			try
			{
				InAppBilling.Service = new PaidBilling();
				store.Buy(buy);
			}
			finally
			{
				InAppBilling.Service = new UnpaidBilling();
			}
			Assert.Equal("fail success ", result);
			Assert.Equal(1, fat.Quantity);
			store.Take(store.FindTicket("powerup-air-attack"), 2);
			store.Save();

			// A new Play on the saved file reloads the store: fat ammo at 1, air attack unequipped
			// after taking 2, and extra ammo untouched at 2.
			new Play(file);
			Assert.Equal(1, Store.Instance.FindTicket("powerup-fat-ammo").Quantity);
			Assert.False(Store.Instance.IsEquipped(Store.Instance.FindTicket("powerup-air-attack")));
			Assert.Equal(2, Store.Instance.FindTicket("powerup-extra-ammo").Quantity);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void counterHiddenWhilePressedAndAtZero()
	{
		Play play = new Play();
		play.level(1, 1);
		play.run("click Powerups", "wait 1");
		// The airstrike counter shows 2, hides while its button is pressed and comes back
		// unchanged on the second click. The extra-cat counter goes from 2 to 1 and hides at 0.
		Transform airstrike = counter("PwpAirstrike");
		Assert.True(airstrike.gameObject.activeSelf);
		Assert.Equal("2", airstrike.GetComponentInChildren<TextMesh>().text);
		play.run("click PwpAirstrike");
		Assert.False(airstrike.gameObject.activeSelf);
		play.run("click PwpAirstrike");
		Assert.True(airstrike.gameObject.activeSelf);
		Assert.Equal("2", airstrike.GetComponentInChildren<TextMesh>().text);
		Transform extra = counter("PwpExtraCat");
		play.run("click PwpExtraCat");
		Assert.Equal("1", extra.GetComponentInChildren<TextMesh>().text);
		play.run("click PwpExtraCat");
		Assert.False(extra.gameObject.activeSelf);
		Assert.True(counter("PwpFats").gameObject.activeSelf);
	}

	[Fact]
	public void pullClampedToMaxDistance()
	{
		Play play = new Play();
		play.level(1, 1);
		// A 160-pixel pull is expected to launch at exactly 15 on x, the same speed however far
		// past the limit the drag goes.
		play.run("drag 160 144 0 144");
		Assert.Equal(15f, Play.find("Samurai").GetComponent<Rigidbody2D>().velocity.x, 2);
	}

	[Fact]
	public void noDamageWhileInitializingOrBelowMinimumSpeed()
	{
		Play play = new Play();
		// Places a character, makes its body dynamic and gives it a downward speed.
		void drop(string name, float x, float y, float speed)
		{
			Rigidbody2D body = Play.find(name).GetComponent<Rigidbody2D>();
			body.transform.position = new Vector3(x, y, 0);
			body.isKinematic = false;
			body.velocity = new Vector2(0, -speed);
		}
		play.run("click Play", "click World1", "click level1");
		// Falls at speed 3 within the level's first moments do no damage; after 0.6 seconds more,
		// a speed of 0 still does none, while speed 3 onto Enemy2 and Obstacle1 does.
		drop("Kamikaze", 5, -2.6f, 3);
		drop("Cluster", 6.3f, -1.7f, 3);
		play.run("wait 0.05");
		Assert.Equal(20f, durability("Enemy1"));
		Assert.Equal(30f, durability("Obstacle1"));

		play.run("wait 0.6");
		drop("Kamikaze", 5, -2.6f, 0);
		play.run("wait 0.05");
		Assert.Equal(20f, durability("Enemy1"));

		drop("Kamikaze", 7.5f, -2.6f, 3);
		drop("Cluster", 6.3f, -1.7f, 3);
		play.run("wait 0.05");
		Assert.True(durability("Enemy2") < 20f);
		Assert.True(durability("Obstacle1") < 30f);
	}

	[Fact]
	public void enemyAndObstacleKillPaysOnce()
	{
		Play play = new Play();
		play.level(1, 1);
		Enemy enemy = Play.find("Enemy1").GetComponent<Enemy>();
		// The enemy takes 25 and further hits plus an eliminate message, and the obstacle takes 40
		// twice. The score of 5500 shows that extra hits on a killed target pay nothing more.
		enemy.hit(25);
		enemy.hit(5);
		enemy.SendMessage("eliminate");
		enemy.hit(5);
		Obstacle obstacle = Play.find("Obstacle1").GetComponent<Obstacle>();
		obstacle.hit(40);
		obstacle.hit(40);
		play.run("wait 1");
		Assert.Null(Play.find("Enemy1"));
		Assert.Null(Play.find("Obstacle1"));
		Assert.Equal("5500", Play.find("Score").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void escapeClosesStoreBeforeLeaving()
	{
		Play play = new Play();
		// With the store open, escape only closes it, on the main menu and on MenuWorlds alike;
		// then escape goes back to the main menu, and one more quits.
		play.run("click Buy", "key escape");
		Assert.Null(Play.find("StorePanel"));
		Assert.False(Host.Quitted);
		Assert.Contains("scene: MenuWorlds", play.run("click Play", "click Buy", "key escape"));
		Assert.Null(Play.find("StorePanel"));
		Assert.Equal("MenuWorlds", Application.loadedLevelName);
		Assert.Contains("scene: MenuMain", play.run("key escape"));
		play.run("key escape");
		Assert.True(Host.Quitted);
	}

	[Fact]
	public void worldPagesSnapAfterSwipe()
	{
		Play play = new Play();
		// A 300-pixel swipe settles on page two at -10, and a five-pixel drag leaves it there. A
		// rightward swipe returns it to 0, and a five-pixel drag on page one acts as a click that
		// opens world 1's levels.
		play.run("click Play", "drag 600 240 300 240", "wait 4");
		Assert.Equal(-10f, Play.find("Worlds").transform.position.x, 2);
		play.run("drag 600 240 595 240", "wait 1");
		Assert.Equal(-10f, Play.find("Worlds").transform.position.x, 2);
		play.run("drag 200 240 500 240", "wait 4");
		Assert.Equal(0f, Play.find("Worlds").transform.position.x, 2);
		Assert.Contains("scene: MenuLevels", play.run("drag 400 240 395 240"));
		Assert.Equal(1, GameMain.Instance.getSelectedWorld());
	}
}
