/*
 * On each enable, possibly shows an end-of-round interstitial ad, skipped when the stored
 * "RemoveAds" value is nonzero. Mini mode shows one every third enable through a static counter.
 * Other modes show one whenever MainModeSceneCounter is zero. When Chartboost has no cached
 * interstitial, an AdMob one is shown instead and Chartboost caches one for later.
 */
using UnityEngine;
using ChartboostSDK;

public class GameLoopEndChartBoost : MonoBehaviour
{
    public bool isMini;
    public static int MainModeSceneCounter = 0;
    public static int numberofOver = 0;
    void Start()
    {
    }
    void OnEnable()
    {
        if (isMini)
        {
            numberofOver++;
            // The counter runs 1, 2, 3; the ad shows at 3 and the counter resets, so the next ad
            // comes three enables later.
            if (numberofOver > 2)
            {
                ShowGameLoopEnd();
                numberofOver = 0;
            }
        }
        else if (MainModeSceneCounter == 0)
        {
            ShowGameLoopEnd();
            MainModeSceneCounter = 0;
        }
    }
    void ShowGameLoopEnd()
    {
        if (PlayerPrefs.GetInt("RemoveAds") == 0)
        {
            if (Chartboost.hasInterstitial(CBLocation.GameLoopEnd))
                Chartboost.showInterstitial(CBLocation.GameLoopEnd);
            else
            {
                GameObject.Find("AdMob").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
                Debug.Log("CB Pangay admob int GLE");
                Chartboost.cacheInterstitial(CBLocation.GameLoopEnd);
            }
        }
    }
}
