/*
 * Every frame, damages everything along a laser line. It casts from the LineRenderer's first point
 * toward its second, ignoring the player layer and mask bit 32, and sends each hit body 20 damage,
 * a push and a "Laser" reaction. Bodies whose HealthScript then shows zero or less are reported to
 * the player's PlayerScript as kills. Meanwhile, the line widens over its first 0.2 seconds.
 */
using System;
using UnityEngine;

public class LaserScript : MonoBehaviour
{
    private float starttime;

    void Start()
    {
        starttime = Time.time;
    }

    void Update()
    {
        Vector3 start = GetComponent<LineRenderer>().GetPosition(0);
        Vector3 end = GetComponent<LineRenderer>().GetPosition(1);

        // The cast length is fixed at 150, whatever the distance to the second point.
        RaycastHit2D[] hits = Physics2D.RaycastAll(start, (end - start).normalized, 150, ~(LayerMask.GetMask("player") | 32));
        foreach (RaycastHit2D t in hits)
        {
            try
            {
                if (t.rigidbody == null)
                {
                    continue;
                }
                if (t.rigidbody.gameObject == null)
                {
                    continue;
                }

                t.rigidbody.gameObject.SendMessage("TakeDamage", 20, SendMessageOptions.DontRequireReceiver);
                t.rigidbody.gameObject.SendMessage("TakeHit", (end - start).normalized * 4.0f, SendMessageOptions.DontRequireReceiver);
                t.rigidbody.gameObject.SendMessage("Act", 
                    "Laser", SendMessageOptions.DontRequireReceiver);
                HealthScript hs = t.rigidbody.gameObject.GetComponent<HealthScript>();
                // Destroy is deferred to the end of the frame, so a HealthScript that reached zero
                // inside TakeDamage can still be read here.
                if (hs != null && hs.health <= 0)
                {
                    GameObject.Find("player").GetComponent<PlayerScript>().IKilled(t.rigidbody.gameObject);
                }
            } catch (Exception)
            {

            }  
        }
    }

    void FixedUpdate()
    {
        // At 0.1 seconds, the start width is 0.4 and the end width 1.0; from 0.2 seconds on, they
        // stay at 0.6 and 1.5.
        GetComponent<LineRenderer>().startWidth = 0.2f + Mathf.Min(0.2f, Time.time - starttime) * 2;
        GetComponent<LineRenderer>().endWidth = 0.5f + Mathf.Min(0.2f, Time.time - starttime) * 5;
    }
}
