/*
 * Keeps one object named strName across scene loads: the first claims that name and survives, and
 * a later copy whose name differs destroys itself.
 */
using UnityEngine;

public class KeepObject : MonoBehaviour {
    public string strName = "Music player";
    
    private GameObject obj;
    
    void Awake () {
        obj = GameObject.Find(strName);
        
	    if (obj == null) {
		    obj = gameObject;
		    obj.name = strName;
		    DontDestroyOnLoad(obj);
	    }
	    else if (gameObject.name != strName)
		    Destroy(gameObject);
    }
}
