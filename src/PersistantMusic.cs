/*
 * Keeps one music object alive across scene loads and sets its volume per scene, muting it in
 * scene 3 once APPCONSTANTS.isGameOver is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersistantMusic : MonoBehaviour
{
	AudioSource audioSource;
	public static PersistantMusic instance = null;

	// Use this for initialization
	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
		// A copy that arrives with a later scene destroys itself, so the first instance stays the
		// only player.
		if (instance != null && instance != this) 
		{
			Destroy (this.gameObject);
		}else 
		{
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

	void Update ()
	{
		if (SceneManager.GetActiveScene ().buildIndex == 3) 
		{
			if (!APPCONSTANTS.isGameOver) 
			{
				audioSource.volume = 0.7f;
			} else 
			{
				audioSource.volume = 0f;
			}
		}
	}

	void OnLevelWasLoaded (int level)
	{
		if (level == 1) 
		{
			audioSource.volume = 0.3f;
		}
		
		if (level == 2) 
		{
			audioSource.volume = 0.6f;
		}
	}
}
