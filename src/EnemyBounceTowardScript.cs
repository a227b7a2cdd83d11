/*
 * Makes an enemy hop toward the player when the player is within 40 units, and in a random
 * direction otherwise. A hop happens at most once a second, and only within 0.1 seconds of the
 * last collision time kept by CollisionRememberer.
 */
using System;
using UnityEngine;

public class EnemyBounceTowardScript : MonoBehaviour
{
    private GameObject player;

    float lastjumptime;

    public int type;

    void Start()
    {
        player = GameObject.Find("player");
    }

    
    void Update()
    {
        Vector3 toplayer;
        if (player != null && Vector3.Distance(transform.position, player.transform.position) < 40)
        {
            toplayer = player.transform.position - transform.position;
        }
        else
        {
            toplayer = UnityEngine.Random.onUnitSphere;
        }

        if(Time.time - lastjumptime > 1
            && Time.time - GetComponent<CollisionRememberer>().lastcollisiontime < 0.1f)
        {
            // The unit vector to the target plus 2.5 times the direction opposite gravity makes
            // the jump lean mostly upward; the force is 300 times a random scale from 0.5 to 2.
            Vector3 forceit = (toplayer.normalized + 2.5f * Physs.up).normalized;
            float scalar = UnityEngine.Random.Range(0.5f, 2f);
            GetComponent<Rigidbody2D>().AddForce(forceit * 300.0f * scalar);
            lastjumptime = Time.time;
        }
    }
}
