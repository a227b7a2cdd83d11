/*
 * Removes its own object 0.1 seconds after any 2D collision, except a collision with an object on
 * the "enemy" layer.
 */
using UnityEngine;

public class DestroyOnImpact : MonoBehaviour {
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            return;
        }


        Destroy(this.gameObject, 0.1f);
    }
}
