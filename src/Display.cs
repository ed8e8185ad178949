using UnityEngine;
using UnityEngine.UI;

//The class that describes display operations on one game level
public class Display : MonoBehaviour {
	GameObject player; 													//Player object
	GameObject lifes;													//Text object that shows the quantity of player's lives
	GameObject time_accel;												//The time that remains on hasted timer
	GameObject time_slow;												//The time that remains on slowed timer
	GameObject darkBackground;											//Object that shadows existing elements in window
	public GameObject title;											//Object that shows window's title
	GameObject progress;												//The player's progress

	public GameObject win_or_lose;										//Object that shows the window after win or lose
	public GameObject pauseButton;										//Pause button on main UI
	public GameObject pause;											//The parent object that contains all pause menu elements
	public TextMesh fps;												//Text object that shows current fps
	public GameObject joystick;											//Joystick object (only to view the presence of this object)
	public Button nextLevel;											//Button that starts the next game level
	public FieldManager fm;												//Object of the class FieldManager
	public AudioClip loseSound;											//Sound of the lose
	public AudioClip winSound;											//Sound of the victory
	public Sounds sfx;													//Object of the class Sounds
	GameObject lastChanceWindow;										//Object - window of ads

	Timer timer1;														//Acceleration timer class
	Timer timer2;														//Slowing timer class
	TextMesh text1;														//Text on acceleration timer
	TextMesh text2;														//Text on slowing timer
	TextMesh lifesText;													//Object of the class TextMesh that operates with lifes value
	PlayerController pl;												//Object of the class PlayerController
	ScoreManager sm;													//Object of the class ScoreManager
	Translator translator;												//Object of the class Translator
	CloudSave cloud;													//Object of the class CloudSave

	public TaskSystem ts;												//Object of the class TaskSystem
	int goal;															//Necessary player progress
	int complete;														//Current player progress
	public bool endlessMode;											//Game mode

	float loop;															//Fps counter helper variable
	int frames;															//Fps counter helper variable
	float sumFrames;													//Fps counter helper variable

	void Start () {
		Destroy (GameObject.Find ("FPS"));
		player = GameObject.FindWithTag ("Player");						//Initializing the player object
		lifes = GameObject.Find ("Lifes");
		time_accel = GameObject.Find ("Timer (acceleration)");
		time_slow = GameObject.Find ("Timer (slowing)");
		progress = GameObject.Find ("Progress");
		darkBackground = GameObject.Find ("Dark background");
		lastChanceWindow = transform.gameObject.transform.Find ("Canvas").Find ("Last chance window").gameObject;
		translator = transform.Find ("Canvas").GetComponent<Translator> ();
		cloud = GameObject.Find ("Skins storage").GetComponent<CloudSave> ();


		timer1 = time_accel.GetComponent<Timer> ();
		timer2 = time_slow.GetComponent<Timer> ();

		text1 = time_accel.GetComponent<TextMesh> ();
		text2 = time_slow.GetComponent<TextMesh> ();
		lifesText = lifes.GetComponent<TextMesh> ();
		pl = player.GetComponent<PlayerController>();
		if (endlessMode)
			sm = fm.gameObject.GetComponent<ScoreManager> ();

		// Endless rounds need 70 percent captured, regular levels 80.
		if (endlessMode)
			goal = 70;
		else
			goal = 80;
		progress.GetComponent<TextMesh> ().text = "0% / " + goal + "%";

		if (!PlayerPrefs.HasKey ("SE max cut off"))
			PlayerPrefs.SetInt ("SE max cut off", 0);
		if (!PlayerPrefs.HasKey ("SE max bonuses"))
			PlayerPrefs.SetInt ("SE max bonuses", 0);
		// Bonuses collected are counted from zero on each level load, while the two max records
		// are only created when absent.
		PlayerPrefs.SetInt ("SE curr bonuses", 0);
	}
	
	void Update () {
		int timer1num = timer1.getTime ();						//Here we update timers
		int timer2num = timer2.getTime ();
		if (timer1num > 0)
			text1.text = "" + timer1num;
		else
			text1.text = "";
		if (timer2num > 0)
			text2.text = "" + timer2num;
		else
			text2.text = "";

		lifesText.text = "x " + pl.getLifes ();					//Here we update number of lifes
	}

