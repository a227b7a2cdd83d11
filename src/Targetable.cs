/*
 * Plays a sneeze animation on this object's Animator and reports the sneeze phase complete to the
 * CameraController singleton; releasing S or D through FakeInput triggers each step.
 */
using UnityEngine;

public class Targetable : MonoBehaviour {

	public Transform targetTransform;
	public string levelName;
	private Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (FakeInput.GetKeyUp (KeyCode.S)) {
			DoSneeze ();
		}
		if (FakeInput.GetKeyUp (KeyCode.D)) {
			print ("fake complete sneeze");
			SneezeCompleted ();
		}
	}
	public void SneezeCompleted() {
		Utils.Singleton<CameraController>.Instance.ReportPhaseCompleted (CameraController.Phase.SNEEZE);
	}
	public void DoSneeze() {
		// The Animator cached in Start needs a trigger parameter named "sneeze".
		anim.SetTrigger ("sneeze");
	}
}
