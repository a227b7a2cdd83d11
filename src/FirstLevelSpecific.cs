using UnityEngine;

/// <summary>
/// No behaviour; it only marks an object.
/// </summary>
public class FirstLevelSpecific : MonoBehaviour {
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
