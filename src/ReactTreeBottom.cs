/*
 * When an object named player enters this trigger, marks quest entry 0 done on the QuestTracker
 * object.
 */
using UnityEngine;

public class ReactTreeBottom : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "player")
        {
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(0);
        }
    }
}
