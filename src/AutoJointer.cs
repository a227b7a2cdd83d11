/*
 * At start, joins this object's parent to the parent of each other JointPos-tagged object within
 * 1.2 units, using a DistanceJoint2D anchored at this object's spot.
 */
using UnityEngine;

public class AutoJointer : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		
	}
    void Start()
    {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("JointPos");
        foreach (GameObject g in gos)
        {
            if (g == gameObject)
                continue;

            // Only the object of a pair with the smaller hash code adds the joint, so a close pair
            // is not joined from both sides.
            if (g.GetHashCode() > gameObject.GetHashCode())
            {
                Vector2 v = transform.position;
                Vector2 w = g.transform.position;
                if ((v - w).magnitude < 1.2f)
                {
                    DistanceJoint2D joint = transform.parent.gameObject.AddComponent<DistanceJoint2D>();
                    joint.connectedBody = g.transform.parent.GetComponent<Rigidbody2D>();
                    joint.autoConfigureDistance = true;
                    joint.autoConfigureConnectedAnchor = false;
                    joint.anchor = transform.localPosition;
                    joint.connectedAnchor = g.transform.parent.InverseTransformPoint(transform.position);
                }
            }

        }
        }
	void Update () {
		
	}
}
