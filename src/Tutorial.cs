/*
 * Runs the in-level tutorials of the first two story levels as step machines. Start picks the
 * level from the scene index, reads PlayerPrefs flags to skip finished parts, and sets up the
 * first step. Update then advances stageNum one step at a time when the player swipes, passes a
 * point, taps or uses the pause menu. Most steps slow time to 0.0001 while a hint shows and
 * restore 1 when play resumes; onPause records which, for continueTutorial. Completion flags go to
 * PlayerPrefs, and the object destroys itself at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {

	/// <summary>
	/// showObjects swaps these material fields with the scene's materials; after each swap a field
	/// holds the previous material, so the same field also undoes the highlight.
	/// </summary>
	public Material bigLand1;
	public Material bigLand2;
	public Material sea;
	public Material land;
	public Material enemy;

    public GameObject csButton;
    public GameObject joystickButton;

    /// <summary>
    /// Tutorial level number: 1 teaches swiping, the field and bonuses, 2 teaches the control-type
    /// switch; any other value does nothing.
    /// </summary>
    private int currLevel;
	private int stageNum = 1;
	/// <summary>
	/// Set by checkTap in the second tutorial and cleared by Update once consumed.
	/// </summary>
	private bool tap = false;
	private string currAnim;

	private bool onPause = false;
	private Text helpText;
	private GameObject background;
	private PlayerController player;
	private Animator anim;
	private PauseMenu pm;
	private GameObject controlSettings;
	private GameObject bonus;
    private Translator translator;
    private PauseMenu pause;

	void Start () {
        translator = transform.parent.GetComponent<Translator>();
        // Story level number, the build index minus the count of endless scenes: for example,
        // build index 5 with 3 endless levels gives level 2.
        currLevel = SceneManager.GetActiveScene().buildIndex - LevelSelect.endlessLevelsNum;
        pause = transform.parent.GetComponent<PauseMenu>();

        if (currLevel == 1) {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
            background = transform.Find("Background").gameObject;
            helpText = background.transform.Find("Text").GetComponent<Text>();
            anim = GetComponent<Animator>();
            // Both parts done: the tutorial removes itself. Only the swipe part done: jump to
            // stage 11, the bonus part, and spawn the bonus at once. Otherwise start from stage 1.
            if (PlayerPrefs.GetInt("Tutorial swipe", 0) == 1 && PlayerPrefs.GetInt("Tutorial bonus", 0) == 1) {
                Destroy(gameObject);
            } else if (PlayerPrefs.GetInt("Tutorial swipe", 0) == 1 && PlayerPrefs.GetInt("Tutorial bonus", 0) == 0) {
                currAnim = "static";
                stageNum = 11;
                bonus = GameObject.Find("Bonus Generator").GetComponent<GenerateBonus>().generateBonusAtPoint(new Vector2(25, 15));
            } else {
                background.SetActive(true);
                helpText.text = translator.translateText("Проведите пальцем вверх.");
                currAnim = "tutorial1";
                anim.Play(currAnim);
                // Time is slowed almost to a stop while the hint shows; Update keeps polling for
                // the swipe, and onPause records the slowed state for continueTutorial.
                Time.timeScale = 0.0001f;
                onPause = true;
            }
        }

        if (currLevel == 2) {
            // Skip when this part is already done or the player already uses the joystick. The
            // flag is set so later runs skip too, and both menu buttons have their animators
            // stopped and scale reset so they rest at normal size.
            if (PlayerPrefs.GetInt("Tutorial joystick", 0) == 1 || PlayerPrefs.GetString("ControlType") == "Joystick") {
                PlayerPrefs.SetInt("Tutorial joystick", 1);
                joystickButton.GetComponent<Animator>().enabled = false;
                joystickButton.transform.localScale = Vector3.one;
                csButton.GetComponent<Animator>().enabled = false;
                csButton.transform.localScale = Vector3.one;
                // Destroy waits for the end of the frame; Update must not run before it, as pm is
                // not set.
                enabled = false;
                Destroy(gameObject);
            } else {

                player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
                pm = transform.parent.GetComponent<PauseMenu>();
                controlSettings = transform.parent.Find("Control settings").gameObject;
                background = transform.Find("Background").gameObject;
                helpText = background.transform.Find("Text").GetComponent<Text>();
                background.SetActive(true);
                helpText.text = translator.translateText("Вы можете сменить тип управления. Нажмите на паузу и выберите нужный пункт меню.");
                currAnim = "tutorial5";
                anim = GetComponent<Animator>();
                anim.Play(currAnim);
                Time.timeScale = 0.0001f;
                onPause = true;

            }
        }
	}

	/// <summary>
	/// Each case checks one condition per frame and, once it is met, increments stageNum and sets
	/// up the next step, so a stage's setup lives in the case before it.
	/// </summary>
	void Update () {
		if (currLevel == 1) {
			switch (stageNum) {
				case 1 :
					if (player.checkDirection("Up")) {
						stageNum ++;
						deactivateObjects();
						currAnim = "static";
						Time.timeScale = 1f;
						onPause = false;
					}
					break;
				case 2 :
					// Waits until the player has moved up past z 11 before the next hint.
					if (player.gameObject.transform.position.z > 11) {
						stageNum ++;
						Time.timeScale = 0.0001f;
						onPause = true;
						currAnim = "tutorial2";
						anim.Play(currAnim);
						background.SetActive(true);
                        helpText.text = translator.translateText("Проведите пальцем влево.");
					}
					break;
				case 3 :
					if (player.checkDirection("Left")) {
						stageNum ++;
						deactivateObjects();
						currAnim = "static";
						Time.timeScale = 1f;
						onPause = false;
					}
					// A right swipe is turned back to up, so only a left swipe passes this step.
					if (player.checkDirection("Right")) {
						player.setDirection("Up");
					}
					break;
				case 4 :
					if (player.gameObject.transform.position.x < 3) {
						stageNum ++;
						Time.timeScale = 0.0001f;
						GameObject.Find("Field Controller").GetComponent<FieldManager>().finishAnim();
						onPause = true;
						background.SetActive(true);
						// Resets the player's tap state before the following stages wait on
						// checkTap.
						player.setTapToZero();

						// showObjects toggles: this call highlights the sea and the call in stage
						// 5 restores it; the same pairing holds for land (stages 5 and 6) and the
						// sea enemy (stages 8 and 9).
						showObjects("Field");
                        helpText.text = translator.translateText("Это море.");
					}
					break;
				case 5 :
					if (player.checkTap()) {
						stageNum ++;

						showObjects("Field");
						showObjects("Land");
                        helpText.text = translator.translateText("Это суша.");
					}
					break;
				case 6 :
					if (player.checkTap()) {
						stageNum ++;
						showObjects("Land");
						currAnim = "tutorial3";
						anim.Play(currAnim);
                        helpText.text = translator.translateText("Захватите нужное количество моря для победы.");
					}
					break;
				case 7 :
					if (player.checkTap()) {
						stageNum ++;
						deactivateObjects();
						currAnim = "tutorial4";
						anim.Play(currAnim);
						background.SetActive(true);
                        helpText.text = translator.translateText("Нажмите на экран, чтобы остановиться. Остановиться можно лишь на суше.");
					}
					break;
				case 8 :
					if (player.checkTap()) {
						stageNum ++;
						deactivateObjects();
						currAnim = "static";
						background.SetActive(true);
						showObjects("Sea_enemy");
                        helpText.text = translator.translateText("Это морской враг. Он может перемещаться только по морю. Остерегайтесь его, иначе вы потеряете жизнь.");
					}
					break;
				case 9 :
					if (player.checkTap()) {
						stageNum ++;
						showObjects("Sea_enemy");
                        helpText.text = translator.translateText("А теперь пройдите этот уровень до конца. Удачи!");
					}
					break;
				case 10 :
					if (player.checkTap()) {
						stageNum ++;
						// Saving the swipe flag here means a later start resumes at stage 11 with
						// the bonus part.
						PlayerPrefs.SetInt("Tutorial swipe", 1);
						Time.timeScale = 1f;
						onPause = false;
						GameObject.Find("Field Controller").GetComponent<FieldManager>().normalAnim();

						// The bonus is spawned at a fixed point; stage 11 waits until it is below
						// y 2, then pauses for the bonus explanations.
						bonus = GameObject.Find("Bonus Generator").GetComponent<GenerateBonus>().generateBonusAtPoint(new Vector2(25, 15));
						background.SetActive(false);
					}
					break;
				case 11 :
					if (bonus.transform.position.y < 2) {
						stageNum ++;
						background.SetActive(true);
						Time.timeScale = 0.0001f;

						onPause = true;
						player.setTapToZero();

                        helpText.text = translator.translateText("Это бонус.");
					}
					break;
				case 12 :
					if (player.checkTap()) {
						stageNum ++;
                        helpText.text = translator.translateText("Доберитесь до него, чтобы подобрать. Помните, что если враги доберутся до него раньше, то он будет уничтожен.");
					}
					break;
				case 13 :
					if (player.checkTap()) {
						stageNum ++;
                        helpText.text = translator.translateText("Бонусы могут ускорять игрока, замедлять врагов и давать дополнительную жизнь.");
					}
					break;
				case 14 :
					if (player.checkTap()) {
						stageNum ++;
						helpText.text = translator.translateText("Время действия бонуса зависит от характеристики ДЛИТЕЛЬНОСТЬ, частота их выпадения - от характеристики УДАЧА.");
					}
					break;
				case 15 :
					if (player.checkTap()) {
						stageNum ++;
						helpText.text = translator.translateText("А теперь подберите его поскорее! Удачи!");
					}
					break;
				case 16 :
					if (player.checkTap()) {
						stageNum ++;
						PlayerPrefs.SetInt("Tutorial bonus", 1);
						Time.timeScale = 1f;
						onPause = false;
						// After the final tap the tutorial object removes itself, which ends
						// Update.
						Destroy(gameObject);
					}
					break;
			}
		} else if (currLevel == 2) {

			// Steps: open pause, open control settings, pick the joystick, resume, then tap to
			// finish.
			switch(stageNum) {
				case 1 :
					if (pm.isPaused()) {
						stageNum ++;
						deactivateObjects();
						currAnim = "static";

					}
					break;
				case 2 :
                    if (controlSettings.activeInHierarchy) {
						stageNum ++;
                        csButton.GetComponent<Animator>().enabled = false;
                        csButton.transform.localScale = Vector3.one;
					}
					break;
				case 3 :
					if (PlayerPrefs.GetString("ControlType") == "Joystick") {
						stageNum ++;

                        joystickButton.GetComponent<Animator>().enabled = false;
                        joystickButton.transform.localScale = Vector3.one;

						helpText.text = translator.translateText("Используйте джойстик для управления. Вы можете сменить тип управления обратно в любой момент. Удачи!");
					}
					break;
				case 4 :
					if (!pm.isPaused()) {
						stageNum ++;
						background.SetActive(true);
					}
					break;
				case 5 :
					checkTap();
					if (tap) {
						tap = false;
						stageNum ++;
						PlayerPrefs.SetInt("Tutorial joystick", 1);
						Time.timeScale = 1f;
						onPause = false;
						Destroy(gameObject);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Re-applies the current step after an interruption: restarts its animation, then either slows
	/// time and shows the background again, or restores normal speed and hides the hint objects.
	/// </summary>
	public void continueTutorial() {
		anim.Play(currAnim);
		if (onPause) {
			Time.timeScale = 0.0001f;
			transform.Find("Background").gameObject.SetActive(true);
		} else {
			Time.timeScale = 1f;
			deactivateObjects();
		}
	}

	/// <summary>
	/// Hides the hint children by name; each of Background, Arrow, Tap and Finger must exist, or
	/// Find returns null and the call throws.
	/// </summary>
	public void deactivateObjects() {
		anim.Play("static");
		transform.Find("Background").gameObject.SetActive(false);
		transform.Find("Arrow").gameObject.SetActive(false);
		transform.Find("Tap").gameObject.SetActive(false);
		transform.Find("Finger").gameObject.SetActive(false);
	}

	/// <summary>
	/// Swaps the tagged objects' materials with the matching field and keeps a copy of the replaced
	/// material in that field, so a second call with the same tag puts the originals back. The
	/// first object found supplies the saved material, so all objects of a tag must share one.
	/// </summary>
	private void showObjects(string objTag) {

		switch (objTag) {

			case "Sea_enemy" :

				Material currEMaterial = new Material(GameObject.FindGameObjectWithTag(objTag).transform.Find("Material").GetComponent<Renderer>().material);
				GameObject.FindGameObjectWithTag(objTag).transform.Find("Material").GetComponent<Renderer>().material = enemy;
				enemy = new Material(currEMaterial);

				break;

			case "Field" :

				Material currSeaMaterial = new Material(GameObject.FindGameObjectWithTag(objTag).transform.Find("Top").GetComponent<Renderer>().material);
				GameObject[] seaPieces = GameObject.FindGameObjectsWithTag(objTag);
				foreach (GameObject seaPiece in seaPieces) {
					seaPiece.transform.Find("Top").GetComponent<Renderer>().material = sea;
				}
				sea = new Material(currSeaMaterial);

				break;

			case "Land" :

				Material currLandMaterial = new Material(GameObject.Find("Land").transform.Find("Bottom").GetComponent<Renderer>().material);
				GameObject[] landPieces = GameObject.FindGameObjectsWithTag(objTag);
				foreach (GameObject landPiece in landPieces) {

					// Only pieces named Land get the land material; other objects tagged Land are
					// left as they are.
					if (landPiece.name == "Land") {
						landPiece.transform.Find("Bottom").GetComponent<Renderer>().material = land;
					}
				}
				land = new Material(currLandMaterial);

				Material currBigLandMaterial1 = new Material(GameObject.Find("Down land").GetComponent<Renderer>().material);
				GameObject.Find("Down land").GetComponent<Renderer>().material = bigLand1;
				GameObject.Find("Up land").GetComponent<Renderer>().material = bigLand1;
				// The saved materials are read from Down land and Left land only; on the second
				// call Up land and Right land get those same materials.
				bigLand1 = currBigLandMaterial1;

				Material currBigLandMaterial2 = new Material(GameObject.Find("Left land").GetComponent<Renderer>().material) ;
				GameObject.Find("Left land").GetComponent<Renderer>().material = bigLand2;
				GameObject.Find("Right land").GetComponent<Renderer>().material = bigLand2;
				bigLand2 = currBigLandMaterial2;

				break;
		}
	}

	/// <summary>
	/// Marks a tap when the first touch ends on Android or iOS, or when Space is pressed elsewhere;
	/// nothing registers while paused.
	/// </summary>
	private void checkTap() {
        if (!pause.isPaused()) {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                if (Input.touchCount > 0) {
                    Touch myTouch = Input.touches[0];
                    if (myTouch.phase == TouchPhase.Ended) {
                        tap = true;
                    }
                }
            } else if (Input.GetKeyDown(KeyCode.Space)) {
                tap = true;
            }
        }
	}
}
