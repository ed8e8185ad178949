using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Initialises the ads SDK, counts an ads score between games (a loss adds 1, a win or a new record
/// 2) and shows one interstitial once it reaches 3. Also holds the two rewarded video buttons: the
/// last chance window's Play button in a level and the video reward button in the menu.
/// </summary>
public class UnityAds : MonoBehaviour
{
    private string gameId = "GAME_ID";
    private string videoPlacement = "video";
    private string rewardedPlacement = "rewardedVideo";
    private int adsScoreToShow = 3;

    void Start()
    {
        Advertisement.Initialize(gameId);
    }

    public void addAdsScore(int value)
    {
        PlayerPrefs.SetInt("Ads score", PlayerPrefs.GetInt("Ads score", 0) + value);
    }

    public bool adsIsReady()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public void showAdsJustForFun()
    {
        if (PlayerPrefs.GetInt("Ads score", 0) >= adsScoreToShow && Advertisement.IsReady(videoPlacement))
        {
            Advertisement.Show(videoPlacement);
            PlayerPrefs.SetInt("Ads score", 0);
        }
    }

    /// <summary>
    /// Last chance window: a video watched to the end closes the window, gives the ball one life and
    /// resumes the game with the countdown; otherwise the game is over.
    /// </summary>
    public void lastChanceVideoClick()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            Display display = transform.parent.GetComponent<Display>();
            transform.Find("Last chance window").gameObject.SetActive(false);
            if (result == ShowResult.Finished)
            {
                PauseMenu pauseMenu = GetComponent<PauseMenu>();
                pauseMenu.pc.plusLife(1);
                pauseMenu.clickPlay();
            }
            else
            {
                display.gameOver();
            }
        };
        Advertisement.Show(rewardedPlacement, options);
    }

    /// <summary>
    /// Menu video button: a video watched to the end pays 100 coins and uses one of the day's
    /// videos.
    /// </summary>
    public void rewardedVideoClick()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            if (result == ShowResult.Finished)
            {
                XonixCoins.incCoins(100);
                PlayerPrefs.SetInt("VideoOnThisDay", PlayerPrefs.GetInt("VideoOnThisDay") - 1);
                Menu menu = GetComponent<Menu>();
                menu.updateRewardedVideo();
                ShopAndUpgrades shop = menu.shopAndUpgrade.GetComponent<ShopAndUpgrades>();
                shop.StartCoroutine(shop.coinAnim());
            }
        };
        Advertisement.Show(rewardedPlacement, options);
    }
}
