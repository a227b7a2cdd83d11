using UnityEngine;
using Utils;

/// <summary>
/// Drifts left each frame; a click makes it the camera target and zooms in.
/// </summary>
public class DummyOnClickThing : MonoBehaviour {
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        this.transform.Translate(Vector3.left * 0.01f);
	}

    void OnMouseUp()
    {
        Singleton<CameraController>.Instance.SelectTarget(this.gameObject);
        Singleton<CameraController>.Instance.ZoomIn();
    }
}
