/*
 * Drives a creature that approaches the player while unobserved and flees when looked at. Within
 * 40 units it raycasts toward the player. With a clear line beyond 10 units and the player not
 * facing it, it approaches with a drifting wobble and sets the Attacking animator flag. If the
 * player's up axis points at it, it sets Cowering and pushes away. Without line of sight, or
 * beyond 40 units, it moves randomly.
 */
using System;
using UnityEngine;

public class KeuhkMonsterScript : MonoBehaviour
{
    private GameObject player;

    private Vector3 offsetfly;

    public float speed;

    void Start()
    {
        player = GameObject.Find("player");
    }

    // Update is called once per frame
    void Update()
    {
        // Rotation is eased toward upright twice per frame: at rate 0.1 here and at 0.01 at the
        // end.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 0.1f);

        float usedspeed = speed;

        offsetfly += UnityEngine.Random.insideUnitSphere * 0.1f;
        if (offsetfly.magnitude > 3)
        {
            offsetfly = offsetfly.normalized * 3;
        }
        Vector3 toplayer;
        if (Vector3.Distance(transform.position, player.transform.position) < 40)
        {
            toplayer = player.transform.position - transform.position;
            // The range is 150, but only targets within 40 units reach this point; the enemy
            // layer, the wall layer and mask bit 32 are ignored, so walls do not block sight.
            RaycastHit2D rc = Physics2D.Raycast(transform.position, toplayer.normalized, 150,
                ~(LayerMask.GetMask("enemy") | LayerMask.GetMask("wall") | 32));
            bool collides = rc.rigidbody == player.GetComponent<Rigidbody2D>()
                    && Vector3.Distance(transform.position, player.transform.position) > 10;
            // This is the dot product of the player's up axis with the direction from the player
            // to this creature; above 0.6 means the creature lies within about 53 degrees of where
            // the player points.
            bool facing = Vector2.Dot(player.transform.up, -toplayer.normalized) > 0.6f;
            if (collides && !facing)
            {
                toplayer += offsetfly;
                GetComponent<Animator>().SetBool("Attacking", true);
            }
            else
            {
                this.GetComponent<Animator>().SetBool("Attacking", false);
            }

            if (facing)
            {
                // Reverses the direction to flee from the player, with random jitter added.
                toplayer = -toplayer + UnityEngine.Random.onUnitSphere;

                // Speed triples when the current velocity already has a component along the flee
                // direction.
                if (Vector2.Dot(GetComponent<Rigidbody2D>().velocity, toplayer) > 0)
                {
                    usedspeed *= 3;
                }

                GetComponent<Animator>().SetBool("Cowering", true);
            }
            else
            {
                this.GetComponent<Animator>().SetBool("Cowering", false);
            }



            // A first hit that is not the player overrides both the approach and the flight with a
            // random direction.
            if (rc.rigidbody != player.GetComponent<Rigidbody2D>())
            {
                toplayer = UnityEngine.Random.onUnitSphere;
            }
        }
        else
        {
            toplayer = UnityEngine.Random.onUnitSphere;
        }
        GetComponent<Rigidbody2D>().AddForce(toplayer.normalized * usedspeed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 0.01f);
    }
}
