using UnityEngine;

public class COIN_SCRIPT : MonoBehaviour {

	public GameObject[] SomeRandomPosition;
	int curPosIndx = 0;

	// Use this for initialization
	void Start () {
		// Counts one game played per run, when the coin starts.
		APPCONSTANTS.AddGamesPlayed (1);
		SpawnCoin ();
	}

	public void SpawnCoin ()
	{
		transform.GetChild (0).transform.position = SomeRandomPosition [curPosIndx].transform.position;
		transform.GetChild (0).GetComponent<Collider2D> ().enabled = true;

		// Positions cycle in order and wrap, e.g. with 3 entries: 0, 1, 2, 0.
		curPosIndx++;
		curPosIndx %= SomeRandomPosition.Length;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
