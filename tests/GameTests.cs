/*
 * xUnit tests that drive the example's scene layouts through the engine above and check what the
 * game scripts leave behind: the start of a run, ring turning, coins, spikes and game over, pause,
 * replay, store purchases, rating, ads, billing and music. The constructor resets the process-wide
 * state that would carry over between tests and registers the scenes again, and parallel runs are
 * turned off because all of it is static. Time moves only through Host.Frame and Host.Run in steps
 * of 1/32 s, so most waits come in pairs on either side of a script's delay: one check just before
 * it fires and one just after.
 */
using System.Linq;
using ChartboostSDK;
using OnePF;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as the app does: nothing loaded, empty PlayerPrefs, a network; then the example's scenes.
public class GameTests
{
	const float Step = 1 / 32f;

	public GameTests()
	{
		// Quit clears objects, timers and timeScale but keeps PlayerPrefs, so they are wiped on
		// the next line.
		Application.Quit();
		PlayerPrefs.DeleteAll();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Input.held = false;
		Scenes.Register();
	}

	static GAMEMANAGER Play(int skin = 0)
	{
		// Set before the load, so the run's scripts already see the skin when they wake; the one
		// frame then runs their Start.
		APPCONSTANTS.selectedSkin = skin;
		SceneManager.LoadScene(3);
		Host.Frame(Step);
		return GameObject.Find("ring").GetComponent<GAMEMANAGER>();
	}

	static Animator Spike(GameObject set) => set.transform.GetChild(0).GetComponent<Animator>();
	static GameObject Coin => GameObject.FindWithTag("Coin");
	/// <summary>
	/// The spike of the set that is out, chosen through the static currentSetOfHurdle.
	/// </summary>
	static GameObject OutSpike(GAMEMANAGER game) => Spike(game.SetOfSpikes[GAMEMANAGER.currentSetOfHurdle]).gameObject;
	static GoogleMobileAdsDemoScript AdMob => GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>();
	static CHARACTER_SCRIPT Skin(int id) => GameObject.Find("skin" + id).GetComponent<CHARACTER_SCRIPT>();
	static int Scene => SceneManager.GetActiveScene().buildIndex;

	[Fact]
	public void RunStartsWithSkinBestSpikesThenDropsTheBall()
	{
		// A saved high score of 7 should show as "Best : 7" once the run starts.
		APPCONSTANTS.SetHighScore(7);
		var game = Play(2);
		var body = game.playerBall.GetComponent<Rigidbody2D>();
		Assert.Same(game.SkinsArray[2], game.playerBall.GetComponent<SpriteRenderer>().sprite);
		Assert.Equal("Best : 7", game.bestScoreText.text);
		Assert.Equal(1, APPCONSTANTS.GetGamesPlayed());
		// 0.9 s and then 0.2 s put all sets' "In" between 0.9 and 1.1 s. A further 0.5 s brings
		// one set "Out" with the ball still at rest, and 0.5 s after that the ball falls at
		// -ballSpeed.
		Host.Run(0.9f);
		Assert.All(game.SetOfSpikes, set => Assert.Empty(Spike(set).triggers));
		Host.Run(0.2f);
		Assert.All(game.SetOfSpikes, set => Assert.Equal(new[] { "In" }, Spike(set).triggers));
		Host.Run(0.5f);
		Assert.Single(game.SetOfSpikes, set => Spike(set).triggers.Contains("Out"));
		Assert.Equal(0, body.velocity.y);
		Host.Run(0.5f);
		Assert.Equal(-game.ballSpeed, body.velocity.y);
		Assert.Equal(7, APPCONSTANTS.GetHighScore());
	}

