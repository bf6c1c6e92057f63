/*
 * Moves a character by the Animator's root motion and, on each physics step, decides whether its
 * Rigidbody uses gravity, based on the ground state of the first two FootPlacementData children.
 */
using UnityEngine;

public class DZCharController : MonoBehaviour
{
    Animator m_Animator;
    Rigidbody m_Rigidbody;
    FootPlacementData[] foots;
    private bool bothLegOnGrTrigger;
    // Use this for initialization
    void Start()
    {
        // FixedUpdate reads foots[0] and foots[1], so at least two FootPlacementData children must
        // exist.
        foots = GetComponentsInChildren<FootPlacementData>();
        m_Animator = GetComponentInChildren<Animator>();
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Animator.applyRootMotion = true;
    }
    float graunDetectOffset = 1;


    void FixedUpdate()
    {
        // When both feet report a non-zero onGraund, gravity is turned off and the body is held
        // still, or lifted at 0.1 per second when both report 2. If either foot reports 0, gravity
        // comes back.
        if (foots[0].onGraund != 0 && foots[1].onGraund != 0)
        {

            if (foots[0].onGraund == 2 && foots[1].onGraund == 2)
                m_Rigidbody.velocity = Vector3.up * 0.1f;
            else
                m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.useGravity = false;
        }
        else
            if (foots[0].onGraund == 0 || foots[1].onGraund == 0)
        {
            m_Rigidbody.useGravity = true;
        }
    }
    void FixedUpdate1 ()
    {
        print (foots.Length);
        print (foots [0].GetCurrentFootWeight ());
        print (foots [1].GetCurrentFootWeight ());

        Debug.DrawLine (transform.position + transform.up * graunDetectOffset, transform.position + transform.up * (graunDetectOffset) - transform.up * graunDetectOffset);
        RaycastHit hit;
        if (Physics.Raycast (transform.position + transform.up * graunDetectOffset, -transform.up, out hit, graunDetectOffset + 0.05f, 1)) {
            var hPoint = hit.point;
            var dir = -transform.position + hPoint;
            var forcePercent = 3f;
            if (dir.magnitude * forcePercent > Time.fixedDeltaTime) {
                m_Rigidbody.velocity = (dir) * forcePercent;
            } else {
                transform.position = hPoint;
                m_Rigidbody.velocity = Vector3.zero;
            }
            m_Rigidbody.useGravity = false;

        } else {
            m_Rigidbody.useGravity = true;
        }
    }

    /// <summary>
    /// Root motion is added straight to the transform rather than through the Rigidbody velocity.
    /// </summary>
    public void OnAnimatorMove()
    {

        transform.position += m_Animator.deltaPosition;
        transform.rotation *= m_Animator.deltaRotation;

    }
}
