/*
 * Holds the points an enemy is worth; PlayerScript.IKilled reads it.
 */
using UnityEngine;

public class PointsGive : MonoBehaviour
{
    public int points;
}
