/*
 * Static, cross-scene store for game flags and for the keys and accessors that save scores, the
 * rated flag, per-character lock state and the games-played count in PlayerPrefs. The three ad
 * methods follow one pattern: do nothing when the "RemoveAds" pref is nonzero; otherwise show a
 * cached Chartboost interstitial for their location, or request one for next time and show the
 * AdMob object's interstitial right away. Unset PlayerPrefs ints read as 0, so a fresh install
 * starts with zero scores and every character locked.
 */
using UnityEngine;
using ChartboostSDK;

public class APPCONSTANTS {
	
	public static int selectedSkin;
	public static int adCounter = 0;
	public static bool isGameOver=false;
	public static bool hasPurchasedCoins = false;
	public static bool hasCacheLoaded = false;
	public static bool isGameFirstTime  = false;
	public static bool isMusic = false;


	public static string GameId = "com.example.freegame.bladebattle";
	/// <summary>
	/// Built once when the class is initialized, so assigning GameId later does not change this
	/// link.
	/// </summary>
	public static string rateLink = "market://details?id=" + GameId;
	public static string moreGamesLink = "market://search?q=pub:Game+Magic+Studio ";


	public static string _newScore = "NewScore";
	public static string _highScore = "HighScore";
	public static string _totalScore = "TotalScore";
	public static string _isRated = "IsRated";
   
	

	public static void LoadAdsCache (){
	}
	public static void ShowGameLoopEnd (){
		if (PlayerPrefs.GetInt ("RemoveAds") == 0) {
			if (Chartboost.hasInterstitial (CBLocation.GameLoopEnd)) {
				Chartboost.showInterstitial (CBLocation.GameLoopEnd);
			} else {
				Chartboost.cacheInterstitial (CBLocation.GameLoopEnd);
				// Needs a scene object named "AdMob" that carries this component; if Find returns
				// null, this line throws.
				GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial();
				Debug.Log ("cb pangay gameloopend failover");
			}
		}
	}
	public static void ShowMainMenuAds (){
		if (PlayerPrefs.GetInt ("RemoveAds") == 0) {
			if (Chartboost.hasInterstitial (CBLocation.MainMenu)) {
				Chartboost.showInterstitial (CBLocation.MainMenu);
			} else {
				Chartboost.cacheInterstitial (CBLocation.MainMenu);
				GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial();
				Debug.Log ("Cb Pangay MainMenu failover");
			}
		}
		// Set even when ads are removed or no ad was shown.
		AppController.chartBoostMainMenu = true;
	}
	public static void ShowStaticAds (){
		if (PlayerPrefs.GetInt ("RemoveAds") == 0) {
			if (Chartboost.hasInterstitial (CBLocation.Static)) {
				Chartboost.showInterstitial (CBLocation.Static);
			} else {
				Chartboost.cacheInterstitial (CBLocation.Static);
				GameObject.Find ("AdMob").GetComponent<GoogleMobileAdsDemoScript> ().ShowInterstitial();
				Debug.Log ("Cb Pangay Static failover");
			}
		} 
	}

	public static void SetIsRated(){
		PlayerPrefs.SetInt (_isRated,1);
	}
	public static int GetIsRated(){
		return PlayerPrefs.GetInt (_isRated);
	}
	public static void OpenRateLink(){
		// The rated flag is saved before the store page is opened, so it stays set even if the URL
		// does not open.
		SetIsRated ();
		Application.OpenURL (rateLink);
	}
	public static void OpenMoreGamesLink(){
		Application.OpenURL (moreGamesLink);
	}


	public static void SetNewScore(int newScore){
		PlayerPrefs.SetInt (_newScore,newScore);
	}
	public static int GetNewScore(){
		return PlayerPrefs.GetInt (_newScore);
	}
	public static void SetHighScore(int highScore){
		PlayerPrefs.SetInt (_highScore,highScore);
	}
	public static int GetHighScore(){
		return PlayerPrefs.GetInt (_highScore);
	}
	public static void SetTotalScore(int totalScore){
		PlayerPrefs.SetInt (_totalScore,totalScore);
	}
	public static int GetTotalScore(){
		return PlayerPrefs.GetInt (_totalScore);
	}


	/// <summary>
	/// The character's name is the PlayerPrefs key itself; 1 marks it unlocked, and an unset key
	/// reads as 0 (locked).
	/// </summary>
	public static void SetLock(string charName, int lockState){
		PlayerPrefs.SetInt (charName,lockState);
	}
	public static int GetLock(string charName){
		return PlayerPrefs.GetInt (charName);
	}
		
	const string GamesPlayedKey = "GamplayKey";
	/// <summary>
	/// Adds to the stored count rather than replacing it, e.g. stored 4 and AddGamesPlayed(1) gives
	/// 5.
	/// </summary>
	public static void AddGamesPlayed(int count){
		PlayerPrefs.SetInt(GamesPlayedKey,GetGamesPlayed() + count);
	}
	public static int GetGamesPlayed(){
		return PlayerPrefs.GetInt (GamesPlayedKey);
	}
}
