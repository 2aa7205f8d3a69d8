/*
 * Runs one round from the rotating ring it sits on. While the pointer is held, the ring turns
 * clockwise if the pointer is right of world x = 0 and the other way otherwise. The ball is
 * dropped 2 s after Start. Each time the ball hits the ring, the spike set raised last is lowered
 * and a random set is raised. The static score, game-over and hurdle fields are shared with
 * BALL_SCRIPT and GAMEOVER_DIALOGE.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GAMEMANAGER : MonoBehaviour {
   
	public static int _score;
	public static int _bestScore;
	public static int playedScorre = 0;

	[Range (0f,500f)]
	public float rotateSpeed;

	[Range (0f,10f)]
	public float ballSpeed;
	/// <summary>
	/// Only read by DestroyOldHurdle; each SpawnNewHurdle overwrites it, so it names the set raised
	/// most recently.
	/// </summary>
	public static int previousSetOfHurdle = 3;
	public static int currentSetOfHurdle;

	public Text scoreText;
	public Text bestScoreText;
	private GameObject fadePanel;
	public GameObject gameOverPanel;
	public GameObject playerBall;
	public GameObject[] SetOfSpikes;
	public Sprite[] SkinsArray;

	public static bool gameIsStartedNow;
	public static bool isGameOver;
	private bool isLeftBttnPressed, isRightBttnPressed;

	private Rigidbody2D ballRigidBody2d, myRigidBody2d;


	public float speed;
	public static Vector3 mousePos;

	public bool paused = false;

	public GameObject PauseBtn;
	public GameObject PausePanel;

	public Sprite[] circle_CenterSpriteArray;
	public Sprite[] line_Circle_change;
	void Start ()
	{
		playerBall.GetComponent<SpriteRenderer> ().sprite = SkinsArray [APPCONSTANTS.selectedSkin];
		fadePanel = GameObject.Find ("fadePanel");
		isGameOver = false;
		_score = 0;
		bestScoreText.text = "Best : " + APPCONSTANTS.GetHighScore ();

        // 1.5 s until a hurdle set is raised, then another 0.5 s until ReleaseBall.
        Invoke("StartUpFunc", 1.5f);

		ballRigidBody2d = playerBall.GetComponent<Rigidbody2D> ();
		myRigidBody2d = gameObject.GetComponent<Rigidbody2D> ();
		paused = false;

		// Center sprite changes every 3 s and line sprite every 6 s, each first firing after one
		// interval.
		InvokeRepeating ("CircleSpriteRanodmChange_Fun", 3f, 3f);
		InvokeRepeating ("Line_CircleSpriteRanodmChange_Fun", 6f, 6f);
    }

    public void StartUpFunc()
    {
		SpawnNewHurdle ();
		Invoke ("ReleaseBall", 0.5f);
    }

    public void ReleaseBall()
    {
        ballRigidBody2d.velocity = new Vector2(0, -ballSpeed);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.CompareTag("Player") && !isGameOver)
        {
            // Lowering must come before spawning, because SpawnNewHurdle overwrites the index this
            // call reads. If the same set is drawn again, it gets "In" and then "Out".
            DestroyOldHurdle();
			SpawnNewHurdle ();
			print ("Come Here");
        }
    }
	void CircleSpriteRanodmChange_Fun ()
	{
		// The int overload of Random.Range excludes its max, so the index always falls within the
		// array.
		int randomValue = UnityEngine.Random.Range (0, circle_CenterSpriteArray.Length);
		GetComponent<SpriteRenderer> ().sprite = circle_CenterSpriteArray [randomValue];
	}
	void Line_CircleSpriteRanodmChange_Fun ()
	{
		int randomValue = UnityEngine.Random.Range (0, line_Circle_change.Length);
		transform.GetChild (2).GetComponent<SpriteRenderer> ().sprite = line_Circle_change [randomValue];
	}
    void Update()
    {
		

		if (_score > 0) {
			scoreText.gameObject.SetActive (true);
			scoreText.text = "" + _score;
		} else {
			scoreText.gameObject.SetActive (false);
		}

		// Uses <=, so it also writes when equal, including 0 against 0 at round start.
		if (APPCONSTANTS.GetHighScore () <= _score) {
			APPCONSTANTS.SetHighScore (_score);
			_bestScore = _score;
		}

		if (!isGameOver) {
			if (Input.GetMouseButton (0)) {
				mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				if (mousePos.x >= 0) {
					transform.Rotate (Vector3.back * rotateSpeed * Time.deltaTime);
				} else {
					transform.Rotate (Vector3.forward * rotateSpeed * Time.deltaTime);
				}
			}
		} else {
				// The flag is cleared at once, so this branch runs for only one frame per death;
				// GameOver is scheduled a second later unless the panel already shows.
				isGameOver = false;
				APPCONSTANTS.isGameOver = true;
				fadePanel.GetComponent<Animator> ().SetTrigger ("FadeIn");
				if (!gameOverPanel.activeInHierarchy) {
				Invoke ("GameOver", 1f);
				}
		}
    }
	public void GameOver ()
	{
		fadePanel.GetComponent<Animator> ().SetTrigger ("FadeOut");
		gameOverPanel.SetActive (true);
	}
    public void SpawnNewHurdle()
    {
	
		// previous and current end up equal; the old value is used only by the DestroyOldHurdle
		// call made before this.
		currentSetOfHurdle = UnityEngine.Random.Range (0, SetOfSpikes.Length);
		previousSetOfHurdle = currentSetOfHurdle;
		UpdateSpikesChildsAlso (SetOfSpikes [currentSetOfHurdle], SetOfSpikes [currentSetOfHurdle].transform.childCount, "Out"); 
    }

	public void DestroyOldHurdle ()
	{
		UpdateSpikesChildsAlso (SetOfSpikes [previousSetOfHurdle], SetOfSpikes [previousSetOfHurdle].transform.childCount, "In");
	}

	/// <summary>
	/// Every child of the hurdle must carry an Animator, or GetComponent returns null and
	/// SetTrigger throws.
	/// </summary>
	public void UpdateSpikesChildsAlso(GameObject hurdle, int childCount, string animName)
	{
		for (int i = 0; i < childCount; i++) {
			hurdle.transform.GetChild (i).gameObject.GetComponent <Animator> ().SetTrigger (animName);
		}
		
	}

	public void GameOverPanel_False()
	{
        gameOverPanel.SetActive(false);
        // Reloads this scene; Start resets _score and isGameOver.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}

	public void LoadAnyLevel (int levelIndex)
	{
		// Only 1 (menu) and 2 (store) do anything. timeScale is restored because Invoke runs on
		// scaled time and would never fire while paused.
		if(levelIndex == 1){
			fadePanel.GetComponent<Animator> ().SetTrigger ("FadeIn");
			Time.timeScale = 1;
			Invoke ("LoadMenu",1);
		}
		if(levelIndex == 2){
			fadePanel.GetComponent<Animator> ().SetTrigger ("FadeIn");
			Time.timeScale = 1;
			Invoke ("LoadStore",1);
		}
	}
	public void LoadStore ()
	{
		SceneManager.LoadScene(2);			
	}
	public void LoadMenu ()
	{
		SceneManager.LoadScene(1);			
	}

	public void ReplayGame()
    {
		fadePanel.GetComponent<Animator> ().SetTrigger ("FadeIn");
		Invoke ("GameOverPanel_False", 1);
		Time.timeScale = 1;
	}

	public void pauseBtn()
	{
		// The paused flag flips on each call, toggling between a frozen game with the pause panel
		// shown and normal speed with the pause button shown.
		paused = !paused;

		if (paused)
		{
			Time.timeScale = 0;
			PauseBtn.SetActive (false);
			PausePanel.SetActive (true);
		}
		else if (!paused)
		{
			Time.timeScale = 1;
			PauseBtn.SetActive (true);
			PausePanel.SetActive (false);

		}

	}
}
