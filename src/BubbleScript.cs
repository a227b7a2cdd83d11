/*
 * Pushes its body along a heading that drifts a few degrees each frame and may turn toward another
 * bubble found by a random ray; when destroyed it adds one to poppedbubbles on Keuhkoback, if that
 * object exists.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {
    float dir;
	// Use this for initialization
	void Start () {
        dir = Random.Range(0, 360);


    }
	
	// Update is called once per frame
	void Update () {
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Mathf.Cos(dir * Mathf.PI / 180f), Mathf.Sin(dir * Mathf.PI / 180f))*10.0f);
        
        dir += Random.Range(-3f, 3f);
        Vector2 rnd = Random.insideUnitSphere;
        RaycastHit2D ray = Physics2D.Raycast(transform.position, rnd, 200.0f, LayerMask.GetMask("enemy"));
        if (ray.rigidbody == null)
            return;
        if (ray.distance >40f)
            return;
        // Integer draws 0 to 39 let a hit at exactly 10 units pass with chance 30 in 40, so nearer
        // bubbles are more likely to turn this one.
        if (Random.Range(0, 40) < ray.distance)
            return;

        
        

        
        if (ray.rigidbody.gameObject.GetComponent<BubbleScript>())
        {
            dir = Mathf.Atan2(rnd.y, rnd.x)/Mathf.PI*180.0f;
        }
    }

    private void OnDestroy()
    {
        if (GameObject.Find("Keuhkoback") == null)
            return;
        GameObject.Find("Keuhkoback").GetComponent<KeuhkoScript>().poppedbubbles++;
    }
}
