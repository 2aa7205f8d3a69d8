/*
 * Player ball. Touching a "Coin" trigger plays a sound, adds one to the round score and to the
 * saved coin total, moves the coin to its next spot and plays pickup particles at the ball.
 * Touching "Finish" plays the death effect for the selected skin, sets GAMEMANAGER.isGameOver (its
 * Update then runs the game-over flow), hides the coin and destroys the ball.
 */
using UnityEngine;
using UnityEngine.UI;

public class BALL_SCRIPT : MonoBehaviour {


	public COIN_SCRIPT coinScript;
	public ParticleSystem[] destroyParticles;

	private AudioSource audioSource;
	public AudioClip coinPickSound, edgeHitSound,deathSound;

	public GameObject smallbaldeParticals;
	void Awake ()
	{
		audioSource = GameObject.FindWithTag ("SoundManager").GetComponent<AudioSource> ();

	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.transform.CompareTag ("Coin")) {
			
			audioSource.PlayOneShot (coinPickSound);
			GAMEMANAGER._score ++;
			APPCONSTANTS.SetTotalScore (APPCONSTANTS.GetTotalScore () + 1);
			ChangeCoinPos ();		
			PlayPickupParticles (this.transform.position);
		}


		if (collision.transform.CompareTag ("Finish")) {
			
			audioSource.PlayOneShot (deathSound);
			// Indexed by selectedSkin, so this array needs one particle system per skin, in skin
			// order.
			destroyParticles[APPCONSTANTS.selectedSkin].gameObject.SetActive (true);
			destroyParticles[APPCONSTANTS.selectedSkin].transform.position = this.transform.position;
			destroyParticles[APPCONSTANTS.selectedSkin].Play ();
			GAMEMANAGER.isGameOver = true;
			coinScript.transform.GetChild (0).gameObject.SetActive (false);
			Destroy (gameObject);
		}

	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.transform.CompareTag ("Edge")) {
			
			audioSource.PlayOneShot (edgeHitSound);
		}
	}

	public void ChangeCoinPos (){
		
		// Disabled first so the coin cannot fire again before SpawnCoin moves it and turns its
		// collider back on.
		coinScript.transform.GetChild (0).gameObject.GetComponent<Collider2D> ().enabled = false;
		coinScript.SpawnCoin ();

	}

	void PlayPickupParticles(Vector3 position){
		smallbaldeParticals.transform.position = position;
		smallbaldeParticals.SetActive (true);
		smallbaldeParticals.GetComponent<ParticleSystem> ().Play ();
	}
}
