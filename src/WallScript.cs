using UnityEngine;

public class WallScript : MonoBehaviour
{

	private Transform prevtrans;
	void Awake ()
	{
		GetComponent<Rigidbody2D> ().gravityScale = 0;
		// The spring pins the wall to its starting world position, so it gives under hits and
		// returns.
		var spring = gameObject.AddComponent<SpringJoint2D> ();
		spring.connectedAnchor = transform.position;
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