	[Fact]
	public void TouchOnEachHalfTurnsTheRingItsOwnWayButNotAsTheRunEnds()
	{
		var game = Play();
		Scenes.Hold(900);
		Host.Run(0.5f);
		// 0.5 s on the right at 180 degrees a second gives -90. Precision is 3 places because the
		// turn builds up from float steps.
		Assert.Equal(-game.rotateSpeed / 2, game.transform.eulerAngles.z, 3);
		Scenes.Hold(100);
		Host.Run(1);
		Assert.Equal(game.rotateSpeed / 2, game.transform.eulerAngles.z, 3);
		// The left-hand touch is still held here, so an unchanged angle after the spike shows that
		// the end of the run stops the turning.
		Scenes.Trigger(game.playerBall, OutSpike(game));
		Host.Frame(Step);
		Assert.Equal(game.rotateSpeed / 2, game.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void BallMeetingTheRingSwapsTheSpikeSetAndEdgePlaysItsSound()
	{
		var game = Play();
		Host.Run(2);
		var old = game.SetOfSpikes[GAMEMANAGER.currentSetOfHurdle];
		Scenes.Collide(game.playerBall, game.gameObject);
		// The old set runs In, Out, In; Take(3) checks just those first three triggers.
		Assert.Equal(new[] { "In", "Out", "In" }, Spike(old).triggers.Take(3));
		Assert.Equal("Out", OutSpike(game).GetComponent<Animator>().triggers.Last());
		Assert.Equal("edge", GameObject.FindWithTag("SoundManager").GetComponent<AudioSource>().played.Last().name);
	}

	[Fact]
	public void CoinScoresAddsToTheTotalAndMovesOnInTurn()
	{
		APPCONSTANTS.SetTotalScore(5);
		var game = Play();
		var positions = Coin.transform.parent.GetComponent<COIN_SCRIPT>().SomeRandomPosition;
		// The coin starts at position 0 and then moves in turn, 1, 2, 0, so i % 3 gives where it
		// should be after pickup i.
		Assert.Equal(positions[0].transform.position.x, Coin.transform.position.x);
		for (int i = 1; i <= 3; i++)
		{
			Scenes.Trigger(game.playerBall, Coin);
			Assert.Equal(positions[i % positions.Length].transform.position.x, Coin.transform.position.x);
		}
		// The score text changes only on a frame, while the saved total grows straight away: 5 + 3
		// = 8.
		Host.Frame(Step);
		Assert.Equal("3", game.scoreText.text);
		Assert.Equal(8, APPCONSTANTS.GetTotalScore());
		Assert.True(Coin.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void SpikeEndsTheRunAndTheGameOverPanelShowsTheScores()
	{
		// Skin 3 should play death particles index 3, and two coins then beat the saved high score
		// of 1.
		APPCONSTANTS.SetHighScore(1);
		var game = Play(3);
		var ball = game.playerBall;
		var particles = ball.GetComponent<BALL_SCRIPT>().destroyParticles;
		var coin = Coin;
		Scenes.Trigger(ball, coin);
		Scenes.Trigger(ball, coin);
		Host.Frame(Step);
		Scenes.Trigger(ball, OutSpike(game));
		Assert.True(particles[3].isPlaying && particles[3].gameObject.activeSelf);
		Assert.False(coin.activeSelf);
		// True because the ball was destroyed and == treats a destroyed object as null.
		Assert.True(ball == null);
		// 0.9 s then 0.2 s put the game-over panel between those two times.
		Host.Run(0.9f);
		Assert.False(game.gameOverPanel.activeSelf);
		Host.Run(0.2f);
		var dialog = game.gameOverPanel.GetComponent<GAMEOVER_DIALOGE>();
		Assert.Equal("Score: 2", dialog.newScore.text);
		Assert.Equal("High Score: 2", dialog.bestScore.text);
		game.ReplayGame();
		Host.Run(1.1f);
		Assert.Equal(2, APPCONSTANTS.GetHighScore());
	}

	[Fact]
	public void PauseStopsTimeAndItsTimersUntilResumed()
	{
		var game = Play();
		// With timeScale 0, deltaTime is 0 and Time.now stands still, so Run(3) fires no timer: no
		// spikes and no drop.
		game.pauseBtn();
		Assert.Equal(0, Time.timeScale);
		Assert.True(game.PausePanel.activeSelf && !game.PauseBtn.activeSelf);
		Host.Run(3);
		Assert.Empty(Spike(game.SetOfSpikes[0]).triggers);
		Assert.Equal(0, game.playerBall.GetComponent<Rigidbody2D>().velocity.y);
		game.pauseBtn();
		Assert.Equal(1, Time.timeScale);
		Assert.True(!game.PausePanel.activeSelf && game.PauseBtn.activeSelf);
		// Once resumed, 2 s is past the drop delay.
		Host.Run(2);
		Assert.Equal(-game.ballSpeed, game.playerBall.GetComponent<Rigidbody2D>().velocity.y);
	}

	[Fact]
	public void ReplayReloadsTheRunAndMenuOrStoreLoadEvenFromPause()
	{
		var game = Play();
		Scenes.Trigger(game.playerBall, Coin);
		// The replay should clear the score, count a second game played and bring in a new
		// GAMEMANAGER.
		game.ReplayGame();
		Host.Run(1.1f);
		Assert.Equal(3, Scene);
		Assert.Equal(0, GAMEMANAGER._score);
		Assert.NotSame(game, GameObject.Find("ring").GetComponent<GAMEMANAGER>());
		Assert.Equal(2, APPCONSTANTS.GetGamesPlayed());
		game = GameObject.Find("ring").GetComponent<GAMEMANAGER>();
		game.pauseBtn();
		// Paused with timeScale 0, the menu still loads within 1.1 s, so timeScale must be back
		// above zero by then.
		game.LoadAnyLevel(1);
		Host.Run(1.1f);
		Assert.Equal(1, Scene);
		Play().LoadAnyLevel(2);
		Host.Run(1.1f);
		Assert.Equal(2, Scene);
	}

	[Fact]
	public void UnlockedSkinFadesIntoTheRunWearingIt()
	{
		// Skin 2 unlocked from the saved lock and skin 0 at price 0; skin 1 keeps its lock image
		// showing.
		APPCONSTANTS.SetLock("skin2", 1);
		SceneManager.LoadScene(2);
		Assert.True(Skin(0).isUnlocked && Skin(2).isUnlocked);
		Assert.False(Skin(1).isUnlocked);
		Assert.True(Skin(1).transform.GetChild(1).gameObject.activeSelf);
		// Opening an unlocked skin sets FadeIn on the fade panel and moves to the game between 0.9
		// and 1.1 s.
		Skin(2).OpenPriceDialogue();
		Assert.Contains("FadeIn", Skin(2).fadePanelAnimator.triggers);
		Host.Run(0.9f);
		Assert.Equal(2, Scene);
		Host.Run(0.2f);
		var game = GameObject.Find("ring").GetComponent<GAMEMANAGER>();
		Assert.Same(game.SkinsArray[2], game.playerBall.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void BuyingASkinTakesItsPriceOnlyWhenTheCoinsAreThere()
	{
		// 21 coins cover skin 2's price of 20 and leave "1", and the unlock is saved as lock 1.
		APPCONSTANTS.SetTotalScore(21);
		SceneManager.LoadScene(2);
		var skin = Skin(2);
		var panel = skin.buyPanelsParent.GetChild(2).gameObject;
		skin.OpenPriceDialogue();
		Assert.True(panel.activeSelf);
		skin.buy_Yes_Bttn();
		Assert.Equal("1", skin.totalCoins.text);
		Assert.Equal(1, APPCONSTANTS.GetLock("skin2"));
		Assert.True(skin.isUnlocked && !panel.activeSelf);

		// The static count persists across tests, so it is cleared before checking that skin 3, at
		// 50, brings an offer of 1000 coins instead of a sale.
		AppController.inAppCoinsAdded = 0;
		Skin(3).OpenPriceDialogue();
		Skin(3).buy_Yes_Bttn();
		Assert.Equal(1, APPCONSTANTS.GetTotalScore());
		Assert.Equal(1000, AppController.inAppCoinsAdded);
		Assert.False(Skin(3).isUnlocked || skin.buyPanelsParent.GetChild(3).gameObject.activeSelf);

		Skin(1).OpenPriceDialogue();
		Skin(1).buy_Cancel_Bttn();
		// Cancel closes skin 1's buy panel without buying.
		Assert.False(skin.buyPanelsParent.GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void RatingUnlocksSkinFourWithANetworkOrOnTheNextLoad()
	{
		SceneManager.LoadScene(2);
		// With no network, rating opens the link and saves the rated flag, but skin 4 unlocks only
		// on the next store load.
		Application.internetReachability = NetworkReachability.NotReachable;
		Skin(4).OpenPriceDialogue();
		Assert.Equal(APPCONSTANTS.rateLink, Application.openedURL);
		Assert.Equal(1, APPCONSTANTS.GetIsRated());
		Host.Run(2.1f);
		Assert.False(Skin(4).isUnlocked);
		SceneManager.LoadScene(2);
		Assert.True(Skin(4).isUnlocked);

		// The rated flag is wiped so the second half starts unrated, this time with a network.
		PlayerPrefs.DeleteAll();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SceneManager.LoadScene(2);
		Skin(4).OpenPriceDialogue();
		Assert.Equal(1, APPCONSTANTS.GetLock("skin4"));
		Host.Run(2.1f);
		Assert.True(Skin(4).isUnlocked && !Skin(4).transform.GetChild(1).gameObject.activeSelf);
	}

	[Fact]
	public void RatePromptOnTheEleventhGameOverUnlessRatedAndLinksOpen()
	{
		var game = Play();
		var dialog = game.gameOverPanel.GetComponent<GAMEOVER_DIALOGE>();
		// From a counter of 9, the first game over brings no prompt and the next one does. The
		// panel is shut in between so each GameOver can open it again.
		GAMEOVER_DIALOGE.rateCounter = 9;
		game.GameOver();
		Assert.False(dialog.RateUsDb.activeSelf);
		game.gameOverPanel.SetActive(false);
		game.GameOver();
		Assert.True(dialog.RateUsDb.activeSelf);
		dialog.RateUsDb.GetComponent<RateUs>().RateUS_Fun();
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
		Assert.Equal("market://details?id=" + APPCONSTANTS.GameId, Application.openedURL);
		Assert.False(dialog.RateUsDb.activeSelf);

		// Once rated, a game over shows no prompt whatever the counter says.
		GAMEOVER_DIALOGE.rateCounter = 10;
		game.gameOverPanel.SetActive(false);
		game.GameOver();
		Assert.False(dialog.RateUsDb.activeSelf);
		APPCONSTANTS.OpenMoreGamesLink();
		Assert.Equal(APPCONSTANTS.moreGamesLink, Application.openedURL);
	}

	[Fact]
	public void InterstitialsComeFromChartboostWhenCachedElseAdMobAndNeverOnceBoughtOff()
	{
		var game = Play();
		// Empties the Chartboost cache first, so the game-over ad can only come from AdMob.
		Chartboost.showInterstitial(CBLocation.GameLoopEnd);
		// From an ad counter of 4, the first game over shows nothing and the second shows one
		// AdMob interstitial, after which Chartboost is cached again.
		APPCONSTANTS.adCounter = 4;
		game.GameOver();
		Assert.Equal(0, AdMob.interstitialsShown);
		game.gameOverPanel.SetActive(false);
		game.GameOver();
		Assert.Equal(1, AdMob.interstitialsShown);
		Assert.True(Chartboost.hasInterstitial(CBLocation.GameLoopEnd));

		// For each location: a cached ad is shown and uses up the cache; with nothing cached,
		// AdMob shows instead and the location is cached. Once RemoveAds is 1, nothing shows.
		foreach (var (show, location) in new (System.Action, CBLocation)[] {
			(APPCONSTANTS.ShowGameLoopEnd, CBLocation.GameLoopEnd),
			(APPCONSTANTS.ShowMainMenuAds, CBLocation.MainMenu),
			(APPCONSTANTS.ShowStaticAds, CBLocation.Static) })
		{
			PlayerPrefs.SetInt("RemoveAds", 0);
			Chartboost.cacheInterstitial(location);
			int shown = AdMob.interstitialsShown;
			show();
			Assert.False(Chartboost.hasInterstitial(location));
			show();
			Assert.True(Chartboost.hasInterstitial(location));
			Assert.Equal(shown + 1, AdMob.interstitialsShown);
			PlayerPrefs.SetInt("RemoveAds", 1);
			show();
			Assert.Equal(shown + 1, AdMob.interstitialsShown);
		}
		AppController.chartBoostMainMenu = false;
		APPCONSTANTS.ShowMainMenuAds();
		Assert.True(AppController.chartBoostMainMenu);

		PlayerPrefs.SetInt("RemoveAds", 0);
		Chartboost.showInterstitial(CBLocation.GameLoopEnd);
		// With the counter at 1, the first menu load shows no ad; the second shows one from AdMob
		// and sets the counter back to 0.
		GameLoopEndChartBoost.numberofOver = 1;
		SceneManager.LoadScene(1);
		Assert.Equal(0, AdMob.interstitialsShown);
		SceneManager.LoadScene(1);
		Assert.Equal(1, AdMob.interstitialsShown);
		Assert.Equal(0, GameLoopEndChartBoost.numberofOver);
	}

	[Fact]
	public void InAppPurchasesGrantOnlyWhatWasPaidForOnceBillingIsReady()
	{
		SceneManager.LoadScene(0);
		var billing = GameObject.Find("billing").GetComponent<InAppBtn>();
		// Before the first frame the purchase does nothing, so the SKU stays marked as paid. After
		// the frame the unpaid 50000 SKU is refused, and the paid 10000 SKU grants 52.
		OpenIAB.MarkPaid(InAppBtn.SKU_10000_COINS);
		billing.PurchaseCall(InAppBtn.SKU_10000_COINS);
		Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlock"));
		Host.Frame(Step);
		billing.PurchaseCall(InAppBtn.SKU_50000_COINS);
		Assert.Equal(0, PlayerPrefs.GetInt("HintCount"));
		billing.PurchaseCall(InAppBtn.SKU_10000_COINS);
		Assert.Equal(52, PlayerPrefs.GetInt("LevelUnlock"));

		OpenIAB.MarkPaid(InAppBtn.SKU_BUY_PRO);
		billing.PurchaseCall(InAppBtn.SKU_BUY_PRO);
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		Assert.True(AdMob.adHidden);

		// After a quit and a wipe, billing's stored purchases survive, so the owned pro SKU sets
		// RemoveAds again. Consuming it keeps it from reaching later tests.
		Application.Quit();
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
		Host.Frame(Step);
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		OpenIAB.consumeProduct(new Purchase { Sku = InAppBtn.SKU_BUY_PRO });

		billing = GameObject.Find("billing").GetComponent<InAppBtn>();
		// With InAppBtn disabled, a purchase that succeeds straight through OpenIAB grants
		// nothing.
		billing.enabled = false;
		OpenIAB.MarkPaid(InAppBtn.SKU_10000_COINS);
		OpenIAB.purchaseProduct(InAppBtn.SKU_10000_COINS, "");
		Assert.Equal(0, PlayerPrefs.GetInt("LevelUnlock"));
	}

	[Fact]
	public void OneMusicPlaysAcrossScenesAtEachScenesVolume()
	{
		SceneManager.LoadScene(1);
		// One music source sets 0.3 on the menu, 0.6 in the store, 0.7 in a run, and 0 within 0.1
		// s of a death.
		var music = PersistantMusic.instance.GetComponent<AudioSource>();
		Assert.Equal(0.3f, music.volume);
		SceneManager.LoadScene(2);
		Assert.Equal(0.6f, music.volume);
		var game = Play();
		Assert.Equal(0.7f, music.volume);
		Scenes.Trigger(game.playerBall, OutSpike(game));
		Host.Run(0.1f);
		Assert.Equal(0f, music.volume);
		SceneManager.LoadScene(1);
		Assert.Same(music, PersistantMusic.instance.GetComponent<AudioSource>());
		// Back on the menu, the same source carries on and no second "music" object is left, and
		// one frame sets it back to 0.3.
		Assert.Single(GameObject.all, g => g.name == "music");
		Host.Frame(Step);
		Assert.Equal(0.3f, music.volume);
	}

	[Fact]
	public void RingCentreAndLineSpritesChangeEveryThreeAndSixSeconds()
	{
		var game = Play();
		var centre = game.GetComponent<SpriteRenderer>();
		var line = game.transform.GetChild(2).GetComponent<SpriteRenderer>();
		// The centre sprite changes between 2.9 and 3.1 s, and the line's by about 6 s.
		Host.Run(2.9f);
		Assert.Null(centre.sprite);
		Host.Run(0.2f);
		Assert.Contains(centre.sprite, game.circle_CenterSpriteArray);
		Assert.Null(line.sprite);
		Host.Run(3);
		Assert.Contains(line.sprite, game.line_Circle_change);
	}

	// The rules that the game rests on.

	[Fact]
	public void EachSkuGrantsItsOwnRewardAndOwnedPremiumRemovesAds()
	{
		SceneManager.LoadScene(0);
		Host.Frame(Step);
		var billing = GameObject.Find("billing").GetComponent<InAppBtn>();
		foreach (var sku in new[] { InAppBtn.SKU_10000_COINS, InAppBtn.SKU_50000_COINS, InAppBtn.SKU_100000_COINS, InAppBtn.SKU_PREMIUM_PACK })
		{
			OpenIAB.MarkPaid(sku);
			billing.PurchaseCall(sku);
		}
		// Together the four SKUs leave LevelUnlock at 104, twice the 52 that the 10000-coin SKU
		// alone gave above.
		Assert.Equal(104, PlayerPrefs.GetInt("LevelUnlock"));
		Assert.Equal(200000, PlayerPrefs.GetInt("HintCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("ALL"));
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));

		Application.Quit();
		PlayerPrefs.DeleteAll();
		SceneManager.LoadScene(0);
		Host.Frame(Step);
		// After a wipe, the owned premium pack comes back as RemoveAds 1 but leaves ALL at 0.
		OpenIAB.consumeProduct(new Purchase { Sku = InAppBtn.SKU_PREMIUM_PACK });
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
		Assert.Equal(0, PlayerPrefs.GetInt("ALL"));
	}

	[Fact]
	public void RateButtonsKeepASavedRatingAndWaitWhileADialogueIsOpen()
	{
		PlayerPrefs.SetInt("Rated", 1);
		SceneManager.LoadScene(1);
		Host.Frame(Step);
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));

		PlayerPrefs.DeleteAll();
		var button = GameObject.Find("rateButton").GetComponent<RateUs>();
		// While a dialogue is flagged open, RateUS_Fun saves nothing, and the button stays active
		// once rated.
		AppController.isDialogue = true;
		button.RateUS_Fun();
		AppController.isDialogue = false;
		Assert.False(PlayerPrefs.HasKey("Rated"));
		button.RateUS_Fun();
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
		Assert.True(button.gameObject.activeSelf);
	}

	[Fact]
	public void StoreShowsPricesAndARatedSkinFourOpensNoLinkAgain()
	{
		// Already rated, skin 4 loads unlocked with its lock saved. Opening it opens no link and
		// starts a run wearing skin 4.
		APPCONSTANTS.SetIsRated();
		SceneManager.LoadScene(2);
		Assert.Equal("Unlock with\n20 ", Skin(2).buyPanelsParent.GetChild(2).GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Skin(4).isUnlocked);
		Assert.Equal(1, APPCONSTANTS.GetLock("skin4"));
		Application.openedURL = null;
		Skin(4).OpenPriceDialogue();
		Host.Run(1.1f);
		Assert.Null(Application.openedURL);
		Assert.Equal(3, Scene);
		Assert.Equal(4, APPCONSTANTS.selectedSkin);
	}
}
