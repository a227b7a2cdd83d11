/*
 * When the bubble is destroyed in a loaded scene, it marks quest entry 2, spawns the "hole"
 * resource at its position and enables End's collider and sprite.
 */
using UnityEngine;

public class SpecialBubble : MonoBehaviour
{ 

    private void OnDestroy()
    {
        // An unloading scene destroys it too; that is no pop.
        if (!gameObject.scene.isLoaded)
            return;
        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(2);
        Object.Instantiate(Resources.Load("hole"), transform.position, Quaternion.identity);
        GameObject.Find("End").GetComponent<CircleCollider2D>().enabled = true;
        GameObject.Find("End").GetComponent<SpriteRenderer>().enabled = true;
    }
}
