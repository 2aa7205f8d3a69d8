/*
 * Each spike plays its "In" animation trigger one second after Awake.
 */
using UnityEngine;

public class SPIKESCRIPT : MonoBehaviour {

	bool gameStarted;

	void Awake ()
	{
		Invoke ("startUpFunc", 1f);
	}
	public void startUpFunc ()
	{
		GetComponent<Animator> ().SetTrigger ("In");
	}

}
