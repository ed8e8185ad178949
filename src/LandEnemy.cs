/*
 * Each frame replaces the inherited rigidbody's velocity with the inherited moveVect.
 */
using UnityEngine;

public class LandEnemy : Enemy {
    void Update() {
        rb.velocity = moveVect;
    }
}
