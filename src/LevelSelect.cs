/*
 * Drives the level-select menu in build index 0 and the level label inside levels, and loads
 * scenes. Indices 1 to endlessLevelsNum are endless levels, and normal level n is at n +
 * endlessLevelsNum. In the menu, Start finds the buttons by name, scrolls to the row of the last
 * completed level, and starts two coroutines that unlock one button per frame from progress in
 * PlayerPrefs. The button handlers play a click unless muted, show loadWindow and load
 * asynchronously through loadLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour {
    public GameObject[] levels;
    public GameObject[] endlessLevels;
    public GameObject levelsWindow;
    public GameObject endlessLevelsWindow;
    public GameObject loadWindow;
    public GameObject commonWindow;
    public GameObject endlessCommonWindow;
    public AudioClip buttonPress;
    public Sprite fullStar;
    
    /// <summary>
    /// With 40 normal and 5 endless levels, the last build index is 45, which nextLevel uses as its
    /// limit.
    /// </summary>
    public static int normalLevelsNum = 40;
    public static int endlessLevelsNum = 5;
    
    private TextMesh lvlTxtMesh;
    private int currLevel;
    private AsyncOperation async;
    IEnumerator coroutine;
    
    Translator translator;
    
	void Start () {   
        translator = gameObject.GetComponent<Translator>();
        // A missing key starts at 0 completed, so activateChoiceLevelButtons still unlocks the
        // first level.
        if (!PlayerPrefs.HasKey("LevelsComplete")) {
            PlayerPrefs.SetInt("LevelsComplete", 0);
        }
        
        currLevel = SceneManager.GetActiveScene().buildIndex;
        
        if (currLevel != 0) {
            lvlTxtMesh = GameObject.Find("Level").GetComponent<TextMesh>();
            
            // Endless levels translate the label's own text; normal ones build it from the index,
            // so index 8 shows "Level 3".
            if (currLevel <= endlessLevelsNum) {
                lvlTxtMesh.text = translator.translateText(lvlTxtMesh.text);
            }
            else {
                lvlTxtMesh.text = translator.translateText("Level " + (currLevel - endlessLevelsNum));
            }
        }
        else {
            // The inspector array lengths decide how many names are searched; a name not found
            // stores null.
            for (int i = 0; i < levels.Length; i++) {
			    levels.SetValue(GameObject.Find("Level " + (i + 1)), i);
            }
            for (int i = 0; i < endlessLevels.Length; i++) {
			    endlessLevels.SetValue(GameObject.Find("Endless level " + (i + 1)), i);
            }
            
            int lastLevel = PlayerPrefs.GetInt ("LevelsComplete");
            
            RectTransform rt;
            rt = levels[0].transform.parent.GetComponent<RectTransform>();
            // Rows hold 5 levels 108.75 units apart: lastLevel 12 gives 12 / 5 = 2 by integer
            // division, scrolling to 217.5.
            rt.anchoredPosition = new Vector2(0, 108.75f * (lastLevel / 5));
            
            StartCoroutine(activateChoiceLevelButtons());
            StartCoroutine(activateEndlessLevelButtons());
        }
    }
    
    public void startLevel(int levelNum) {
        if (!gameObject.GetComponent<Sounds>().isMute()) {
            AudioSource.PlayClipAtPoint(buttonPress, GameObject.Find("Main Camera").transform.position);
        }
        loadWindow.SetActive(true);
        commonWindow.SetActive(false);
        
        // Normal level n maps to build index n + 5, so level 3 loads scene 8.
        coroutine = loadLevel(levelNum + endlessLevelsNum);
        StartCoroutine(coroutine);
    }
    
    
    public void startEndlessLevel(int levelNum) {
        if (!gameObject.GetComponent<Sounds>().isMute()) {
            AudioSource.PlayClipAtPoint(buttonPress, GameObject.Find("Main Camera").transform.position);
        }
        loadWindow.SetActive(true);
        endlessCommonWindow.SetActive(false);
        
        // Endless level numbers are used directly as build indices.
        coroutine = loadLevel(levelNum);
        StartCoroutine(coroutine);
    }
    
    public void loadMenu() {
        loadWindow.SetActive(true);
        commonWindow.SetActive(false);
        coroutine = loadLevel(0);
        StartCoroutine(coroutine);
        
        GetComponent<UnityAds>().showAdsJustForFun();
    }
    
    public void nextLevel() {
        // On index 45 and beyond nothing happens; otherwise the next index loads synchronously.
        if (currLevel < normalLevelsNum + endlessLevelsNum) {
            SceneManager.LoadScene(currLevel + 1);
            GetComponent<UnityAds>().showAdsJustForFun();
        }
    }
    
    /// <summary>
    /// Stores the operation in async and yields until the scene has loaded.
    /// </summary>
    IEnumerator loadLevel(int levelNum) {
        async = SceneManager.LoadSceneAsync(levelNum);
        yield return async;
    }
    
    public int getLevelNum() {
        return currLevel;
    }
    
    /// <summary>
    /// Each endless level unlocks the next once the running total of (Best score k + Kk) reaches
    /// 100000, 250000, 450000 and then 700000, so at most 5 unlock. Example: 80000 + 20000 = 100000
    /// unlocks level 2. Scores of levels past the first unmet threshold are left out of the
    /// displayed total.
    /// </summary>
    IEnumerator activateEndlessLevelButtons() {
        int unlockedLevels = 1;
        
        int totalScore = 0;
        
        if (PlayerPrefs.HasKey("Best score 1")) {
            totalScore += PlayerPrefs.GetInt ("Best score 1") + PlayerPrefs.GetInt("K1");
        }
        
        if (totalScore >= 100000) {
            unlockedLevels++;
            if (PlayerPrefs.HasKey("Best score 2")) {
                totalScore += PlayerPrefs.GetInt("Best score 2") + PlayerPrefs.GetInt("K2");
            }
            if (totalScore >= 250000) {
                unlockedLevels++;
                if (PlayerPrefs.HasKey("Best score 3")) {
                    totalScore += PlayerPrefs.GetInt("Best score 3") + PlayerPrefs.GetInt("K3");
                }
                if (totalScore >= 450000) {
                    unlockedLevels++;
                    if (PlayerPrefs.HasKey("Best score 4")) {
                        totalScore += PlayerPrefs.GetInt("Best score 4") + PlayerPrefs.GetInt("K4");
                    }
                    if (totalScore >= 700000) {
                        unlockedLevels++;
                        if (PlayerPrefs.HasKey("Best score 5")) {
                            totalScore += PlayerPrefs.GetInt("Best score 5") + PlayerPrefs.GetInt("K5");
                        }
                    }
                }
            }
        }
        
        GameObject.Find("Total score").transform.FindChild("Best score").GetComponent<Text>().text = translator.translateText("Total score: ") + ScoreManager.numToString(totalScore);
        
        for (int i = 0; i < unlockedLevels; i++) {
            endlessLevels[i].GetComponent<Button>().interactable = true;
            
            if (PlayerPrefs.HasKey("Best score " + (i + 1))) {
                endlessLevels[i].transform.FindChild("Best score").GetComponent<Text>().text = translator.translateText("Best score: ") + ScoreManager.numToString(PlayerPrefs.GetInt("Best score " + (i + 1)) + PlayerPrefs.GetInt("K" + (i + 1)));
            }
            else {
                endlessLevels[i].transform.FindChild("Best score").GetComponent<Text>().text = translator.translateText("Best score: 0");
            }
            
            // Waiting one frame per button spreads the work over several frames.
            yield return new WaitForEndOfFrame();
        }
    }
    
    IEnumerator activateChoiceLevelButtons() {
        int lastLevel = PlayerPrefs.GetInt ("LevelsComplete");
        
        // The loop runs up to lastLevel inclusive, which unlocks the next unfinished level too. It
        // skips i == normalLevelsNum, so with all 40 complete only buttons 0 to 39 are touched.
        for (int i = 0; i <= lastLevel; i++) {
            if (i != normalLevelsNum) {
                levels[i].GetComponent<Button>().interactable = true;
                
                showStarsOnMenu(i);
            }
            
            yield return new WaitForEndOfFrame();
        }
    }
    
    /// <summary>
    /// num is the 0-based button index, while its key is 1-based; a missing key counts as 0, and
    /// each star threshold fills one more sprite.
    /// </summary>
    private void showStarsOnMenu(int num) {
        int stars = 0;
        if (PlayerPrefs.HasKey("StarsOfLevel" + (num + 1))) {
            stars = PlayerPrefs.GetInt("StarsOfLevel" + (num + 1));
        }
        if (stars >= 1) {
            levels[num].transform.FindChild("Stars").FindChild("First star").GetComponent<Image>().sprite = fullStar;
        }
        if (stars >= 2) {
            levels[num].transform.FindChild("Stars").FindChild("Second star").GetComponent<Image>().sprite = fullStar;
        }
        if (stars >= 3) {
            levels[num].transform.FindChild("Stars").FindChild("Third star").GetComponent<Image>().sprite = fullStar;
        }
    }
    
    /// <summary>
    /// Adds up stars from level 1 onward, stopping at the first level with no key or 0 stars; stars
    /// of 3, 2, 0, 3 give 5. The running total is stored encoded and is decoded and encoded again
    /// on every step, so the method returns an encoded string.
    /// </summary>
    public string getAmountOfStars() {
        string stars = Encryption.Encode("0", Encryption.key);
        for (int i = 0; PlayerPrefs.HasKey("StarsOfLevel" + (i + 1)) && PlayerPrefs.GetInt("StarsOfLevel" + (i + 1)) > 0; i++) {
            stars = Encryption.Encode(string.Empty + (int.Parse(Encryption.Decode(stars, Encryption.key)) + PlayerPrefs.GetInt("StarsOfLevel" + (i + 1))), Encryption.key);
        }
        
        return stars;
    }
}