	public void gameOver()										//The function describes game processes in the case of lose
	{
		UnityAds ads = transform.Find ("Canvas").GetComponent<UnityAds> ();
		fm.finishAnim ();								//The parameter (boolean) ladybug movement stoped
		darkBackground.SetActive (true);				//Activation of dimming background
		win_or_lose.SetActive (true);					//Activation of window with final results
		pauseButton.SetActive (false);					//Pause button deactivation
		joystick.SetActive (false);						//Joystick deactivation
		if (!endlessMode) {								//Commands for regular mode
			nextLevelButtonActivate ();
			if(!sfx.isMute())							//Launch of the sound of the defeat
				AudioSource.PlayClipAtPoint(loseSound, new Vector3(20f, 30f, -2.5f));
			title.GetComponent<TextMesh>().text = translator.translateText("Game over");			
			// Ads are weighted: a plain loss adds 1, a win or a new record adds 2.
			ads.addAdsScore (1);
		} else {										//Commands for endless game mode
			if (sm.isNewRecord()) {						//Checking the results for new record
				if(!sfx.isMute())						//Launch of the sound of victory
					AudioSource.PlayClipAtPoint(winSound, new Vector3(20f, 30f, -2.5f));
				title.GetComponent<TextMesh>().text = translator.translateText("New record!!!");
				GameObject.Find ("Total score").GetComponent<TextMesh> ().text = translator.translateText("Your score:\n") + ScoreManager.numToString(sm.getBestScore());
				AchievementAndLeader.setNewRecord (ScoreManager.getTotalScore());
				ads.addAdsScore (2);
				PlayerPrefs.SetInt ("Rate reminder", PlayerPrefs.GetInt ("Rate reminder", 0) + 1);
			} else {									//Or we check - isn't new record
				if (!sfx.isMute())						//Launch of the sound of the defeat
					AudioSource.PlayClipAtPoint(loseSound, new Vector3(20f, 30f, -2.5f));
				title.GetComponent<TextMesh>().text = translator.translateText("Try again!");
				GameObject.Find ("Total score").GetComponent<TextMesh> ().text = translator.translateText("Your score:\n") + ScoreManager.numToString(sm.getScore());
				ads.addAdsScore (1);
			}
			StartCoroutine(AchievementAndLeader.checkEndlessAchievements());	//Check for achievement update (endless game mode)
		}
		// Game time is stopped before the pause flag and saves so no more enemy hits or timer
		// ticks change the result being saved.
		Time.timeScale = 0;								//Stop of game time
		pause.GetComponent<PauseMenu> ().changePause (true); //Activation of the pause mode
		string stars;
		checkUnlockedSkins(out stars);					//Check for unlocked skin
		StartCoroutine (AchievementAndLeader.checkAchievements (stars));	//Check for update of the achievements
		AchievementAndLeader.setNewStarRecord (stars);	//Update of the record for the collecting stars
		cloud.SaveData ();								//Saving the cloud data
	}

	void gameVictory()									//The function describes game processes in the case of win
	{
		fm.finishAnim();								//The ladybug movement stoped - TRUE
		if (!sfx.isMute())								//Launch of the sound of victory
			AudioSource.PlayClipAtPoint(winSound, new Vector3(20f, 30f, -2.5f));
		darkBackground.SetActive(true);					//Activation of dimming background
		win_or_lose.SetActive(true);					//Activation of window with final results
		pauseButton.SetActive(false);					//Pause button deactivation
		joystick.SetActive(false);						//Joystick deactivation
		saveLastLevel();								//Save information about last complete game level 
		nextLevelButtonActivate();						//Constructor for nextLevel button
		title.GetComponent<TextMesh>().text = translator.translateText("VICTORY!!!");
		TaskSystem taskSystem;							//Managing task system
		GameObject task = GameObject.Find("Task Controller");
		if (task != null) {
			taskSystem = task.GetComponent<TaskSystem>();
			taskSystem.checkTasks();
		}
		Time.timeScale = 0f;							//Stop of game time
		pause.GetComponent<PauseMenu>().changePause(true);	//Activation of the pause mode
		string stars;
		checkUnlockedSkins(out stars);					//Check for unlocked skin
		StartCoroutine(AchievementAndLeader.checkAchievements(stars));	//Check for update of the achievements
		AchievementAndLeader.setNewStarRecord (stars);	//Update of the record for the collecting stars
		transform.Find ("Canvas").GetComponent<UnityAds> ().addAdsScore(2);
		PlayerPrefs.SetInt ("Rate reminder", PlayerPrefs.GetInt ("Rate reminder", 0) + 1);
		cloud.SaveData ();								//Saving the cloud data
	}

