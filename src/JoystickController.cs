/*
 * Turns a mouse press or first touch held on an on-screen stick into one of four directions or
 * "Stay", which other code reads through getDirection. Each unpaused frame, Update builds a ray
 * from the pointer and calls joystickControl, or calls joystickStay when nothing is pressed.
 * joystickControl drags the stick, classifies its offset and clamps it to radius, and joystickStay
 * recentres it once on release. switchDirection keeps at most one entry of key true and raises the
 * matching arrow's alpha, after disactivateButton lowers the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class JoystickController : MonoBehaviour {
    private GameObject stick;
    private GameObject joystick;
    
    public PauseMenu game;
    public PlayerController pc;
    
    public SpriteRenderer srStick;
    
    public SpriteRenderer up;
    public SpriteRenderer down;
    public SpriteRenderer left;
    public SpriteRenderer right;
    
    private Ray ray;
    private RaycastHit rhit;
    
    /// <summary>
    /// Direction flags filled in Start; switchDirection leaves at most one of them true.
    /// </summary>
    private Dictionary<string, bool> key = new Dictionary<string, bool>();
    
    /// <summary>
    /// Dead zone: minDistance is 0.3 * 1.3 = 0.39, and any offset shorter than this means "Stay".
    /// </summary>
    private float minDistance;
    /// <summary>
    /// constant is 1/√2 ≈ 0.7071, so its tests split the circle into four 90° sectors.
    /// </summary>
    private float constant;
    private float radius = 1.3f;
    
    /// <summary>
    /// Cached copies whose alpha is switched between 0.6 (idle) and 0.95 (active); Color is a
    /// struct, so each change must be assigned back to the renderer.
    /// </summary>
    private Color colorStick;
    private Color colorUp;
    private Color colorDown;
    private Color colorLeft;
    private Color colorRight;
    
    BoxCollider col;
    
    /// <summary>
    /// True while the stick is being dragged, so the collider is doubled once per drag and halved
    /// once on release.
    /// </summary>
    bool move = false;
    
    void Awake() {
        stick = GameObject.Find("stick");
        joystick = GameObject.Find("Joystick");
        constant = 1 / Mathf.Sqrt(2);
        minDistance = 0.3f * radius;
        
        colorUp = up.color;
        colorDown = down.color;
        colorLeft = left.color;
        colorRight = right.color;
        colorStick = srStick.color;
        
        col = stick.GetComponent<BoxCollider>();
    }
    
    void Start() {
        key["Right"] = false;
        key["Left"] = false;
        key["Down"] = false;
        key["Up"] = false;
        
        if (pc.getTypeControl() == "Swipe") {
            joystick.SetActive(false);
        }
    }
    
    void Update() {
        if (!game.isPaused()) {
            // Android reads only the first touch; other platforms read the left mouse button.
            if (Application.platform == RuntimePlatform.Android) {
                if (Input.touchCount > 0) {
                    Touch touch = Input.GetTouch(0);
                    ray = Camera.main.ScreenPointToRay(touch.position);

                    joystickControl();
                }
                else {
                    joystickStay();
                }
            }
            else {
                if (Input.GetMouseButton(0)) {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    joystickControl();
                }
                else {
                    joystickStay();
                }
            }
        }
    }
    
    /// <summary>
    /// Callers pass the length of (dx, dy); at zero length the result is NaN, but joystickControl
    /// then takes the Stay branch and skips clamping, so it is never used.
    /// </summary>
    Vector3 vectNormalize(float dx, float dy, float dist) {
        return new Vector3(dx / dist, dy / dist, 0.0f);
    }
    
    /// <summary>
    /// Repeating the active direction does nothing because of the !key checks, so the highlight is
    /// not reset every frame. disactivateButton must run before the flags change, since it reads
    /// them to find the arrow to dim.
    /// </summary>
    void switchDirection(string dir) {
        if (dir == "Stay") {
            disactivateButton();
            key["Up"] = false;
            key["Right"] = false;
            key["Left"] = false;
            key["Down"] = false;
        }
        else if (dir == "Up" && !key["Up"]) {
            disactivateButton();
            key["Up"] = true;
            key["Right"] = false;
            key["Left"] = false;
            key["Down"] = false;
            
            colorUp.a = 0.95f;
            up.color = colorUp;
        }
        else if (dir == "Down" && !key["Down"]) {
            disactivateButton();
            key["Up"] = false;
            key["Right"] = false;
            key["Left"] = false;
            key["Down"] = true;
            
            colorDown.a = 0.95f;
            down.color = colorDown;
        }
        else if (dir == "Left" && !key["Left"]) {
            disactivateButton();
            key["Up"] = false;
            key["Right"] = false;
            key["Left"] = true;
            key["Down"] = false;
            
            colorLeft.a = 0.95f;
            left.color = colorLeft;
        }
        else if (dir == "Right" && !key["Right"]) {
            disactivateButton();
            key["Up"] = false;
            key["Right"] = true;
            key["Left"] = false;
            key["Down"] = false;
            
            colorRight.a = 0.95f;
            right.color = colorRight;
        }
    }
    
    void joystickControl() {
        // Only a hit on the stick within 7 units moves it; a press that misses leaves the stick
        // and direction as they were.
        if (Physics.Raycast(ray, out rhit, 7.0f)) {
            if (rhit.collider.gameObject == stick) {
                if (move == false) {
                    // The hit area is doubled on the first frame of a drag so the ray keeps
                    // hitting the stick as it moves; joystickStay halves it again.
                    col.size = new Vector3(col.size.x * 2.0f, col.size.y * 2.0f, col.size.z);
                }
                move = true;
                
                // The depth given to ScreenToWorldPoint is the world origin's z in camera space
                // minus a fixed 22.75.
                Vector3 camPos = Camera.main.transform.InverseTransformPoint (0, 0, 0);
                
                stick.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, (camPos.z) - 22.75f));

                if (colorStick.a == 0.6f) {
                    colorStick.a = 0.95f;
                    srStick.color = colorStick;
                }
                
                float x, y;
                float dist;
                // Direction comes from the stick's local position, its offset within its parent.
                x = stick.transform.localPosition.x;
                y = stick.transform.localPosition.y;
                
                dist = Mathf.Sqrt(x * x + y * y);
                
                Vector3 vectNorm = vectNormalize(x, y, dist);
                
                // Example: offset (0.5, 0.866) has length 1 > 0.39; |x| < 0.7071 and y > 0 gives
                // "Up", while |y| ≥ 0.7071 skips the horizontal test. A point where both
                // components equal constant passes neither strict test and keeps the previous
                // direction.
                if (dist > minDistance) {
                    if (vectNorm.x > - constant && vectNorm.x < constant) {
                        if (vectNorm.y > 0) {
                            switchDirection("Up");
                        }
                        if (vectNorm.y < 0) {
                            switchDirection("Down");
                        }
                    }
                    if (vectNorm.y > - constant && vectNorm.y < constant) {
                        if (vectNorm.x > 0) {
                            switchDirection("Right");
                        }
                        if (vectNorm.x < 0) {
                            switchDirection("Left");
                        }
                    }
                }
                else {
                    switchDirection("Stay");
                }
                
                // Clamp to the rim: offset (2, 0) has length 2 > 1.3 and becomes (1.3, 0, 0).
                if (dist > radius) {
                    stick.transform.localPosition = new Vector3(vectNorm.x * radius, vectNorm.y * radius, 0.0f);
                }
            }
        }
    }
    
    /// <summary>
    /// Does nothing unless a drag was active, so it runs its reset once per release.
    /// </summary>
    void joystickStay() {
        if (move == true) {
            col.size = new Vector3(col.size.x / 2.0f, col.size.y / 2.0f, col.size.z);
            stick.transform.position = joystick.transform.position;
            move = false;
            
            if (colorStick.a == 0.95f) {
                colorStick.a = 0.6f;
                srStick.color = colorStick;
            }
            
            switchDirection("Stay");
        }
    }
    
    /// <summary>
    /// Dims whichever arrow is currently flagged; it leaves the flags for the caller to change.
    /// </summary>
    void disactivateButton() {
        if (key["Up"] == true) {
            colorUp.a = 0.6f;
            up.color = colorUp;
        }
        if (key["Down"] == true) {
            colorDown.a = 0.6f;
            down.color = colorDown;
        }
        if (key["Left"] == true) {
            colorLeft.a = 0.6f;
            left.color = colorLeft;
        }
        if (key["Right"] == true) {
            colorRight.a = 0.6f;
            right.color = colorRight;
        }
    }
    
    /// <summary>
    /// Checks in the order Up, Down, Left, Right, but switchDirection keeps at most one flag set.
    /// </summary>
    public string getDirection() {
        if (key["Up"] == true) {
            return "Up";
        }
        else if (key["Down"] == true) {
            return "Down";
        }
        else if (key["Left"] == true) {
            return "Left";
        }
        else if (key["Right"] == true) {
            return "Right";
        }
        else {
            return "Stay";
        }
    }
    
    /// <summary>
    /// Applies one uniform scale to all three axes of the whole joystick.
    /// </summary>
    public void scaleJoystick(float value) {
        joystick.transform.localScale = new Vector3(value, value, value);
    }
}
