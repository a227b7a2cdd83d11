using UnityEngine;
using UnityEngine.UI;

public class RealTimeScoreDisplayer : MonoBehaviour {

    public Text text;
    PlayerScript player;

    // Use this for initialization
    void Start () {
        player = GameObject.Find("player").GetComponent<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Rewritten every frame from the points of the "player" object.
        text.text = player.points + "";
    }
}
