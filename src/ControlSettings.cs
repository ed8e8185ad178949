/*
 * Lets the player choose swipe or joystick controls and drag the on-screen joystick to a new
 * place, keeping the choice and the joystick layout in PlayerPrefs. Start restores a saved layout.
 * While settingsMode is true, Update moves the joystick under the pointer whenever a camera ray
 * within 7 units hits the stick collider. activateSettingsMode shows the settings panel and
 * activateJoystickSettings opens the joystick editor. swipeChoose or clickOk end settings mode,
 * return to the pause menu and store the control type, and clickOk also saves the joystick layout.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ControlSettings : MonoBehaviour {

	public GameObject pauseMenu;
	public GameObject joystick;
	public GameObject stick;
	public Slider slider;

	Ray ray;
	RaycastHit rhit;

	public GameObject joystickSettings;
	public GameObject settings;

	bool settingsMode = false;

	void Start () {
		// Only PosX is checked, because saveJoystickTransform writes all four keys together.
		if (PlayerPrefs.HasKey ("PosX"))
		{
			loadJoystickTransform ();
		}
	}
	
	void Update () {
		if (settingsMode) {
			if (Application.platform == RuntimePlatform.Android) {
				if (Input.touchCount > 0) {
					Touch touch = Input.GetTouch (0);
					ray = Camera.main.ScreenPointToRay (touch.position);
					if (Physics.Raycast (ray, out rhit, 7)) {
						if (rhit.collider.gameObject == stick) {
							// camPos.z is the world origin's depth in camera space, and offsetting
							// it by 22.75 sets the depth used by ScreenToWorldPoint.
							Vector3 camPos = Camera.main.transform.InverseTransformPoint (0, 0, 0);
							joystick.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, camPos.z - 22.75f));
						}
					}
				}
			}
			else {
				if (Input.GetMouseButton(0)) {
					ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (ray, out rhit, 7)) {
						if (rhit.collider.gameObject == stick) {
							Vector3 camPos = Camera.main.transform.InverseTransformPoint (0, 0, 0);
							joystick.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, camPos.z - 22.75f));
						}
					}
				}
			}
		}
	}

	public void activateSettingsMode()
	{
		settingsMode = true;

		settings.SetActive (true);
	}

	public void activateJoystickSettings()
	{
		settings.SetActive (false);
		joystick.SetActive (true);
		joystickSettings.SetActive (true);
		// The slider starts from the z scale, the same value that is saved as Size.
		slider.value = joystick.transform.localScale.z;
	}

	public void swipeChoose()
	{
		settingsMode = false;

		settings.SetActive (false);
		pauseMenu.SetActive (true);

		PlayerPrefs.SetString ("ControlType", "Swipe");
	}

	public void clickOk()
	{
		settingsMode = false;

		joystick.SetActive (false);
		joystickSettings.SetActive (false);
		pauseMenu.SetActive (true);

		PlayerPrefs.SetString ("ControlType", "Joystick");
		saveJoystickTransform ();
	}

	void saveJoystickTransform()
	{
		PlayerPrefs.SetFloat ("PosX", joystick.transform.localPosition.x);
		PlayerPrefs.SetFloat ("PosY", joystick.transform.localPosition.y);
		PlayerPrefs.SetFloat ("PosZ", joystick.transform.localPosition.z);
		PlayerPrefs.SetFloat ("Size", joystick.transform.localScale.z);
	}

	void loadJoystickTransform()
	{
		joystick.transform.localPosition = new Vector3 (PlayerPrefs.GetFloat ("PosX"), PlayerPrefs.GetFloat ("PosY"), PlayerPrefs.GetFloat ("PosZ"));
		// The single stored Size is applied to all three axes.
		joystick.transform.localScale = new Vector3 (PlayerPrefs.GetFloat ("Size"), PlayerPrefs.GetFloat ("Size"), PlayerPrefs.GetFloat ("Size"));
	}

	public void setSettingsMode(bool value)
	{
		settingsMode = value;
	}

	public bool getSettingsMode()
	{
		return settingsMode;
	}
}
