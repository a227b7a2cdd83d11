/*
 * Gives the body a random velocity below 5 while touching anything.
 */
using UnityEngine;

public class VirusMunaScript : MonoBehaviour
{

	void Start () {
		
	}

	void OnCollisionStay2D(Collision2D coll)
	{
		GetComponent<Rigidbody2D> ().velocity = Random.insideUnitCircle * 5.0f;
	}

}
