/*
 * Store tile for one character. In Awake, lock state is read from PlayerPrefs using the
 * GameObject's name as the key. charId 0 is always unlocked, and charId 4 is unlocked once the
 * game has been rated. A tap on an unlocked tile fades out and loads the next scene with this skin
 * selected. On a locked tile, charId 4 opens the rating page and every other id opens its buy
 * panel, where coins are spent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CHARACTER_SCRIPT : MonoBehaviour {

	public int charPrice;
	public int charId;
	public Transform buyPanelsParent;
	public Text totalCoins;
	public bool isUnlocked;

	private GameObject buyPanel;
	private Text buyPanelTextLine;
	private Image myImage;
	private Image myLock;
	private Image charImageForBuyPanel;

	public Animator fadePanelAnimator;
	public ParticleSystem confetties;

	public AudioClip unlockSound;
	private AudioSource audioSource;

	void Awake ()
	{
		audioSource = GameObject.FindWithTag ("SoundManager").GetComponent<AudioSource> ();
		totalCoins.text = APPCONSTANTS.GetTotalScore().ToString();

		// The panel is picked by position, so buyPanelsParent's children must be ordered by
		// charId.
		buyPanel = buyPanelsParent.transform.GetChild (charId).gameObject;
		buyPanel.transform.GetChild (0).transform.GetChild (1).gameObject.GetComponent <Text> ().text = "Unlock with\n" + charPrice + " ";

		myImage = transform.GetChild (0).GetComponent<Image>();
		myLock = transform.GetChild (1).GetComponent<Image>();

		charImageForBuyPanel = buyPanel.transform.GetChild (0).transform.GetChild (0).GetComponent<Image>();

		if (charId != 0) {
			if (APPCONSTANTS.GetLock (name) == 1) {
				myLock.gameObject.SetActive (false);
				isUnlocked = true;
			} else {
				myLock.gameObject.SetActive (true);
				isUnlocked = false;
			}

			// Rating also unlocks this tile and saves that state, so the check survives even if
			// the lock key was never written.
			if (charId == 4 && APPCONSTANTS.GetIsRated () == 1) {
				isUnlocked = true;
				APPCONSTANTS.SetLock (name, 1);
				myLock.gameObject.SetActive (false);
			}

		} else {
			isUnlocked = true;
			myLock.gameObject.SetActive (false);

		}
	}

	public void OpenPriceDialogue(){
		if (isUnlocked) {
			fadePanelAnimator.SetTrigger ("FadeIn");
			Invoke ("PlayGame", 1);
		} else {
			PurchaseIt ();
		}
	}

	void PurchaseIt ()
	{
		
		if (charId == 4) {
			// The unlock is saved only if a network is reachable at this moment; the lock icon is
			// cleared two seconds later by DisableTheLock.
			if (!isUnlocked && APPCONSTANTS.GetIsRated () == 0) {
				APPCONSTANTS.OpenRateLink ();
				if (Application.internetReachability != NetworkReachability.NotReachable) {
					APPCONSTANTS.SetLock (name, 1);
					Invoke ("DisableTheLock", 2);
					audioSource.PlayOneShot (unlockSound);
				}
			}
		} else {
			charImageForBuyPanel.sprite = myImage.sprite;
			buyPanel.SetActive (true);
		}
	}

	public void DisableTheLock ()
	{
		isUnlocked = true;
		myLock.gameObject.SetActive (false);
	}

	public void buy_Yes_Bttn (){
		
		// Example: a total of 150 and a price of 100 leave 50 saved and shown. Short of the price,
		// the panel just closes after AppController.inAppCoinsAdded is set.
		if (APPCONSTANTS.GetTotalScore () >= charPrice) {
			audioSource.PlayOneShot (unlockSound);
			confetties.Play ();
			APPCONSTANTS.SetTotalScore (APPCONSTANTS.GetTotalScore () - charPrice);
			totalCoins.text = APPCONSTANTS.GetTotalScore().ToString();
			APPCONSTANTS.SetLock (name, 1);

			isUnlocked = true;
			myLock.gameObject.SetActive (false);
			buyPanel.SetActive (false);

		} else {
			AppController.inAppCoinsAdded = 1000;
			buyPanel.SetActive (false);
		}
	}

	public void buy_Cancel_Bttn (){
		buyPanel.SetActive (false);
	}


	void PlayGame(){
		APPCONSTANTS.selectedSkin = charId;
		// Loads the scene after the current one in build order.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}
}
