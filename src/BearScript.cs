using UnityEngine;

public class BearScript : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Physics2D.gravity is global, so this resets any tilt left over from earlier scenes.
        Physics2D.gravity = new Vector2(0, -9.81f);
    }
}
