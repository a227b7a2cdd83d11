/*
 * Reports quest step 0 to the QuestTracker each time the object named "player" enters this
 * trigger.
 */
using UnityEngine;

public class GotDownScript : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name != "player")
        {
            return;
        }

        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(0);
    }
}
