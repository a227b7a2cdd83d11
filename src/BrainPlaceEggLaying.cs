/*
 * When the object named player enters, marks quest 2 done, makes the player lay eggs, shows the
 * End object's collider and sprite, then destroys itself so this runs once; other entrants' names
 * are printed.
 */
using UnityEngine;

public class BrainPlaceEggLaying : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.name == "player")
        {
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(2);
            other.gameObject.GetComponent<PlayerScript>().LayEggs();
            GameObject.Find("End").GetComponent<CircleCollider2D>().enabled = true;
            GameObject.Find("End").GetComponent<SpriteRenderer>().enabled = true;
            Destroy(this.gameObject);
        }
        else
        {
            print(other.gameObject.name);
        }
        }
}
