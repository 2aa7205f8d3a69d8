using UnityEngine;

public class RateUs : MonoBehaviour {

    public string GameId = string.Empty;
    public GameObject dialog, LevelCompleteDB, LevelCompleteParticle;
    public bool  isRateUsDialog;

	// Use this for initialization
	void Start ()
    {
        // Seeds Rated as 0 on first run so the key exists before any rating.
        if (!PlayerPrefs.HasKey("Rated"))
        {
            PlayerPrefs.SetInt("Rated", 0);
            PlayerPrefs.Save();
        }
	}

    public void RateUS_Fun()
    {
        if (!AppController.isDialogue)
        {
            // Both branches save Rated and open the link; only the dialog variant also hides
            // dialog.
            if (isRateUsDialog)
            {
                PlayerPrefs.SetInt("Rated", 1);
                PlayerPrefs.Save();
                Application.OpenURL("market://details?id=" + GameId);
                dialog.SetActive(false);
            }
            else if (!isRateUsDialog)
            {
                PlayerPrefs.SetInt("Rated", 1);
                PlayerPrefs.Save();
                Application.OpenURL("market://details?id=" + GameId);
            }
        }
    }
}
