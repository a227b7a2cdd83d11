/*
 * On contact by an object named player, marks quest entry 1, makes that player lay eggs and
 * reveals End. It then destroys itself so it fires once; other objects only get their names
 * printed.
 */
using UnityEngine;

public class TreeRootEggLaying : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name == "player")
        {
            GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(1);
            other.gameObject.GetComponent<PlayerScript>().LayEggs();
            GameObject.Find("End").GetComponent<CircleCollider2D>().enabled = true;
            GameObject.Find("End").GetComponent<SpriteRenderer>().enabled = true;
            Destroy(gameObject);
        } else
        {
            print(other.gameObject.name);
        }
    }
}
