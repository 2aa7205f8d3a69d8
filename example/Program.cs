/*
 * Runs one short session of the game and prints what the scripts leave behind at each step: menu,
 * store, a run with touches, coin pickups and a spike hit, then replay, a skin purchase and an
 * in-app purchase. Scene loads and Host.Frame or Host.Run stand in for the engine's loop, so the
 * waits between prints decide which of the scripts' timers have fired by then.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does the engine's part for one short session: loads the scenes, runs frames, holds touches and
// delivers contacts. All that it prints was worked out by the scripts in src/.
Scenes.Register();
SceneManager.LoadScene(0);
// One frame runs Start on the scene-0 scripts, since Start only runs on the first frame after they
// wake.
Host.Frame(1 / 32f);
SceneManager.LoadScene(1);
Host.Frame(1 / 32f);
Console.WriteLine("Menu: music volume " + GameObject.Find("music").GetComponent<AudioSource>().volume);

SceneManager.LoadScene(2); // as the menu's play button would
Console.WriteLine("Store: coins " + GameObject.Find("coins").GetComponent<UnityEngine.UI.Text>().text);
GameObject.Find("skin0").GetComponent<CHARACTER_SCRIPT>().OpenPriceDialogue();
// Skin 0 is unlocked at price 0, so opening it starts a delayed move to the game; 1.1 s lets that
// load happen before the ring is looked up.
Host.Run(1.1f);

var game = GameObject.Find("ring").GetComponent<GAMEMANAGER>();
var ball = game.playerBall;
Console.WriteLine($"Game (scene {SceneManager.GetActiveScene().buildIndex}): {game.bestScoreText.text}, ball {ball.GetComponent<SpriteRenderer>().sprite.name}");
// Two seconds is past the point where the run drops the ball, so its velocity reads -ballSpeed,
// which is -5 here.
Host.Run(2);
Console.WriteLine($"Ball dropped with velocity {ball.GetComponent<Rigidbody2D>().velocity.y}");
Scenes.Hold(900);
// x = 900 is right of the 540-pixel centre; half a second at rotateSpeed 180 turns the ring to
// -90.
Host.Run(0.5f);
Console.WriteLine("Touch on the right: ring at " + game.transform.eulerAngles.z);
Scenes.Hold(100);
// A full second on the left half adds 180, which brings the ring from -90 to +90.
Host.Run(1);
Console.WriteLine("Touch on the left: ring at " + game.transform.eulerAngles.z);
// Releasing the touch keeps later frames from turning the ring.
Input.held = false;

Scenes.Collide(ball, game.gameObject);
Console.WriteLine("Ball meets the ring: spike set " + GAMEMANAGER.currentSetOfHurdle + " comes out");
for (int i = 0; i < 2; i++)
{
	// Each pickup moves the coin on, and the frame after it lets the score text catch up.
	Scenes.Trigger(ball, GameObject.FindWithTag("Coin"));
	Host.Frame(1 / 32f);
	Console.WriteLine("Coin: score " + game.scoreText.text);
}
// Child 0 of the set that is out is a spike tagged Finish; 1.2 s covers the delay before the
// game-over panel shows.
Scenes.Trigger(ball, game.SetOfSpikes[GAMEMANAGER.currentSetOfHurdle].transform.GetChild(0).gameObject);
Host.Run(1.2f);
var dialog = game.gameOverPanel.GetComponent<GAMEOVER_DIALOGE>();
Console.WriteLine($"Game over: {dialog.newScore.text}, {dialog.bestScore.text}");

game.ReplayGame();
Host.Run(1.1f);
// The replay reloaded scene 3, so the old ring is destroyed and the new one must be found again.
game = GameObject.Find("ring").GetComponent<GAMEMANAGER>();
Console.WriteLine($"Replay: score {GAMEMANAGER._score}, {game.bestScoreText.text}");
game.LoadAnyLevel(2);
Host.Run(1.1f);

var skin = GameObject.Find("skin1").GetComponent<CHARACTER_SCRIPT>();
Console.WriteLine($"Store: coins {skin.totalCoins.text}, skin1 costs {skin.charPrice}");
skin.OpenPriceDialogue();
skin.buy_Yes_Bttn();
Console.WriteLine($"Buy skin1: unlocked {skin.isUnlocked}, coins {skin.totalCoins.text}, buy panel open {skin.buyPanelsParent.GetChild(1).gameObject.activeSelf}");

GameObject.Find("billing").GetComponent<InAppBtn>().PurchaseCall(InAppBtn.SKU_BUY_PRO);
Console.WriteLine("In-app purchase of pro: RemoveAds " + PlayerPrefs.GetInt("RemoveAds"));
