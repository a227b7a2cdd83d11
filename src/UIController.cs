/*
 * Plays screen fades and a timed leap animation as a scene-wide singleton. Fades scale the fade
 * animator's speed and then fire its trigger. A leap shows the panel, picks the second child's
 * sprite by whether a latest defeat exists, waits 1.5 seconds, hides the panel and reports the
 * leap phase to the camera controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;

class UIController : Singleton<UIController>
{
	public Animator fadeAnimator;
	public GameObject leapPanel;
	public Sprite revealedGerm;
	public Sprite skinGerm;
	
	Animator leapAnimator;
	
	void Start()
	{
		leapAnimator = leapPanel.GetComponent<Animator> ();
	}

	public void FadeOut() {
		FadeOut (1f);
	}
	public void FadeOut(float speed) {
		print ("out " + speed);
		// A speed of 2 gives an animator speed of 0.5, so the fade runs twice as long.
		fadeAnimator.speed = 1f / speed;
		fadeAnimator.SetTrigger("out");
	}

	public void FadeIn() {
		FadeIn (1f);
	}

	public void FadeIn(float speed) {
		print ("in " + speed);
		fadeAnimator.speed = 1f / speed;
		fadeAnimator.SetTrigger ("in");
	}

	public void PlayLeap(bool left2right) {
		StartCoroutine (Leap (left2right));
	}

	IEnumerator Leap(bool toRight) {
		leapPanel.SetActive (true);
		leapAnimator.SetTrigger (toRight ? "right" : "left");
		var germinator = leapPanel.transform.GetChild (1);
		var germinatorImage = germinator.GetComponent<Image> ();
		if (Progress.LatestDefeat () == null) {
			germinatorImage.sprite = skinGerm;
		} else {
			germinatorImage.sprite = revealedGerm;
		}
		if (!toRight)
		{
			germinator.localScale = new Vector3(-1f, 1f, 1f);
		} else
		{
			germinator.localScale = new Vector3(1f, 1f, 1f);
		}
		yield return new WaitForSeconds (1.5f);
		leapPanel.SetActive (false);

		CameraController.Instance.ReportPhaseCompleted (CameraController.Phase.LEAP);
	}
}