	public void giveOneLastChance()							//The function responds to last chance and active rewarded video ad
	{
		darkBackground.SetActive (true);					//Activation of dimming background
		lastChanceWindow.SetActive (true);					//Activation of ad- window
		if (sfx.isMute ()) {								//Checking for enabled sounds
			lastChanceWindow.transform.Find ("Load anim").GetComponent<AudioSource> ().mute = true;
		}
		if (!transform.Find ("Canvas").GetComponent<UnityAds> ().adsIsReady ()) {	//Check if ads is ready
			lastChanceWindow.transform.Find ("Play button").GetComponent<Button> ().interactable = false;
			Image sprite = lastChanceWindow.transform.Find ("Play button").Find ("Sprite").GetComponent<Image> ();
			// When no ad is ready the play button is disabled and its sprite drawn at half its
			// alpha to look inactive.
			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a/2);
		}
		pauseButton.SetActive (false);						//Pause button deactivation
		joystick.SetActive(false);							//Joystick deactivation
		Time.timeScale = 0f;								//Stop of game time
		pause.GetComponent<PauseMenu>().changePause(true);	//Activation of the pause mode
	}

	public void updateProgress(int value, bool updateOnStart)				//The function updates information about the player progress
	{
		if (ts != null) {													//Checking for object of the TaskSystem
			// The start-up update is skipped so an initial progress value is not counted as one
			// capture for tasks.
			if (!updateOnStart) {
				ts.setOnceCaptured (value - complete);
			}
		} else {
			// Without a task system the largest single capture is kept as a record; for example
			// going from 30 to 52 percent stores 22 if it beats the old record.
			if (PlayerPrefs.GetInt("SE max cut off") < value - complete) {
				PlayerPrefs.SetInt ("SE max cut off", value - complete);
			}
		}
		complete = value;													//Update of the player progress
		progress.GetComponent<TextMesh>().text = complete + "% / " + goal + "%";	//Update information about progress on window
		// In endless mode reaching the goal starts a new round instead of ending: progress resets
		// to 0, the multiplier grows and every sea enemy speeds up by the new iteration count.
		if (complete >= goal) {												//Checking for end of game level (victory)
			if(!endlessMode)
				gameVictory ();												//The function describes game processes in the case of win
			else {															//Endless game mode
				StartCoroutine (pl.locateCursorOnEndlessMode ());	//Limiting game area
				GenerateBonus generateBonus = GameObject.Find ("Bonus Generator").GetComponent<GenerateBonus> ();	//Bonus  generator
				generateBonus.resetProgress ();								//Reset of generator
				sm.addScoreForTimeBonus ();									//Add time bonus
				sm.incMultiplier ();										//Multiplier update
				// complete is reset before the field is cleared so the next capture is measured
				// from zero.
				complete = 0; 												//Assignment value to zero
				fm.clearField ();											//Clearing field
				progress.GetComponent<TextMesh>().text = "0% / " + goal + "%"; //Progress update
				GameObject[] sea_enemies = GameObject.FindGameObjectsWithTag ("Sea_enemy");	//Getting enemies
				int schet = sm.getIterationNum ();							//Getting number of iterations
				foreach (GameObject sea_enemy in sea_enemies)				//Enemy update
					sea_enemy.GetComponent<SeaEnemy> ().incSpeed (schet);
				if (!sfx.isMute ())											//Launch of the sound of victory
					AudioSource.PlayClipAtPoint(winSound, new Vector3(20f, 30f, -2.5f));
			}
		}
	}

	public int getProgress()												//The function returns current player progress
	{
		return complete;
	}

	private void nextLevelButtonActivate()									//Constructor for nextLevel button
	{
		// Level numbers include the endless levels, so they are subtracted to get the regular
		// level index used in LevelsComplete.
		int currLevel = pause.GetComponent<LevelSelect> ().getLevelNum () - LevelSelect.endlessLevelsNum;
		int levelsComplete = PlayerPrefs.GetInt ("LevelsComplete");
		// The button is enabled only if the current level is not beyond the completed count; after
		// saveLastLevel on a win this always holds.
		if (currLevel <= levelsComplete)												//Checking allowance to start game level
			nextLevel.interactable = true;
	}

	private void saveLastLevel()											//The function that save information about last complete game level
	{
		int currLevel = pause.GetComponent<LevelSelect> ().getLevelNum () - LevelSelect.endlessLevelsNum;
		int levelsComplete = PlayerPrefs.GetInt ("LevelsComplete");
		// LevelsComplete only grows, so replaying an earlier level never lowers it.
		if (currLevel > levelsComplete)												//Checking new value for completed game level
			PlayerPrefs.SetInt ("LevelsComplete", currLevel);
	}

	public void checkUnlockedSkins(out string stars)						//The function checks skins for unlocking and returns amount of collected stars
	{
		bool skinUnlocked = false;
		stars = pause.GetComponent<LevelSelect> ().getAmountOfStars ();
		// The star string is stored encoded, so it is decoded before comparing with the 10, 45 and
		// 75 thresholds; a value that is not a number makes int.Parse throw.
		if (PlayerPrefs.GetInt ("Ball2isEnabled", 0) == 0 && int.Parse (Encryption.Decode (stars, Encryption.key)) >= 10) {
			PlayerPrefs.SetInt ("Unlocked ball", 2);
			skinUnlocked = true;
		}
		// Checks run in rising order, so when several skins unlock at once the last one that
		// passes, the highest, is the one kept in "Unlocked ball".
		if (PlayerPrefs.GetInt ("Ball6isEnabled", 0) == 0 && int.Parse (Encryption.Decode (stars, Encryption.key)) >= 45) {
			PlayerPrefs.SetInt ("Unlocked ball", 6);
			skinUnlocked = true;
		}
		if (PlayerPrefs.GetInt ("Ball9isEnabled", 0) == 0 && int.Parse (Encryption.Decode (stars, Encryption.key)) >= 75) {
			PlayerPrefs.SetInt ("Unlocked ball", 9);
			skinUnlocked = true;
		}
		if (skinUnlocked)
			win_or_lose.transform.Find ("Menu button").Find ("Ball unlocked").gameObject.SetActive (true);
		else
			PlayerPrefs.SetInt ("Unlocked ball", -1);
	}

	public void hideWinOrLose()												//The function that hides window of result
	{
		win_or_lose.SetActive (false);
	}

	public bool getMode()													//The function returns game mode
	{
		return endlessMode;
	}
}
