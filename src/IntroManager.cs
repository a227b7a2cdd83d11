using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroManager : MonoBehaviour {
	public GameObject logo;
	public GameObject forth;

	Animator anim;
	bool hidLogo;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
		// Fires only on release, so holding space down counts as a single press.
		if (Input.GetKeyUp(KeyCode.Space))
		{
			// Has pressed space for the first time
			if (!hidLogo)
			{
				logo.SetActive(false);
				anim.SetTrigger("scroll");

				hidLogo = true;
			}
			else
			{
				Scene active = SceneManager.GetActiveScene();
				int currIndex = active.buildIndex;
				// Loads the next scene in build order.
				SceneManager.LoadScene(currIndex + 1);
			}
		}

	}
}
