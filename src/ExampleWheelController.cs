/*
 * Spins a 3D wheel about its local x axis with the up and down arrows and sends the spin to the
 * _MotionAmount shader value on motionVectorRenderer, if one is set.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour {

    private Rigidbody m_Rigidbody;
    public float acceleration;
    public Renderer motionVectorRenderer;

    void Start ()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular speed limit so the wheel can spin fast.
        m_Rigidbody.maxAngularVelocity = 100.0f;
    }
	
	void Update ()
    {
	    if(Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1.0f * acceleration, 0, 0), ForceMode.Acceleration);
        }
        else if(Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1.0f * acceleration, 0, 0), ForceMode.Acceleration);
        }

        // An x spin of -10 rad/s gives 0.1; the clamp to ±0.25 takes hold from 25 rad/s.
        var m_amt = -m_Rigidbody.angularVelocity.x / 100.0f;
        if(motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(m_amt, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
