/*
 * Moves the reticle onto a Targetable. TravelToTarget starts a glide from the current position,
 * eased by curve over travelTime seconds. Afterwards the reticle follows the target's
 * targetTransform every frame.
 */
using UnityEngine;

public class Reticle : MonoBehaviour
{
    #region Members
    public AnimationCurve curve;
    public float travelTime;
    Targetable target;
    bool magneting;
    float travelled;
    Vector2 startPosition;
    #endregion

    void Start()
    {
        
    }

    void Update()
    {
        if (magneting)
        {

            var ratio = travelled / travelTime;

            transform.position = Vector2.Lerp(startPosition, target.targetTransform.position, curve.Evaluate(ratio));
            
            travelled += Time.deltaTime;

            // ratio is taken before travelled grows, so the last eased frame samples the curve
            // just past 1; for example, 0.51 travelled of 0.5 gives 1.02.
            if (ratio > 1)
            {
                magneting = false;
            }

        }
        else if(target != null)
        {
            transform.position = target.targetTransform.position;
        }
    }


    public void TravelToTarget(Targetable targetable)
    {
        travelled = 0;
        target = targetable;
        magneting = true;
        startPosition = transform.position;
    }
}
