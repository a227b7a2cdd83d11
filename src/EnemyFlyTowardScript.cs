/*
 * Steers a flying enemy each frame with a force of size speed. It moves toward the player when the
 * player is within 40 units and in clear sight, and in a random direction otherwise, while its
 * rotation eases slowly back to upright.
 */
using System;
using UnityEngine;

public class EnemyFlyTowardScript : MonoBehaviour {

    private GameObject player;

    /// <summary>
    /// A random offset that drifts each frame and is capped at length 3; it adds wobble to the
    /// approach.
    /// </summary>
    private Vector3 offsetfly;

    public float speed;

    void Start()
    {
        player = GameObject.Find("player"); 
    }

    // Update is called once per frame
    void Update ()
    {
        offsetfly += UnityEngine.Random.insideUnitSphere * 0.1f;
        if(offsetfly.magnitude > 3)
        {
            offsetfly = offsetfly.normalized * 3;
        }
        Vector3 toplayer;
        if(player != null && Vector3.Distance(transform.position, player.transform.position) < 40)
        {
            toplayer = player.transform.position - transform.position;
            // The ray ignores the enemy layer and mask bit 32, so its first hit shows whether the
            // player is in line of sight.
            RaycastHit2D rc = Physics2D.Raycast(transform.position, toplayer.normalized, 40, ~(LayerMask.GetMask("enemy") | 32));
            // Wobble is only added beyond 10 units, so the final approach goes straight at the
            // player.
            if (rc.rigidbody == player.GetComponent<Rigidbody2D>() && Vector3.Distance(transform.position, player.transform.position) > 10)
            {
                toplayer += offsetfly;
            }
            // Movement is random when anything else blocks the ray or the ray hits nothing.
            if (rc.rigidbody != player.GetComponent<Rigidbody2D>())
            {
                toplayer = UnityEngine.Random.onUnitSphere;
            }
        } else
        {
            toplayer = UnityEngine.Random.onUnitSphere;
        }
        GetComponent<Rigidbody2D>().AddForce(toplayer.normalized * speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 0.01f);
    }
}
