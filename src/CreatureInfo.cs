using UnityEngine;

public class CreatureInfo : MonoBehaviour {
    //The visual representation of the creature, as well as it's colliders
    public GameObject Level;

    //The height a segment of the creatures visual level has
    public float LevelUnitHeight;

    //The size the camera should have, when this creature is being viewed
    public float CameraSize;

}
