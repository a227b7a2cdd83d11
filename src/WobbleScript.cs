/*
 * Each frame jitters a body with random force and spin, keeps z at 0, and pulls it toward its
 * starting point.
 */
using UnityEngine;

public class WobbleScript : MonoBehaviour
{
	private Vector3 origpos;

	void Start ()
	{
		origpos = transform.position;
		GetComponent<Rigidbody2D> ().rotation = Random.Range (-180f, 180f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		GetComponent<Rigidbody2D> ().AddForce (Random.insideUnitCircle * 50);
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
		GetComponent<Rigidbody2D> ().angularVelocity += Random.Range (-0.3f, 0.3f);

		// Normalized, so the pull is always 50 whatever the distance.
		var v = (origpos - transform.position).normalized;

		GetComponent<Rigidbody2D> ().AddForce (v * 50f);
	}
}
