/*
 * Game-over panel. Each time it is enabled, it shows the scores and advances two counters. The
 * rate dialog opens on the 11th gameplay showing while "Rated" is 0. An end-of-loop ad shows on
 * every 6th showing: adCounter goes 1 to 6, and 6 > 5 shows the ad and resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GAMEOVER_DIALOGE : MonoBehaviour {

	public Text newScore;
	public Text bestScore;
	public bool mainMenu=false;

	int temp1 = 0;
	public GameObject RateUsDb;
	static public int rateCounter=0;
    public bool isGamePlay = false;

	string leaderboardId = "YOUR_LEADERBOARD_ID";

	void OnEnable(){
        if (isGamePlay)
        {
            rateCounter++;
            if (PlayerPrefs.GetInt("Rated") == 0 && rateCounter > 10)
            {
                RateUsDb.SetActive(true);
                rateCounter = 0;
            }
			
        }
		APPCONSTANTS.adCounter++;
       newScore.text = "Score: " + GAMEMANAGER._score;
		bestScore.text = "High Score: " + APPCONSTANTS.GetHighScore();

		if (APPCONSTANTS.adCounter > 5){
			APPCONSTANTS.ShowGameLoopEnd();
			APPCONSTANTS.adCounter = 0;
		}
	}
	void OnDisable(){
		APPCONSTANTS.isGameOver = false;
	}

	public void closerateUsDb(){
		RateUsDb.SetActive (false);
	}
}
