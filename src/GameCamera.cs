/*
 * Sets the camera's field of view from a base chosen by object name, adjusted for screen aspect
 * and never below 52.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

    float koef = 0.04f;
    float ratio = 1.6f;

	void Start () {
        float fieldOfView = 57;
        if (gameObject.name == "Main Camera")
        {
            fieldOfView = 59;
        }
        if(gameObject.name == "3D Camera")
        {
            fieldOfView = 55;
        }
        Resolution resolution = Screen.currentResolution;
        float cur_width = resolution.width;
        float cur_height = resolution.height;
        // Each 0.04 of aspect below 1.6 adds one degree: Main Camera at 1920x1080 gets 59 + (1.6 -
        // 1.778) / 0.04 ≈ 54.6.
        float newFieldOfView = fieldOfView + (ratio - (cur_width / cur_height)) / koef;
        if (newFieldOfView < 52)
        {
            newFieldOfView = 52;
        }
        gameObject.GetComponent<Camera>().fieldOfView = newFieldOfView;
	}
}
