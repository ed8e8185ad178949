/*
 * Ends a pause after its countdown: one handler writes countdown text to a TextMesh, and another
 * restores Time.timeScale, unpauses PauseMenu and shows the pause and tutorial objects again. A
 * further handler ends the game through Display.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationEventScript : MonoBehaviour
{
    public void timerAfterPause(string value)
    {
        gameObject.GetComponent<TextMesh>().text = value;
    }

    public void timerAfterPauseClose()
    {
		Time.timeScale = 1f;
        gameObject.transform.parent.GetComponent<PauseMenu>().changePause(false);
        gameObject.transform.parent.Find("Pause button").gameObject.SetActive(true);
        // If the Tutorial child is missing, Find throws, and the empty catch lets unpausing
        // continue.
        try
        {
            transform.parent.Find ("Tutorial").gameObject.SetActive(true);
            transform.parent.Find("Tutorial").GetComponent<Tutorial>().continueTutorial();
        }
        catch
        {
        }
        gameObject.SetActive(false);
    }

    public void closeLastChanceWindow()
    {
        gameObject.transform.parent.parent.parent.GetComponent<Display>().gameOver();
        gameObject.transform.parent.gameObject.SetActive(false);
    }
}
