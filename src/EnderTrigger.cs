/*
 * Ends a level when the object named "player" enters this trigger. It closes the quest tracker,
 * flags the player not to reload, records the active scene as defeated with the player's points,
 * and loads the overworld scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnderTrigger : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name != "player")
        {
            return;
        }

        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().End();

        GameObject player = GameObject.Find("player");
        PlayerScript script = player.GetComponent<PlayerScript>();
        script.dontReload = true;
        Progress.MarkAsDefeated(SceneManager.GetActiveScene().name, script.points);
        SceneManager.LoadScene("overworld");
    }
}
