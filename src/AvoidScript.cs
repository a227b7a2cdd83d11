/*
 * Nudges the parent's body 0.1 away from each enemy-layer trigger it enters, unless the parent
 * already moves faster than 1.
 */
using UnityEngine;

public class AvoidScript : MonoBehaviour {

    private void OnTriggerEnter2D(Collider2D collider)
    {
     
        if (collider.gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            if (transform.parent.GetComponent<Rigidbody2D>().velocity.magnitude > 1.0f)
                return;
            transform.parent.GetComponent<Rigidbody2D>().velocity+=((Vector2)(transform.position - collider.transform.position).normalized * 0.1f);
        }
    
    }
}
