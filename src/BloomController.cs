using UnityEngine;
using UnityEngine.PostProcessing;

public class BloomController : MonoBehaviour {
    PostProcessingBehaviour post;
    // Use this for initialization
    void Start () {
        post = GetComponent<PostProcessingBehaviour>();
	}
	
	// Update is called once per frame
	void Update () {
        // settings is a copy and must be written back. Intensity swings between 0 and 4 with a
        // period of π seconds.
        var m_Bloom = post.profile.bloom.settings;
        m_Bloom.bloom.intensity = (Mathf.Sin(Time.realtimeSinceStartup * 2f) + 1f) * 2f;
        post.profile.bloom.settings = m_Bloom;
    }
}
