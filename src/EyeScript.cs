/*
 * Aims an eye at the object named "player": while the body is kinematic it is rotated directly,
 * and otherwise torque is applied. When destroyed during play, it reports quest step 1, drops a
 * broken-eye object 4 units below, and moves the "eggplace" object to its position.
 */
using UnityEngine;

public class EyeScript : MonoBehaviour {
	
	// Update is called once per frame
	public void FixedUpdate () {
        Vector3 target = GameObject.Find("player").transform.position;
        Vector3 p = (target - this.transform.position).normalized;
        // Atan2 gives the target direction in radians; the kinematic branch converts it to degrees
        // before applying a fixed -185 degree offset.
        float angle = Mathf.Atan2(p.y, p.x);
        if (GetComponent<Rigidbody2D>().isKinematic)
        {
            this.transform.rotation = Quaternion.Euler(0, 0, (angle / Mathf.PI * 180.0f) - 185f);
        } else
        {
            float angleP = this.transform.rotation.eulerAngles.z;
            GetComponent<Rigidbody2D>().AddTorque(angleP - angle);
        }
    }

    public GameObject brokeneye;

    void OnDestroy()
    {
        // An unloading scene destroys it too; that is no kill.
        if (!gameObject.scene.isLoaded)
            return;
        GameObject.Find("QuestTracker").GetComponent<QuestTrackerScript>().Did(1);
        GameObject.Instantiate(brokeneye, this.transform.position - Vector3.up * 4, Quaternion.identity);
        GameObject eggplace = GameObject.Find("eggplace");
        eggplace.transform.position = this.transform.position;
    }
}
