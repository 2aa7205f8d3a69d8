/*
 * Builds each scene's objects in code in place of scene files. Register maps build indexes to
 * layout methods, and SceneManager.LoadScene calls the one it needs. Those methods create
 * GameObjects, add components and fill in the scripts' fields. LoadScene holds back Awake and
 * OnEnable until the whole layout exists, so the order of wiring inside a method does not matter
 * to them. Hold, Trigger and Collide supply the touches and contacts that the engine here has no
 * physics for.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes by build index, laid out as the scene files hold them: 0 billing, 1 menu, 2 store,
/// 3 game. Sprites and clips are blank placeholders. Contacts come here as the physics engine sends them.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Scene 0 holds both the billing object and an AdMob object.
		Host.scenes[0] = () => { Billing(); AdMob(); };
		Host.scenes[1] = Menu;
		Host.scenes[2] = Store;
		Host.scenes[3] = Game;
	}

	/// <summary>
	/// A null parent leaves the object at the root, where LoadScene's unloading finds it.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.SetParent(parent?.transform);
		return g;
	}

	static T Add<T>(string name, GameObject parent = null, string tag = "Untagged") where T : Component, new() =>
		Make(name, parent, tag).AddComponent<T>();

	/// <summary>
	/// Names run from the given name plus the index, so Sprites("skin", 3) gives skin0, skin1 and
	/// skin2.
	/// </summary>
	static Sprite[] Sprites(string name, int count) =>
		Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

	static GameObject Inactive(GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	static void Billing() => Add<InAppBtn>("billing");
	static void AdMob() => Add<GoogleMobileAdsDemoScript>("AdMob");
	/// <summary>
	/// Tagged SoundManager because the tests find the sound source by that tag and not by name.
	/// </summary>
	static AudioSource Sounds() => Add<AudioSource>("sounds", null, "SoundManager");

	static void Menu()
	{
		var music = Make("music");
		music.AddComponent<AudioSource>();
		music.AddComponent<PersistantMusic>();
		var rate = Add<RateUs>("rateButton");
		rate.GameId = APPCONSTANTS.GameId;
		Add<GameLoopEndChartBoost>("menuAds").isMini = true;
		AdMob();
	}

	static void Store()
	{
		Sounds();
		AdMob();
		var fade = Add<Animator>("fadePanel");
		var confetti = Add<ParticleSystem>("confetti");
		var coins = Add<Text>("coins");
		var panels = Make("buyPanels");
		var skins = Sprites("skin", 5);
		// The index is the skin id: skins 0 and 4 cost nothing, skin 2 costs 20 and skin 3 costs
		// 50.
		int[] prices = { 0, 2, 20, 50, 0 };
		for (int id = 0; id < prices.Length; id++)
		{
			// Buy panels are made in id order, so panel n is child n of buyPanels, and each starts
			// inactive. Its box holds the image as child 0 and the price line as child 1; the
			// store test reads GetChild(2).GetChild(0).GetChild(1).
			var box = Make("box", Inactive(Make("buyPanel" + id, panels)));
			Add<Image>("skinImage", box);
			Add<Text>("priceLine", box);
		}
		for (int id = 0; id < prices.Length; id++)
		{
			var button = Make("skin" + id);
			Add<Image>("image", button).sprite = skins[id];
			// The lock is child 1 of the skin button, and the tests read whether it is active to
			// see if the lock still shows.
			Add<Image>("lock", button);
			var skin = button.AddComponent<CHARACTER_SCRIPT>();
			skin.charId = id;
			skin.charPrice = prices[id];
			skin.buyPanelsParent = panels.transform;
			skin.totalCoins = coins;
			skin.fadePanelAnimator = fade;
			skin.confetties = confetti;
			skin.unlockSound = new AudioClip { name = "unlock" };
		}
	}

	static void Game()
	{
		Add<Camera>("Main Camera", null, "MainCamera");
		Sounds();
		AdMob();
		Add<Animator>("fadePanel");

		var coins = Add<COIN_SCRIPT>("coins");
		// The coin is a child of the coins holder; the tests reach COIN_SCRIPT through the coin's
		// parent.
		Add<Collider2D>("coin", coins.gameObject, "Coin");
		coins.SomeRandomPosition = new GameObject[3];
		for (int i = 0; i < coins.SomeRandomPosition.Length; i++)
		{
			coins.SomeRandomPosition[i] = Make("coinPosition" + i);
			// Positions sit at x = 0, 1 and 2, so the tests can tell which one the coin moved to
			// by its x alone.
			coins.SomeRandomPosition[i].transform.position = new Vector3(i, 2, 0);
		}

		var ball = Make("ball", null, "Player");
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<Rigidbody2D>();
		var ballScript = ball.AddComponent<BALL_SCRIPT>();
		ballScript.coinScript = coins;
		// Five inactive death particle systems; the test with skin 3 expects the one at index 3 to
		// play.
		ballScript.destroyParticles = Enumerable.Range(0, 5).Select(i => Inactive(Make("death" + i)).AddComponent<ParticleSystem>()).ToArray();
		ballScript.smallbaldeParticals = Add<ParticleSystem>("pickup").gameObject;
		ballScript.coinPickSound = new AudioClip { name = "coin" };
		ballScript.edgeHitSound = new AudioClip { name = "edge" };
		ballScript.deathSound = new AudioClip { name = "death" };

		var ring = Make("ring", null, "Edge");
		ring.AddComponent<SpriteRenderer>();
		ring.AddComponent<Rigidbody2D>();
		// The ring's children go centre (0), spikeHolder (1), line (2), then the four spike sets;
		// the sprite test relies on the line being child 2.
		Make("centre", ring);
		Make("spikeHolder", ring);
		Add<SpriteRenderer>("line", ring);
		var game = ring.AddComponent<GAMEMANAGER>();
		// Degrees a second and units a second; the tests work out their expected angles and
		// velocities from these two values.
		game.rotateSpeed = 180;
		game.ballSpeed = 5;
		game.playerBall = ball;
		// These are new Sprite objects, not the store's, and the tests compare the ball's sprite
		// with this array by reference.
		game.SkinsArray = Sprites("skin", 5);
		game.circle_CenterSpriteArray = Sprites("centre", 3);
		game.line_Circle_change = Sprites("line", 3);
		game.scoreText = Add<Text>("score");
		game.bestScoreText = Add<Text>("best");
		game.PauseBtn = Make("pauseButton");
		game.PausePanel = Inactive(Make("pausePanel"));
		// Four spike sets of three spikes, each tagged Finish; the tests take child 0 of a set as
		// its spike.
		game.SetOfSpikes = Enumerable.Range(0, 4).Select(i => Make("spikes" + i, ring)).ToArray();
		foreach (var set in game.SetOfSpikes)
			for (int i = 0; i < 3; i++)
			{
				var spike = Add<SPIKESCRIPT>("spike", set, "Finish").gameObject;
				spike.AddComponent<Animator>();
				spike.AddComponent<Collider2D>();
			}

		// The panel stays inactive, with its rate dialogue inside, until the run ends.
		var panel = Inactive(Make("gameOverPanel"));
		var dialog = panel.AddComponent<GAMEOVER_DIALOGE>();
		dialog.isGamePlay = true;
		dialog.newScore = Add<Text>("newScore", panel);
		dialog.bestScore = Add<Text>("bestScore", panel);
		dialog.RateUsDb = Inactive(Make("rateUsDialog", panel));
		var rate = dialog.RateUsDb.AddComponent<RateUs>();
		rate.GameId = APPCONSTANTS.GameId;
		rate.isRateUsDialog = true;
		rate.dialog = dialog.RateUsDb;
		game.gameOverPanel = panel;
	}

	/// <summary>A touch held at screen x (1080 pixels wide) until Input.held is cleared.</summary>
	public static void Hold(float x)
	{
		// The screen is 1080 pixels wide, so 540 splits it: 900 is a touch on the right half and
		// 100 one on the left. y = 960 is the middle of the 1920-pixel height.
		Input.held = true;
		Input.mousePosition = new Vector3(x, 960, 0);
	}

	/// <summary>The ball enters a trigger: a coin or a spike.</summary>
	public static void Trigger(GameObject ball, GameObject other) =>
		ball.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());

	/// <summary>Two bodies collide, and each is told of the other.</summary>
	public static void Collide(GameObject a, GameObject b)
	{
		// Collision2D carries only the other body's transform, so the scripts can tell what was
		// hit only from that.
		a.SendMessage("OnCollisionEnter2D", new Collision2D { transform = b.transform });
		b.SendMessage("OnCollisionEnter2D", new Collision2D { transform = a.transform });
	}
}
