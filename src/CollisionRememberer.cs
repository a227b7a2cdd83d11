/*
 * Records the time of the latest physics step in which this body still touched something.
 */
using UnityEngine;

public class CollisionRememberer : MonoBehaviour {
    public float lastcollisiontime;
    public Vector2 grounddir;
    
    void OnCollisionStay2D(Collision2D collision)
    {
        lastcollisiontime = Time.time;
    }
}
