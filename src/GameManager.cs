/*
 * Runs one pool level from load to result. Start picks the saved level index. StartLevel and
 * LoadLevel keep only that level's child of the editor data, gather its balls with the white ball
 * first, and reset score, tries and pots. While checkForBallsMoving is set, Update polls the balls
 * and calls OnBallsStopped once none is both moving and active; that scores the turn, updates the
 * score multiplier, and then wins, loses or hands the cue back. The static Instance and
 * gameRunning are read by the shot and progress-bar components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

[ExecuteInEditMode]
public class GameManager : MonoBehaviour
{
	public static GameManager Instance { get; private set; }
	/// <summary>
	/// Filled from Camera.main in Awake; ShotPowerScript converts pointer positions to world space
	/// through it.
	/// </summary>
	public static Camera camera;
	public RectTransform topBarRT;

	[HeaderAttribute("Pots")]
	public Pot[] pots;
	public Sprite[] potSprites;
	public Color[] ballsColors;

	[HeaderAttribute("References")]
	[SerializeField]
	public Canvas uiCanvas;
	[SerializeField]
	public GameObject ballMoveCrossPrefab;
	[SerializeField]
	public GameObject ballGrabPrefab;

	[SerializeField]
	LevelEditorData levelEditorData;

	[SerializeField]
	CueController cue;

	public LevelData currentLevel;
	public int currentLevelIndex;
	public GameObject whiteBall;
	public TriesText triesText;
	public TableGraphics tableGraphics;
	public CanvasGroup topBarCG;

	[HeaderAttribute("Tries")]
	public int maxTries = 3;
	public int triesLeft = 3;

	[HeaderAttribute("Ball audio stuff")]
	[SerializeField]
	public AudioClip clip_ball_ball_1;
	[SerializeField]
	public AudioClip clip_ball_ball_2;
	[SerializeField]
	public AudioClip clip_ball_bumper_1;
	[SerializeField]
	public AudioClip clip_ball_bumper_2;
	[SerializeField]
	public AudioClip clip_pot_1;
	[SerializeField]
	public AudioClip clip_pot_2;
	[SerializeField]
	public AudioClip clip_pot_3;

	[HeaderAttribute("Neaktivny Quests")]
	[SerializeField]
	Button questsButton;
	[SerializeField]
	Image questsButtonImg;
	[SerializeField]
	Sprite inactiveQuestsButtonImage;
	[SerializeField]
	TextMeshProUGUI questsButtonText;

	[SpaceAttribute]
	[HideInInspector]
	public bool checkForBallsMoving;
	[HideInInspector]
	public bool movingBall;

	[HideInInspector]
	public bool endGameAnimationPlaying;
	[HideInInspector]
	public bool ballsInMovement;

	/// <summary>
	/// Score multipliers indexed by currentMultiplierIndex, which OnBallsStopped raises by the
	/// turn's pot count and caps at 2.
	/// </summary>
	private int[] multipliers = new int[3] { 1, 2, 4 };
	private int currentMultiplierIndex;

	/// <summary>
	/// Counts correct pots in the current turn; OnBallsStopped reads it for the multiplier and the
	/// missed-shot flag, then zeroes it.
	/// </summary>
	private int pottedBallThisTurnCount;

	public bool pottedWhiteThisTurn;
	public bool blackBallPotted;
	public bool anyBallPotted;
	public bool anyShotMissed;
	public bool needToSpawnWhiteBall;

	/// <summary>
	/// Sum of the score actually added this turn, so a white-zone rollback subtracts exactly that
	/// amount.
	/// </summary>
	public int scoreThisTurn;

	public bool firstTurn = true;
	public int turn = 1;

	/// <summary>
	/// True from LoadLevel until a win or loss; ShotPowerScript ignores input while it is false
	/// unless the tutorial allows shooting.
	/// </summary>
	public static bool gameRunning;
	private bool unlockAllHoles;

	/// <summary>
	/// LoadLevel puts the white ball at index 0; ShowAllControllers places the cue on balls[0].
	/// </summary>
	[HideInInspector]
	public GameObject[] balls;
	[HideInInspector]
	public GameObject[] whiteZones;

	[HideInInspector]
	public Texture2D currentTableBorderTexture;

	[HideInInspector]
	public AudioSource[] audioSources;

	/// <summary>
	/// Set by ShowAllControllers and cleared by HideAllControllers; ShotPowerScript accepts presses
	/// only while it is true.
	/// </summary>
	[HideInInspector]
	public bool hasCueInHand;

	public void SetTopBarInteractable(bool tgl)
    {
		topBarCG.interactable = tgl;
	}

	private void Awake()
	{
		camera = Camera.main;
	}
	void Start()
	{
		Instance = this;

		// Only while playing: the quests button is greyed out up to and including
		// QUEST_UNLOCK_LEVEL, then the level saved under LevelIndex starts, 0 when none is saved.
		if (Application.isPlaying)
		{
			// odklenutie questov
			if (PlayerData.Instance.ReachedLevel <= QuestManager.QUEST_UNLOCK_LEVEL)
            {
				questsButton.interactable = false;
				questsButtonImg.sprite = inactiveQuestsButtonImage;
				questsButtonText.alpha = 0.5f;
            }
			// odklenutie questov

			StartLevel(PlayerPrefs.GetInt("LevelIndex"));
		}
	}

	/// <summary>
	/// True when any non-white ball is still unpotted; with ignoreBlack the Ball8-tagged ball does
	/// not count. With only the white ball left it returns false.
	/// </summary>
	public bool HasAnotherBallAlive(bool ignoreBlack = false)
    {
		bool alive = false;
        for (int i = 0; i < Instance.balls.Length; i++)
        {
			if (balls[i] != whiteBall)
            {
				if (!balls[i].GetComponent<Ball>().poted)
                {
					if (ignoreBlack)
                    {
						if (!balls[i].CompareTag("Ball8"))
                        {
							alive = true;
							break;
						}
                    } else
                    {
						alive = true;
						break;
					}
                }
            }
        }

		return alive;
    }

	/// <summary>
	/// Loads the child of levelEditorData at index i; an index past its child count throws. The
	/// tutorial flag is raised before LoadLevel, so it is already set while the level loads.
	/// Without a finished tutorial, the tutorial drives the first shot; otherwise the cue is shown
	/// directly.
	/// </summary>
	public void StartLevel(int i)
    {
		currentLevelIndex = i;
		if (PlayerData.Instance.TutorialDone == 0)
		{
			Tutorial.Instance.tutorialRunning = true;
		}

		LoadLevel(levelEditorData.transform.GetChild(i).GetComponent<LevelData>());

		if (PlayerData.Instance.TutorialDone == 0)
		{
			Tutorial.Instance.StartTutorial();
		}
		else
		{
			if (Tutorial.Instance != null)
			{
				Tutorial.Instance.gameObject.SetActive(false);
			}

			ShowAllControllers();
		}

		// The top bar accepts input only once the tutorial is done.
		SetTopBarInteractable(PlayerData.Instance.TutorialDone == 1);
		firstTurn = true;
		scoreThisTurn = 0;
	}

	void Update()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		// The loop breaks at the first ball that is both moving and active; only a pass reaching
		// the last index without a break ends the turn. OnBallsStopped clears the flag, so this
		// fires once per shot. A potted white ball postpones the whole check.
		if (checkForBallsMoving)
		{
			if (whiteBall.GetComponent<Ball>().poted)
			{
				return;
			}

			for (int i = 0; i < balls.Length; i++)
			{
				if (balls[i].GetComponent<Ball>().ballInMovement && balls[i].GetComponent<Ball>().ballActive)
				{
					break;
				} else
                {
					if (i == balls.Length - 1)
					{
						OnBallsStopped();

						Debug.Log("<color='#8c03fc'>Balls stopped moving</color>");
					}
				}
			}

		}
	}

	/// <summary>
	/// Waits half a second, then loads the level; it runs only when started with StartCoroutine.
	/// </summary>
	IEnumerator LoadLevelDelayed(LevelData level)
	{
		yield return new WaitForSeconds(0.5f);
		LoadLevel(level);
	}
	/// <summary>
	/// Saves the level's child index under LevelIndex, so RetryLevel's scene reload picks the same
	/// level in Start.
	/// </summary>
	void LoadLevel(LevelData level)
	{
		gameRunning = true;
		for (int i = 0; i < levelEditorData.transform.childCount; i++)
		{
			if (levelEditorData.transform.GetChild(i) == level.transform)
			{
				PlayerPrefs.SetInt("LevelIndex", i);
			}
		}

		Onboarding.Instance.OnStartedLevel(PlayerPrefs.GetInt("LevelIndex", 0));

		currentLevel = level;

		List<GameObject> ballList = new List<GameObject>();
		List<GameObject> whiteZoneList = new List<GameObject>();
		HashSet<int> ballTypesInLevel = new HashSet<int>();

		for (int i = 0; i < levelEditorData.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so the child count and indices stay
			// stable through these loops. Afterwards only the chosen level remains under
			// levelEditorData.
			levelEditorData.transform.GetChild(i).gameObject.SetActive(false);
		}

		level.gameObject.SetActive(true);

		for (int i = 0; i < levelEditorData.transform.childCount; i++)
		{
			if (level.transform != levelEditorData.transform.GetChild(i))
			{
				Destroy(levelEditorData.transform.GetChild(i).gameObject);
			}
		}

		level.gameObject.SetActive(true);

		// Added first so the white ball sits at index 0.
		ballList.Add(whiteBall);
		foreach (var item in level.transform.GetComponentsInChildren<Transform>())
		{
			Ball ball = item.GetComponent<Ball>();

			if (ball != null)
			{
				// Ball tags are Ball plus a number, e.g. Ball12 gives 12; a tag on a Ball object
				// that is not of that form makes int.Parse throw.
				ballTypesInLevel.Add(int.Parse(ball.tag.Replace("Ball", "")));
				ballList.Add(ball.gameObject);
			}

			if (item.CompareTag("WhiteZone"))
			{
				// The tagged object marks a zone; its parent is what gets stored.
				whiteZoneList.Add(item.parent.gameObject);
			}
		}

		balls = ballList.ToArray();
		whiteZones = whiteZoneList.ToArray();

		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].GetComponent<Ball>().ResetBall(true);
		}


		whiteBall.transform.position = level.whiteBallPos;
		GameProgressBar.Instance.ResetScore();

		// Tries come from the level, replacing the inspector default.
		maxTries = level.tries;
		triesText.SetTriesLeft(maxTries, true);

		// Pots are set from the ball numbers present, so a pot can switch to its striped variant.
		level.UpdateTablePots(ballTypesInLevel);

		tableGraphics.UpdateGraphics(level);

		PowerupManager.Instance.DisableAllPowerups();

		blackBallPotted = false;
		anyBallPotted = false;
		anyShotMissed = false;

		// Clears any press left from a previous level, so the power indicator does not keep
		// following the pointer.
		SmoothCueRotation.Instance.mouseDown = false;
		ShotPowerScript.Instance.mouseDown = false;

		StopAllBalls();
	}

	public void RetryLevel()
    {
		Debug.Log("RETRYING LEVEL, currentLevel=" + currentLevel);
		// Reloads scene 1; Start then reads LevelIndex, which LoadLevel saved, so the same level
		// restarts.
		SceneManager.LoadScene(1);
    }

	/// <summary>
	/// Shows tries as 0, flies in a star that is destroyed after 5 seconds, and opens the result
	/// window after 1.2 seconds; AddExtraStar runs alongside with the same delay.
	/// </summary>
	IEnumerator StartEndGameAnimation()
    {
		endGameAnimationPlaying = true;
		triesText.SetTriesLeft(0, false);

		var star = Instantiate(ExtraStarsManager.Instance.star, ExtraStarsManager.Instance.transform).GetComponent<Animator>();
		Destroy(star.gameObject, 5f);
		star.Play("FlyIn");
		StartCoroutine(AddExtraStar());

		yield return new WaitForSeconds(1.2f);
		endGameAnimationPlaying = false;
		ResultWindow.Instance.Open(true);

		yield return null;
    }

	IEnumerator AddExtraStar()
    {
		yield return new WaitForSeconds(1.2f);
		GameProgressBar.Instance.AddExtraStar();
	}

	/// <summary>
	/// Stars are computed with the extra star when tries remain, before AddExtraStar changes the
	/// bar. Only the gain over the stored best goes to PlayerData.Stars: a best of 1 and a new 3
	/// adds 2 and stores 3, while a lower result changes nothing. ReachedLevel advances to
	/// currentLevelIndex + 1 when the stored value is lower.
	/// </summary>
	public void OnWon()
	{
		DisableUI();

		// ulozenie skore
		int earnedStarsCount = GameProgressBar.Instance.GetEarnedStarsCount(triesLeft > 0);
		// predyscore
		int preScore = PlayerPrefs.GetInt("LevelScore" + currentLevelIndex, 0);
		// ak je novy score vacsi, substrahuj skor
		if (earnedStarsCount > preScore)
        {
			// pridaj nove hviezdy do celkoveho score
			PlayerData.Instance.Stars += earnedStarsCount - preScore;
			PlayerPrefs.SetInt("LevelScore" + currentLevelIndex, earnedStarsCount);
		}
		// ulozenie skore

		// Quests
		QuestManager.Instance.OnWon();
		// Quests

		// odovzdanie score

		if (triesLeft == 0)
		{
			// With no tries left there is no extra-star animation, and the result window opens at
			// once.
			ResultWindow.Instance.Open(true);
		}
		else
		{
			StartCoroutine(StartEndGameAnimation());
		}
		// odovzdanie score

		// ak je moj leveler vacsi, pridavam leveler
		if (PlayerPrefs.GetInt("ReachedLevel", 1) < currentLevelIndex + 1)
		{
			PlayerData.Instance.ReachedLevel = currentLevelIndex + 1;

			// prehrat animaciu v buducnosti, ak nehral
			if (PlayerData.Instance.ReachedLevel < 50)
			{
				// PlayedNewLevelAnimation is cleared only when the new reached level is below 50.
				PlayerPrefs.SetInt("PlayedNewLevelAnimation", 0);
			}
		}

		gameRunning = false;
	}

	public void OnLost()
	{
		DisableUI();

		ResultWindow.Instance.Open(false);
		gameRunning = false;
	}

	/// <summary>
	/// Closes whichever overlay windows are open and locks the top bar before a result window
	/// shows.
	/// </summary>
	void DisableUI()
	{
		SetTopBarInteractable(false);
		if (CueShop.Instance.opened)
		{
			CueShop.Instance.CloseShop();
		}
		if (PauseMenu.Instance.opened)
		{
			PauseMenu.Instance.Close();
		}
		if (QuestsMenu.Instance.opened)
		{
			QuestsMenu.Instance.Close();
		}
		if (PowerupInfoMenu.Instance.opened)
		{
			PowerupInfoMenu.Instance.Close();
		}
		if (AboutWindow.Instance.opened)
		{
			AboutWindow.Instance.Close();
		}
		if (InstructionsWindow.Instance.opened)
		{
			InstructionsWindow.Instance.Close();
		}
		if (SettingsWindow.Instance.opened)
		{
			SettingsWindow.Instance.Close();
		}
	}

	/// <summary>
	/// Adds 100 times the current multiplier, e.g. index 2 gives 400; AddScore returns what its cap
	/// let through, and that amount is kept in scoreThisTurn.
	/// </summary>
	public void PottedCorrectBall()
	{
		anyBallPotted = true;
		pottedBallThisTurnCount++;

		int toAdd = 100 * multipliers[currentMultiplierIndex];
		var addedScore = GameProgressBar.Instance.AddScore(toAdd);

		scoreThisTurn += addedScore;
	}

	/// <summary>
	/// Ends a turn, and the order matters. The white ball respawn and the ball stop come first.
	/// Then a white-zone foul undoes the turn's balls and score. Next the multiplier is updated
	/// from the pot count before the counters are cleared. The win check runs before the tries
	/// check, so clearing the table on the last try still wins.
	/// </summary>
	public void OnBallsStopped()
	{
		/// opatovny spawn bielej gule ktora mala byt hozena
		if (needToSpawnWhiteBall)
		{
			whiteBall.GetComponent<Ball>().ResetBall(false);
			needToSpawnWhiteBall = false;
		}

		firstTurn = false;

		checkForBallsMoving = false;
		ballsInMovement = false;
		StopAllBalls();

		for (int i = 0; i < balls.Length; i++)
		{
			balls[i].GetComponent<Ball>().ResetTurnData();
		}

		if (whiteBall.GetComponent<Ball>().insideWhiteZone)
		{
			// The white ball stopped in a white zone, so every ball is reset and the turn's score
			// subtracted. Zeroing the pot count also resets the multiplier and marks a miss below.
			for (int i = 0; i < balls.Length; i++)
			{
				balls[i].GetComponent<Ball>().ResetBall(false);
			}
			GameProgressBar.Instance.AddScore(-scoreThisTurn);
			pottedBallThisTurnCount = 0;
		}

		scoreThisTurn = 0;

		// Powerups are switched off while at least one non-white ball remains.
		if (HasAnotherBallAlive(false))
		{
			PowerupManager.Instance.DisableAllPowerups();
		}

		UnlockPotsIfBlackIsLast();

		// Example: index 0 and two balls potted gives index 2, which is x4; potting the white ball
		// resets to x1 even if other balls went in.
		if (pottedBallThisTurnCount == 0 || pottedWhiteThisTurn)
		{
			currentMultiplierIndex = 0;
		}
		else
		{
			currentMultiplierIndex = Mathf.Min(currentMultiplierIndex + pottedBallThisTurnCount, 2);
		}

		if (pottedBallThisTurnCount == 0)
		{
			anyShotMissed = true;
		}

		// Quests see the turn before its counters are cleared.
		QuestManager.Instance.OnTurnEnded();

		pottedBallThisTurnCount = 0;
		pottedWhiteThisTurn = false;
		blackBallPotted = false;

		if (CheckAllBallsPoted())
		{
			OnWon();
		}
		else
		{
			if (triesLeft > 0)
            {
				ShowAllControllers();

				// The multiplier onboarding appears only while it is unseen, the multiplier is
				// above x1 and the level is not the first.
				if (PlayerData.Instance.SeenOnboarding_MULTIPLIER == 0 && currentMultiplierIndex > 0 && currentLevelIndex != 0)
                {
					MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex], true);
					Onboarding.Instance.ShowMultiplerOnboarding();
				}
                else
                {
					MultiplierText.Instance.SetMultiplier(multipliers[currentMultiplierIndex]);
				}
			}	
			else
            {
				OnLost();
			}
		}
	}

    /// <summary>
    /// When the black ball is the only non-white ball left unpotted, all blocked and colored holes
    /// are unlocked and the white zones removed.
    /// </summary>
    void UnlockPotsIfBlackIsLast()
    {
		bool isBlackBallOnTable = false;
		int aliveBallCount = 0;
		for (int i = 0; i < balls.Length; i++)
        {
			if (!balls[i].GetComponent<Ball>().poted && balls[i] != whiteBall)
            {
				aliveBallCount++;

				if (balls[i].CompareTag("Ball8"))
				{
					isBlackBallOnTable = true;
				}
			}
        }

		if (aliveBallCount == 1 & isBlackBallOnTable)
        {
			unlockAllHoles = true;

			PowerupManager.Instance.UnlockBlockedHoles();
			PowerupManager.Instance.UnlockColoredHoles();
			PowerupManager.Instance.RemoveWhiteZones();
		}
	}

	/// <summary>
	/// Inactive balls always have their move cross hidden, whatever tgl is.
	/// </summary>
	public void ToggleMoveBallPowerupGraphic(bool tgl)
	{
		for (int i = 0; i < balls.Length; i++)
        {
			if (!balls[i].GetComponent<Ball>().ballActive)
            {
				balls[i].GetComponent<Ball>().ballMoveCross?.gameObject.SetActive(false);
			} else
			{
				balls[i].GetComponent<Ball>().ballMoveCross?.gameObject.SetActive(tgl);
			}
			
		}
	}

	/// <summary>
	/// True once every non-white ball, black included, is potted; the same test as
	/// HasAnotherBallAlive(false), inverted.
	/// </summary>
	bool CheckAllBallsPoted()
    {
		bool enemyBallLeft = false;
        for (int i = 0; i < balls.Length; i++)
        {
			if (balls[i] != whiteBall)
            {
				if (!balls[i].GetComponent<Ball>().poted)
                {
					enemyBallLeft = true;
					break;
				}
            }
        }

		return !enemyBallLeft;
    }

	/// <summary>
	/// Zeroes velocity and applies Ball.RESTING constraints to each unpotted ball; potted balls are
	/// left as they are.
	/// </summary>
	void StopAllBalls()
    {
		for (int i = 0; i < balls.Length; i++)
		{
			if (!balls[i].GetComponent<Ball>().poted)
			{
				balls[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
				balls[i].GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				balls[i].GetComponent<Rigidbody>().constraints = Ball.RESTING;
			}
		}
	}

	/// <summary>
	/// Hands the cue to the player: hasCueInHand opens shot input, the cue holder moves to the
	/// white ball's x and y while keeping its own z, and the power indicator returns to zero steps.
	/// </summary>
	public void ShowAllControllers()
	{
		hasCueInHand = true;
		
		Debug.Log("<color='#ffffff'>Showing controllers</color>");

		cue.targetLine.SetActive(true);
		cue.cueHolder.transform.position = new Vector3(balls[0].transform.position.x, balls[0].transform.position.y, cue.cueHolder.transform.position.z);
		cue.cueHolder.SetActive(true);

		ShotPowerScript.Instance.ResetIndicator();

		cue.OnNewTurnStarted();

		ShotPowerScript.Instance.anim.Play("Show");
		SmoothCueRotation.Instance.anim.Play("Show");
	}

	/// <summary>
	/// Reverses ShowAllControllers; ShotPowerScript calls it when a shot fires.
	/// </summary>
	public void HideAllControllers()
	{
		hasCueInHand = false;
		Debug.Log("<color='#ffffff'>Hiding controllers</color>");
		cue.targetLine.SetActive(false);
		cue.cueHolder.SetActive(false);

		ShotPowerScript.Instance.anim.Play("Hide");
		SmoothCueRotation.Instance.anim.Play("Hide");
	}
}
