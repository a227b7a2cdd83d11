/*
 * The first time the object named player enters, this spawns kive and ten viru, starts the
 * camera's gravity rotation, shows BearUpTrigger, hides its own sprite, makes the player lay eggs
 * and marks quest 1 done.
 */
using UnityEngine;

public class BearMidEvent : MonoBehaviour {

    bool triggered = false;
    public GameObject kive, viru;
    // Use this for initialization
    void Start () {
		
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name !="player")
            return;
        if (triggered)
            return;
        print("TRIGGERED");
        triggered = true;
        Vector3 pos = transform.parent.Find("BearTriggerPutPos").transform.position;
        Instantiate(kive, pos, Quaternion.identity);
        for (int i = 0; i < 10; i++)
        {
            // The copies sit 3 units apart along Physs.up+Physs.right from pos: the first at 3
            // steps, the tenth at 30.
            Instantiate(viru, pos+(Physs.up+Physs.right)*3.0f*(i+1), Quaternion.identity);
        }
        Camera.main.GetComponent<CameraGravity>().StartRotation();
        GameObject.Find("BearUpTrigger").GetComponent<BoxCollider2D>().enabled=true;
        GameObject.Find("BearUpTrigger").GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("player").GetComponent<PlayerScript>().LayEggs();
        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(1);
    }
}
