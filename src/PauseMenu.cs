/*
 * Manages the in-game pause overlay. Start pauses at once, before start is set, so the first
 * overlay shows the start buttons; later pauses swap in the pause buttons. clickPause freezes time
 * and shows the overlay, and clickPlay hides it and runs a countdown at a near-zero time scale.
 * Escape either pauses, or, when time is stopped, leaves for the menu or closes the last-chance
 * window. The pause flag stays true after clickPlay until changePause clears it, so clickPause
 * does nothing during or after the countdown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {

    public GameObject pauseMenu;
    public GameObject pauseButton;
    public GameObject joystick;
    public GameObject startButtons;
    public GameObject pauseButtons;

    public ControlSettings cs;

    public GameObject timerAfterPause;

    public PlayerController pc;

    public TextMesh currScore;

    private ScoreManager sm;

    private GameObject darkBackground;
    private bool pause;
    private bool start;

    private Translator translator;

    private float timer = 2.5f;

    // Use this for initialization
    void Start ()
    {
        translator = GetComponent<Translator>();
        darkBackground = GameObject.Find("Dark background");
        if (currScore != null)
        {
            sm = GameObject.Find("Field Controller").GetComponent<ScoreManager>();
            currScore.text = translator.translateText("Current score: 0");
        }
        clickPause();
        start = true;
	}

    // Update is called once per frame
    void Update()
    {
        if (!cs.getSettingsMode())
        {
            // This branch is checked first, so an Escape that pauses the game below does not also
            // trigger it in the same frame.
            if (Input.GetKeyDown(KeyCode.Escape) && Time.timeScale == 0)
            {
                // Outside the last-chance window, Escape returns to the menu; inside it, Escape
                // dismisses the window and ends the game.
                if (!gameObject.transform.Find("Last chance window").gameObject.activeInHierarchy)
                {
                    gameObject.transform.parent.GetComponent<Display>().hideWinOrLose();
                    gameObject.GetComponent<LevelSelect>().loadMenu();
                }
                else
                {        
                    gameObject.transform.Find("Last chance window").gameObject.SetActive(false);
                    gameObject.transform.parent.GetComponent<Display>().gameOver();
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape) && Time.timeScale != 0)
            {
                clickPause();
            }
        }
    }

    /// <summary>
    /// Pauses when Unity calls this, unless already paused or Start has not run yet.
    /// </summary>
    private void OnApplicationPause()
    {
        if (!pause && start)
        {
            clickPause();
        }
    }

    public void clickPause()
    {
        if (!pause)
        {
            darkBackground.SetActive(true);
            // The Tutorial child may be absent, and the lookup is wrapped so that failure does not
            // stop the pause.
            try
            {
                gameObject.transform.Find("Tutorial").GetComponent<Tutorial>().deactivateObjects();
            }
            catch
            { }
            pauseMenu.SetActive(true);
            pauseButton.SetActive(false);
            joystick.SetActive(false);
            pause = true;
            if (currScore != null)
            {
                currScore.text = translator.translateText("Current score: ") + ScoreManager.numToString(sm.getScore());
            }
            Time.timeScale = 0f;
            // Skipped on the first call from Start, while start is still false, so the start
            // buttons stay visible.
            if (start)
            {
                startButtons.SetActive(false);
                pauseButtons.SetActive(true);
            }
        }
    }

    public void clickPlay()
    {
        darkBackground.SetActive(false);
        pauseMenu.SetActive(false);
        if (pc.getTypeControl() == "Joystick")
        {
            joystick.SetActive(true);
        }
        timerAfterPause.SetActive(true);
        timerAfterPause.GetComponent<TextMesh>().text = "2";
        timerAfterPause.GetComponent<Animator>().enabled = true;
        // 0.0001 is not equal to 0, so an Escape during the countdown takes the pause branch in
        // Update rather than the menu branch.
        Time.timeScale = 0.0001f;
    }

    public void clickRestart()
    {
        // timeScale is global and kept across scene loads, so it is set back to 1 for the reloaded
        // scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1;
        GetComponent<UnityAds>().showAdsJustForFun();
    }

    public bool isPaused()
    {
        return pause;
    }

    public void changePause(bool flag)
    {
        // clickPause acts only while this flag is false.
        pause = flag;
    }

    /// <summary>
    /// Hands control to ControlSettings; while its settings mode is on, Update ignores Escape.
    /// </summary>
    public void clickSettings()
    {
        pauseMenu.SetActive(false);
        cs.activateSettingsMode();
    }
}
