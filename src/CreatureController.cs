/*
 * Implements IMapController for one creature: the level calls switch its natureCam on or off, and
 * the player's position is reported relative to this object.
 */
using UnityEngine;

public class CreatureController : MonoBehaviour, IMapController
{
    public Transform player;
    public Camera natureCam;

    public void CloseLevel()
    {
        this.natureCam.enabled = false;
    }

    public Vector2 GetPlayersCenterRelativePosition()
    {
        // The difference of the two 3D positions is converted to Vector2, which drops the z part.
        return this.player.position - this.transform.position;
    }

    public void StartLevel()
    {
        print("started");
        this.natureCam.enabled = true;
    }
}
