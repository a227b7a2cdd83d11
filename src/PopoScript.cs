/*
 * Drifts under a constant random force and destroys any enemy-layer object it collides with.
 */
using UnityEngine;

public class PopoScript : MonoBehaviour
{
    Vector2 direction;
    // Start is called before the first frame update
    void Start()
    {
        // Average of two random points in the unit circle: length below 1, with small pushes more
        // likely.
        direction = (Random.insideUnitCircle + Random.insideUnitCircle) / 2;

    }

    private void FixedUpdate()
    {
        GetComponent<Rigidbody2D>().AddForce(direction);

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        

        if(collision.gameObject.layer == LayerMask.NameToLayer("enemy"))
        {
            Destroy(collision.gameObject);
        }

        
    }
}
