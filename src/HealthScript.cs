/*
 * Tracks health that falls through TakeDamage and destroys the object at zero or below. Each
 * frame, health regenerates by regen per second, up to the value it had at Start.
 */
using System;
using UnityEngine;

public class HealthScript : MonoBehaviour {

    public float health;
    public float regen;
    public float orighealth;

    public void Start()
    {
        orighealth = health;
    }

    public void TakeDamage(float amt)
    {
        health -= amt;
        if (health <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    public void TakeHit(Vector3 v)
    {
        // Pushes the body with ten times the given vector.
        GetComponent<Rigidbody2D>().AddForce(v * 10);
    }

    public void Act(string how)
    {

        if (how == "Laser")
        {
            // An exception from a missing Animator is caught and ignored, so an object without one
            // does not stop the caller.
            try
            {
                GetComponent<Animator>().SetTrigger("Laser");
            } catch (Exception)
            {

            }
            
        }
    }

    public void Update()
    {
        health += regen * Time.deltaTime;
        // The clamp stops regeneration from going past the starting health.
        if(health > orighealth)
        {
            health = orighealth;
        }
    }
}
