/*
 * Counts down timed effects for whichever object timerOn last handed it, checking one running
 * clock against deadlines each frame. The object's name picks the branch. The player gets
 * locateCursor at the first deadline, and changeUndestroyed plus a stopped explosion emitter at
 * the second. A slowing or acceleration bonus restores normal speeds, hides its marker, destroys
 * itself and hands tracking back to the object named Light.
 */
using UnityEngine;
public class Timer : MonoBehaviour
{
    private GameObject obj;
    private float timer = -1;
    /// <summary>
    /// time1 and time2 are deadlines on the same clock as timer, not durations.
    /// </summary>
    private float time1 = -1, time2;
    private bool flag1 = false, flag2 = false, active = false;
    
	void Start ()
    {
        obj = GameObject.Find("Light");
    }
	
	void Update ()
    {
        timer += Time.deltaTime;
        // flag1 and flag2 make each player deadline fire once per timerOn call.
        if (obj.name == "Player")
        {
            if ((timer > time1) && flag1)
            {
                flag1 = false;
                obj.GetComponent<PlayerController>().locateCursor();
            }
            if ((timer > time2) && flag2)
            {
                GameObject explosion = GameObject.Find("Explosion");
                flag2 = false;
                obj.GetComponent<PlayerController>().changeUndestroyed();
                explosion.GetComponent<EllipsoidParticleEmitter>().emit = false;
            }
        }

        if (obj.name == "Slowing enemies(Clone)")
        {
            active = true;
            // Fires once, when the deadline passes. It restores the speed of every sea and land
            // enemy and stops their child emitters.
            if ((timer > time1) && flag1) 
            {
                GameObject slowing = GameObject.Find("Slowing");
                GameObject[] enemiesSea = GameObject.FindGameObjectsWithTag("Sea_enemy");
                GameObject[] enemiesLand = GameObject.FindGameObjectsWithTag("Land_enemy");
                for (int i = 0; i < enemiesSea.Length; i++)
                {
                    enemiesSea[i].GetComponent<Enemy>().normalizeSpeed();
                    enemiesSea[i].GetComponentInChildren<EllipsoidParticleEmitter>().emit = false;
                }
                for (int i = 0; i < enemiesLand.Length; i++)
                {
                    enemiesLand[i].GetComponent<Enemy>().normalizeSpeed();
                    enemiesLand[i].GetComponentInChildren<EllipsoidParticleEmitter>().emit = false;
                }
                slowing.SetActive(false);
                Destroy(obj);
                // Zeroing time1 and pointing obj back at Light ends this branch, so neither bonus
                // branch runs again until the next timerOn call.
                time1 = 0;
                obj = GameObject.Find("Light");
                flag1 = false;
                active = false;
            }
        }
        if (obj.name == "Player acceleration(Clone)")
        {
            active = true;
            if ((timer > time1) && flag1)
            {
                GameObject acceleration = GameObject.Find("Acceleration");
                GameObject player = GameObject.Find("Player");
                player.GetComponent<PlayerController>().normalizeSpeed();
                player.GetComponent<EllipsoidParticleEmitter>().emit = false;
                acceleration.SetActive(false);
                Destroy(obj);
                time1 = 0;
                obj = GameObject.Find("Light");
                flag1 = false;
                active = false;
            }
        }
    }
    
    public void timerOn (float value1, float value2, GameObject obj1)
    {
        obj = obj1;
        // A value2 other than -1 restarts the clock. With -1 the clock keeps running and a bonus
        // deadline is pushed later: time1 10, timer 7 and value1 5 give time1 15, so 8 seconds
        // remain.
        if (value2 != -1)
        {
            timer = 0;
            time1 = 0;
        }
        
        if (obj.name == "Player")
        {
            time1 = value1;
        }
        else
            time1 += value1;
        time2 = value2;
        flag1 = true;
        flag2 = true;
    }
    public bool isActive()
    {
        return active;
    }
    /// <summary>
    /// Seconds left, rounded up: time1 5 and timer 3.2 give ceil(1.8) = 2.
    /// </summary>
    public int getTime()
    {
        return (int)Mathf.Ceil(time1 - timer);
    }
}
