/*
 * Adjusts the menu layout to the screen's aspect ratio once at start. Two buttons get fixed
 * positions, sizes and font sizes on wide screens, and two lists of UI objects are scaled by
 * factors that grow as the screen narrows.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIScaler : MonoBehaviour {

    public GameObject[] highKoefObjects;
    public GameObject[] smallKoefObjects;
    public GameObject levelsButton;
    public GameObject endlessButton;

    float highKoef = 0.05f;
    float smallKoef = 0.025f;
    float maxWidth = 20;

    void Start()
    {
        Resolution resolution = Screen.currentResolution;
        // Aspect ratio expressed as X:9: 1920x1080 gives 16 and 2160x1080 gives 18.
        float ratio = resolution.width / (float)resolution.height * 9;

        // Screens wider than 18:9, and those from 16.4:9 to 18:9, get separate button layouts;
        // narrower screens keep the scene's values.
        if (ratio > 18)
        {
            levelsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(55, -4);
            levelsButton.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
            levelsButton.transform.Find("Text").GetComponent<Text>().fontSize = 50;
            endlessButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-55, -67);
            endlessButton.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
            endlessButton.transform.Find("Text").GetComponent<Text>().fontSize = 130;
        }
        else if (ratio >= 16.4f && ratio <= 18)
        {
            levelsButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(64, 9);
            levelsButton.GetComponent<RectTransform>().sizeDelta = new Vector2(175, 175);
            levelsButton.transform.Find("Text").GetComponent<Text>().fontSize = 55;
            endlessButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-64, -65);
            endlessButton.GetComponent<RectTransform>().sizeDelta = new Vector2(175, 175);
            endlessButton.transform.Find("Text").GetComponent<Text>().fontSize = 140;
        }

        // At ratio 16 this is (20 - 16) * 0.05 + 1 = 1.2; at 20 it is 1, and wider screens shrink
        // the objects.
        float koef = (maxWidth - ratio) * highKoef + 1;
        foreach(GameObject obj in highKoefObjects)
        {
            float currentWidth = obj.GetComponent<RectTransform>().sizeDelta.x;
            float currentHeight = obj.GetComponent<RectTransform>().sizeDelta.y;
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(currentWidth*koef, currentHeight * koef);
        }

        // Half the slope of the first factor: ratio 16 gives 1.1.
        koef = (maxWidth - ratio) * smallKoef + 1;
        foreach (GameObject obj in smallKoefObjects)
        {
            float currentWidth = obj.GetComponent<RectTransform>().sizeDelta.x;
            float currentHeight = obj.GetComponent<RectTransform>().sizeDelta.y;
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(currentWidth * koef, currentHeight * koef);
        }
    }
}
