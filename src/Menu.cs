/*
 * Runs the main menu. On launch it resets the time scale, removes any object tagged Music, and
 * handles a one-time bonus for installing another app. If the Play Games app is installed, it also
 * signs in and then loads cloud data and reports achievements. Menu buttons open panels through
 * appearenceAnimation, which marks the menu as left and starts a FixedUpdate slide that pushes the
 * leftUI and rightUI elements outward; hidingAnimation runs the same slide back with koef -1. All
 * handlers share the onMainMenu and animationOn flags: Update routes Escape by onMainMenu, and
 * panel buttons ignore clicks while animationOn is set. The rate and privacy windows also clear
 * onMainMenu, so Escape closes them before anything else.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public AudioClip buttonPress;
    public AudioClip smallButtonPress;
    public AudioClip backButtonPress;
    public GameObject levels;
    public GameObject infinityLevels;
    public GameObject shopAndUpgrade;
    public GameObject statistics;
    public GameObject adWindow;
    public GameObject thanksWindow;
    public Text languageText;
    public GameObject[] leftUI;
    public GameObject[] rightUI;
    public GameObject exitWindow;
    public Image[] polygons;

    /// <summary>
    /// True while the main buttons are showing. Update uses it to choose between the double-press
    /// exit and the back or close handling.
    /// </summary>
    private bool onMainMenu = true;
    /// <summary>
    /// While this is set, FixedUpdate moves the side UI 12 units per step. dist counts the 600
    /// units left (50 steps) and must stay a multiple of 12, or the exact zero check never ends the
    /// slide. koef is 1 to slide out and -1 to slide back.
    /// </summary>
    private bool animationOn = false;
    private int dist = 600;
    private int koef = 1;

    /// <summary>
    /// Escape on the main menu arms readyToExit and shows exitWindow; a second Escape within
    /// exitTime seconds quits.
    /// </summary>
    private bool readyToExit = false;
    private float exitTime = 2f;

    private GameObject listener;
    Sounds sounds;

    public GameObject[] videoRewards;

    void Awake()
    {
        // Time scale is global and survives scene loads, so a value of 0 or near 0 left by the
        // gameplay pause would otherwise freeze the menu.
        Time.timeScale = 1f;
        GameObject music = GameObject.FindGameObjectWithTag("Music");
        if (music != null)
        {
            Destroy(music);
        }

        // The install-bonus key moves 0 → 1 → -1: 0 means the other app was not found, 1 means
        // found but not yet rewarded, and -1 means rewarded. Example: on the first launch after
        // installing, the key reads 0 and checkApplication returns true, so the key becomes 1. The
        // else-if below then pays the bonus and stores -1 in the same Awake, so the bonus is paid
        // once.
        if (PlayerPrefs.GetInt("Tactum downloaded", 0) == 0 && checkApplication("com.priratix.tactum"))
        {
            PlayerPrefs.SetInt("Tactum downloaded", 1);
        }

        if (PlayerPrefs.GetInt("Tactum downloaded", 0) == 0)
        {
            adWindow.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("Tactum downloaded", 0) == 1)
        {
            thanksWindow.SetActive(true);
            // The amount is passed as an encoded string, and the ShopAndUpgrades panel then
            // refreshes its coin display.
            XonixCoins.incCoins(Encryption.Encode("3000", Encryption.key));
            shopAndUpgrade.GetComponent<ShopAndUpgrades>().updateCoins();
            PlayerPrefs.SetInt("Tactum downloaded", -1);
        }
        
        // Play Games setup runs only when the Play Games app is installed; otherwise the
        // Achievements and Leaderboard buttons are not enabled here.
        if(checkApplication("com.google.android.play.games"))
        {
            // configure google sign-in
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Play Games platform. This will make it the default
            // implementation of Social.Active
            PlayGamesPlatform.Activate();

            if (!Social.localUser.authenticated)
            {               
                // Authentication finishes asynchronously. afterInit runs from the callback only on
                // success, so a failed sign-in leaves the online buttons untouched.
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        afterInit();
                    }
                });                
            }
            else
            {
                afterInit();
            }
        }
    }

    /// <summary>
    /// Asks the Android PackageManager for a launch intent for the package. A null intent, or any
    /// exception thrown by that call, counts as the app not being installed.
    /// </summary>
    private bool checkApplication(string appBundleId)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", appBundleId);
        }
        catch { }
        if (launchIntent == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs after sign-in: it enables the online buttons, loads cloud data, then reports the
    /// LevelSelect star total and the ScoreManager total score to achievements and leaderboards.
    /// GameObject.Find returns only active objects, so both buttons must be active at this point.
    /// </summary>
    private void afterInit()
    {
        GameObject.Find("Achievements").GetComponent<Button>().interactable = true;
        GameObject.Find("Leaderboard").GetComponent<Button>().interactable = true;

        GetComponent<CloudSave>().LoadData();

        string totalStarsFromRecords = GetComponent<LevelSelect>().getAmountOfStars();
        StartCoroutine(AchievementAndLeader.checkAchievements(totalStarsFromRecords));
        AchievementAndLeader.checkCollectorAchievements();
        StartCoroutine(AchievementAndLeader.checkEndlessAchievements());
        AchievementAndLeader.setNewRecord(ScoreManager.getTotalScore());
        AchievementAndLeader.setNewStarRecord(totalStarsFromRecords);
    }

    // Use this for initialization
    void Start()
    {
        listener = GameObject.Find("Main Camera");
        sounds = gameObject.GetComponent<Sounds>();
        foreach (Image img in polygons)
        {
            // Clicks on pixels with alpha below 0.5 pass through, so each polygon button responds
            // only inside its visible shape.
            img.alphaHitTestMinimumThreshold = 0.5f;
        }

        // The endless-mode button stays disabled until the "Tutorial bonus" key has been written.
        if (!PlayerPrefs.HasKey("Tutorial bonus"))
        {
            GameObject.Find("Infinity levels button").GetComponent<Button>().interactable = false;
        }
        if (PlayerPrefs.GetInt("Unlocked ball") > 0)
        {
            transform.Find("Upgrades button").Find("Ball unlocked").gameObject.SetActive(true);
        }

        // Only EN or RU are copied to the label; any other stored value leaves languageText as set
        // in the scene.
        if (PlayerPrefs.HasKey("Language"))
        {
            if (PlayerPrefs.GetString("Language") == "EN")
            {
                languageText.text = "EN";
            }
            else if (PlayerPrefs.GetString("Language") == "RU")
            {
                languageText.text = "RU";
            }
        }

        // With the default of 3, a fresh install does not show the prompt; once the stored count
        // reaches 8, the rate window opens at start. maybeLaterClick resets it to 0, and the other
        // two answers store -10000.
        if (PlayerPrefs.GetInt("Rate reminder", 3) >= 8)
        {
            rateUsClick();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!onMainMenu)
        {
            // Escape is ignored mid-slide. Open modal windows are closed before the panel itself.
            // GameObject.Find sees only active objects, so a window set inactive counts as closed.
            if (!animationOn && Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameObject.Find("Rate app window") == null && GameObject.Find("Privacy policy window") == null)
                {
                    hidingAnimation();
                }
                else if (GameObject.Find("Rate app window") != null)
                {
                    maybeLaterClick();
                }
                else if (GameObject.Find("Privacy policy window") != null)
                {
                    closePrivacyPolicy();
                }
            }
        }
        else
        {
            // Example: the first Escape sets exitTime to 2 and shows exitWindow, and each frame
            // subtracts deltaTime. After 2 seconds the flag clears and the window hides, so the
            // next Escape only re-arms; an Escape within those 2 seconds quits.
            if (readyToExit)
            {
                exitTime -= Time.deltaTime;
            }
            if (exitTime <= 0f)
            {
                readyToExit = false;
                exitWindow.SetActive(false);
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // An open ad window takes priority over the exit prompt.
                if (GameObject.Find("Ad window") != null)
                {
                    closeAdWindow();
                }
                else if (readyToExit)
                {
                    Application.Quit();
                }
                else
                {
                    exitTime = 2f;
                    readyToExit = true;
                    exitWindow.SetActive(true);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Each fixed step moves left elements by -12*koef and right elements by +12*koef, so with
        // koef 1 they spread apart and with -1 they come back. After 600 / 12 = 50 steps, dist
        // resets to 600 for the next slide.
        if (animationOn)
        {
            foreach (GameObject element in leftUI)
            {
                element.transform.localPosition =
                    new Vector3(element.transform.localPosition.x - 12 * koef,
                                element.transform.localPosition.y,
                                element.transform.localPosition.z);
            }
            foreach (GameObject element in rightUI)
            {
                element.transform.localPosition =
                    new Vector3(element.transform.localPosition.x + 12 * koef,
                                element.transform.localPosition.y,
                                element.transform.localPosition.z);
            }
            dist -= 12;

            if (dist == 0)
            {
                dist = 600;
                animationOn = false;
            }
        }
    }

    /// <summary>
    /// Hides any pending exit prompt, activates the panel and plays its appear clip from the start
    /// (layer -1, normalized time 0). animNum 1 picks cApp, 2 picks cApp2, and any other value
    /// plays nothing; the outward slide then starts.
    /// </summary>
    void appearenceAnimation(GameObject obj, int animNum)
    {
        exitWindow.SetActive(false);
        readyToExit = false;
        obj.SetActive(true);
        if (animNum == 1)
        {
            obj.GetComponent<Animator>().Play("cApp", -1, 0f);
        }
        else if (animNum == 2)
        {
            obj.GetComponent<Animator>().Play("cApp2", -1, 0f);
        }
        onMainMenu = false;
        animationOn = true;
        koef = 1;        
    }

    /// <summary>
    /// Does nothing while an object named "Load window" is active. Only panels whose anchored z is
    /// below 1000 get their hide clip. koef -1 makes FixedUpdate move the side UI back in.
    /// </summary>
    public void hidingAnimation()
    {
        if (GameObject.Find("Load window") == null)
        {
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(backButtonPress, listener.transform.position, 1f);
            }
            if (levels.GetComponent<RectTransform>().anchoredPosition3D.z < 1000f)
            {
                levels.GetComponent<Animator>().Play("cHid", -1, 0f);
            }
            if (infinityLevels.GetComponent<RectTransform>().anchoredPosition3D.z < 1000f)
            {
                infinityLevels.GetComponent<Animator>().Play("cHid", -1, 0f);
            }
            if (shopAndUpgrade.GetComponent<RectTransform>().anchoredPosition3D.z < 1000f)
            {
                shopAndUpgrade.GetComponent<Animator>().Play("cHid2", -1, 0f);
            }
            if (statistics.GetComponent<RectTransform>().anchoredPosition3D.z < 1000f)
            {
                statistics.GetComponent<Animator>().Play("cHid2", -1, 0f);
            }
            onMainMenu = true;
            animationOn = true;
            koef = -1;
        }
    }

    public void levelsButtonClick()
    {
        if (!animationOn)
        {
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(buttonPress, listener.transform.position, 1f);
            }
            appearenceAnimation(levels, 1);
        }
    }

    public void endlessLevelsButtonClick()
    {
        if (!animationOn)
        {
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(buttonPress, listener.transform.position, 1f);
            }
            appearenceAnimation(infinityLevels, 1);
        }
    }

    public void settingsClick()
    {
        // Each content toggles by its exact resting position: -190 or 80 opens it, 0 closes it.
        // Between those values, for example mid-animation, nothing matches and the click only
        // plays the sound. leftUI must hold at least 7 elements.
        if(leftUI[4].transform.Find("Content").localPosition.y == -190f)
        {
            leftUI[4].transform.Find("Content").GetComponent<Animator>().Play("settingsOpen", -1, 0f);
        }
        if (leftUI[4].transform.Find("Content").localPosition.y == 0f)
        {
            leftUI[4].transform.Find("Content").GetComponent<Animator>().Play("settingsClose", -1, 0f);
        }
        if(leftUI[6].transform.Find("Content").localPosition.y == 80f)
        {
            leftUI[6].transform.Find("Content").GetComponent<Animator>().Play("extraSettingsOpen", -1, 0f);
        }
        if (leftUI[6].transform.Find("Content").localPosition.y == 0f)
        {
            leftUI[6].transform.Find("Content").GetComponent<Animator>().Play("extraSettingsClose", -1, 0f);
        }
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
        }
    }

    public void languageChangeClick()
    {
        gameObject.GetComponent<Translator>().changeLanguage();
        // After Translator switches language, the label flips between EN and RU; any label other
        // than EN becomes EN.
        Text text = GameObject.Find("Language button").transform.Find("Text").GetComponent<Text>();
        if (text.text == "EN")
        {
            text.text = "RU";
        }
        else
        {
            text.text = "EN";
        }
    }

    public void shopAndUpgradeClick()
    {
        if (!animationOn)
        {
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(buttonPress, listener.transform.position, 1f);
            }
            appearenceAnimation(shopAndUpgrade, 2);
        }
    }

    public void statisticsClick()
    {
        if (!animationOn)
        {
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(buttonPress, listener.transform.position, 1f);
            }
            statistics.GetComponent<Statistics>().updateStatistics();
            appearenceAnimation(statistics, 2);
        }
    }

    public void achievementsClick()
    {
        Social.ShowAchievementsUI();
    }

    public void leaderboardClick()
    {
        Social.ShowLeaderboardUI();
    }

    /// <summary>
    /// Clearing onMainMenu sends Escape to the branch that calls maybeLaterClick while this window
    /// is open. Start calls this too, and it is ignored during a slide.
    /// </summary>
    public void rateUsClick()
    {
        if (!animationOn)
        {
            onMainMenu = false;
            this.transform.Find("Dark background").gameObject.SetActive(true);
            this.transform.Find("Rate app window").gameObject.SetActive(true);
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
            }
        }
    }

    public void rateClick()
    {
        // Android opens the store app scheme, while other platforms open the store web page.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=com.priratix.xonix");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.priratix.xonix");
        }
        // Storing -10000 keeps the start-up check (>= 8) far from triggering again.
        PlayerPrefs.SetInt("Rate reminder", -10000);
        this.transform.Find("Dark background").gameObject.SetActive(false);
        this.transform.Find("Rate app window").gameObject.SetActive(false);
        onMainMenu = true;
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
        }
    }

    public void dontDisturbClick()
    {
        // Same result as rating, without opening the store.
        PlayerPrefs.SetInt("Rate reminder", -10000);
        this.transform.Find("Dark background").gameObject.SetActive(false);
        this.transform.Find("Rate app window").gameObject.SetActive(false);
        onMainMenu = true;
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
        }
    }

    public void maybeLaterClick()
    {
        // Resetting to 0 lets the prompt return once the stored count climbs back to 8.
        PlayerPrefs.SetInt("Rate reminder", 0);
        this.transform.Find("Dark background").gameObject.SetActive(false);
        this.transform.Find("Rate app window").gameObject.SetActive(false);
        onMainMenu = true;
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
        }
    }

    public void clickPrivacyPolicyWindow()
    {
        if (!animationOn)
        {
            // Clearing onMainMenu makes Escape call closePrivacyPolicy while this window is open.
            onMainMenu = false;
            this.transform.Find("Dark background").gameObject.SetActive(true);
            this.transform.Find("Privacy policy window").gameObject.SetActive(true);
            if (!sounds.isMute())
            {
                AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
            }
        }
    }

    public void readPrivacyPolicy()
    {
        // The window is closed before the browser opens.
        closePrivacyPolicy();
        Application.OpenURL("https://unity3d.com/legal/privacy-policy");
    }

    public void closePrivacyPolicy()
    {
        this.transform.Find("Dark background").gameObject.SetActive(false);
        this.transform.Find("Privacy policy window").gameObject.SetActive(false);
        onMainMenu = true;
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonPress, listener.transform.position, 1f);
        }
    }

    /// <summary>
    /// Opens the store page of the advertised app, then closes the ad window.
    /// </summary>
    public void tactumPageClick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=com.priratix.tactum");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.priratix.tactum");
        }
        closeAdWindow();
    }

    public void closeAdWindow()
    {
        adWindow.SetActive(false);
    }

    public void closeThanksWindow()
    {
        thanksWindow.SetActive(false);
    }

    /// <summary>
    /// When TimeManager reports a new day, the count resets to 3 and is saved; otherwise the saved
    /// count is read, which is 0 if never written. At 0, the parent button of videoRewards[1] is
    /// disabled and every badge is hidden; otherwise each badge shows the count. videoRewards needs
    /// at least two elements.
    /// </summary>
    public void updateRewardedVideo()
    {
        int videosOnThisDay;
        if (GetComponent<TimeManager>().dayIsPassed())
        {
            videosOnThisDay = 3;
            PlayerPrefs.SetInt("VideoOnThisDay", videosOnThisDay);
        }
        else
        {
            videosOnThisDay = PlayerPrefs.GetInt("VideoOnThisDay");
        }

        if (videosOnThisDay == 0)
        {
            videoRewards[1].transform.parent.GetComponent<Button>().interactable = false;
            foreach (GameObject go in videoRewards)
            {
                go.SetActive(false);
            }
        }
        else
        {
            videoRewards[1].transform.parent.GetComponent<Button>().interactable = true;
            foreach (GameObject go in videoRewards)
            {
                go.SetActive(true);
                go.transform.Find("Value").GetComponent<Text>().text = "" + videosOnThisDay;
            }
        } 
    }
}
