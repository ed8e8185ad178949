using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches the date from a web service and remembers the last date a daily reward was granted, in
/// PlayerPrefs.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private string timeData;
    private string currentTime;
    private string currentDate;

    private string url = "http://time.example/getdate.php";

    public IEnumerator getTime()
    {
        WWW www = new WWW(url);
        yield return www;
        timeData = www.text;
        // The reply holds the date before a '/' and the time after it. Without one (no reply when
        // offline) the date stays unknown and the daily videos are left as they are.
        string[] words = timeData.Split('/');
        if (words.Length < 2) yield break;
        currentDate = words[0];
        currentTime = words[1];
        gameObject.GetComponent<Menu>().updateRewardedVideo();
    }

    void Awake()
    {
     StartCoroutine("getTime");   
    }

    /// <summary>
    /// Returns true only the first time it is called with a given currentDate, which it then
    /// stores.
    /// </summary>
    public bool dayIsPassed()
    {
        if (PlayerPrefs.GetString("Curr date") == currentDate)
            return false;
        PlayerPrefs.SetString("Curr date", currentDate);
        return true;
    }
}
