/*
 * When destroyed during play, it makes the object named "eye" a dynamic body moving right at 100
 * units per second with 3000 health. It also starts the AivoScript on the "aivo" object and
 * reports quest step 0.
 */
using UnityEngine;

public class PelicanWireCut : MonoBehaviour {
    void OnDestroy()
    {
        // An unloading scene destroys it too; that is no cut.
        if (!gameObject.scene.isLoaded)
            return;
        GameObject.Find("eye").GetComponent<Rigidbody2D>().isKinematic = false;
        GameObject.Find("eye").GetComponent<Rigidbody2D>().velocity = new Vector3(100, 0, 0);
        GameObject.Find("eye").GetComponent<HealthScript>().health = 3000;
        GameObject.Find("aivo").GetComponent<AivoScript>().StartIt();
        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(0);
    }
}
