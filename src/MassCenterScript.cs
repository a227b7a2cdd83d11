/*
 * At start, moves the parent's Rigidbody2D centre of mass to this child's local position.
 */
using UnityEngine;

public class MassCenterScript : MonoBehaviour
{
    void Start()
    {
        transform.parent.GetComponent<Rigidbody2D>().centerOfMass = transform.localPosition;
    }

}
