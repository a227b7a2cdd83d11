/*
 * Holds only a damage amount, which defaults to zero, for other components to read.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour {
    public float damage = 0;
}
