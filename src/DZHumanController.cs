using UnityEngine;
using UnityEngine.Experimental.Director;
public class DZHumanController : MonoBehaviour
{
    RagdollHelper rdHelper;
    Animator m_Animator;
    Rigidbody m_Rigidbody;
    float animInterval = 0.1f;
    float animIntervalCurent = 0.05f;
    float animIntervalTimeStamp = 0;
    float moveForward = 0;
    public float MoveForward
    {
        get
        {
            return moveForward;
        }
        set
        {
            moveForward = value;
        }
    }
    float moveTurn = 0;
    public float MoveTurn
    {
        get
        {
            return moveTurn;
        }
        set
        {
            moveTurn = value;
        }
    }
    float moveUp = 0;
    public float MoveUp
    {
        get
        {
            return moveUp;
        }
        set
        {
            moveUp = value;
            if (moveUp > 0 &&  m_GroundNormal.y >= m_GroundNormalStandingY && !rdHelper.ragdolled && rdHelper.RagdoledTime < Time.time - 2)
            {
                m_GroundNormal = Vector3.down;
                m_Animator.applyRootMotion = false;
                m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, jumpForce * moveUp, m_Rigidbody.velocity.z);
            }
        }
    }
    bool fightingMode = false;
    public bool FightingMode
    {
        get
        {
            return fightingMode;
        }
        set
        {
            fightingMode = value;
        }
    }
    Vector3 m_GroundNormal;
    float m_GroundCheckDistance = 0.2f;
    float m_GroundNormalStandingY = 0.3f;
    float FallingSpeedYCrashLimit = -10;
    enum CharState
    {
        walking,
        zacep,
        zacepToUp,
        pereshagivanieBefore,
        pereshagivanie
    }
    CharState curState = CharState.walking;

    enum CharInteractiveIvent
    {
        none,
        makeKick,
        grab
    }
    CharInteractiveIvent curInteractiveIvent = CharInteractiveIvent.none;
    float startZacepUp;
    float intaractiveTimeOutStamp;
    Transform grabedObjInHand;
    Transform grabedObjTargeted;
    float turningSpeed = 90;
    float jumpForce = 5;
    float kickForce = 1;
    // Use this for initialization
    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        rdHelper = gameObject.AddComponent<RagdollHelper>();

        m_Animator = GetComponent<Animator>();
        m_Animator.SetTimeUpdateMode(DirectorUpdateMode.Manual);
        m_Animator.Stop();


    }
    public void SetRagdol(bool vol)
    {
        rdHelper.ragdolled = vol;
        if (vol)
        {
            Drop();
        }
    }
    public bool GetRagdol()
    {
        return rdHelper.ragdolled;
    }
    public void MakeKick()
    {
        curInteractiveIvent = CharInteractiveIvent.makeKick;
    }
    public void StopKick()
    {
        if (curInteractiveIvent == CharInteractiveIvent.makeKick)
        {
            curInteractiveIvent = CharInteractiveIvent.none;
        }
    }
    public void Grab()
    {
        if (grabedObjInHand)
        {
            Drop();
            return;
        }
        if (curState == CharState.walking && grabedObjInHand == null)
        {
            var objs = Physics.OverlapSphere(transform.position + transform.forward / 2 + Vector3.up / 2, 0.5f);
            foreach (var o in objs)
            {
                if (o.GetComponent<Rigidbody>() && o.GetComponentInParent<DZHumanController>() == null)
                {
                    grabedObjTargeted = o.transform;
                    curInteractiveIvent = CharInteractiveIvent.grab;
                }
            }
        }
    }
    public void Drop()
    {
        if (grabedObjInHand == null)
        {
            return;
        }
        grabedObjInHand.GetComponent<Collider>().enabled = true;
        grabedObjInHand.GetComponent<Rigidbody>().isKinematic = false;
        grabedObjInHand.SetParent(null);
		   grabedObjInHand = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > animIntervalTimeStamp + animInterval)
        {
            animIntervalCurent = Time.time - animIntervalTimeStamp;
            if (!rdHelper.ragdolled)
                m_Animator.Update(animIntervalCurent);


            animIntervalTimeStamp = Time.time;
        }
    }
    void FixedUpdate()
    {
        if (curState == CharState.pereshagivanieBefore)
        {
            curState = CharState.pereshagivanie;
            startZacepUp = Time.time;
        }
        else if (curState == CharState.pereshagivanie && Time.time > startZacepUp + 0.5f)
        {
            curState = CharState.walking;
            m_Rigidbody.isKinematic = false;
        }
        if (curState == CharState.zacep)
        {
            if (MoveForward > 0)
            {
                curState = CharState.zacepToUp;
                startZacepUp = Time.time;
            }
            if (MoveForward < 0)
            {
                curState = CharState.walking;
                m_Rigidbody.isKinematic = false;
            }
        }
        if (curState == CharState.zacepToUp && Time.time > startZacepUp + 2.5)
        {
            curState = CharState.walking;
            m_Rigidbody.isKinematic = false;
        }



        if (curState == CharState.walking)
        {
            CheckGroundStatus();


            Vector3 pointUgol;
            Vector3 pointUgolNormal;

            if (MoveUp > 0 && DetectPlatform(1.9f, out pointUgol, out pointUgolNormal))
            {
                transform.forward = -pointUgolNormal;
                transform.position = pointUgol + Vector3.down * 1.6f + pointUgolNormal * 0.25f;
                m_Rigidbody.velocity = Vector3.zero;
                m_Rigidbody.isKinematic = true;
                curState = CharState.zacep;

            }
            else
            {
                if (MoveForward > 0 && m_GroundNormal.y>= m_GroundNormalStandingY && DetectPlatform(1, out pointUgol, out pointUgolNormal))
                {
                    if (pointUgol.y - transform.position.y < 0.3f)
                    {
                        transform.position += Vector3.up * (pointUgol.y - transform.position.y);
                    }
                    else
                    {
                        transform.position = transform.position - pointUgolNormal * 0.3f;

                        m_Rigidbody.velocity = Vector3.zero;
                        m_Rigidbody.isKinematic = true;
                        curState = CharState.pereshagivanieBefore;
                    }
                }
            }

            if (!rdHelper.ragdolled)
            {
                if (!FightingMode || MoveForward != 0)
                {
                    transform.rotation *= Quaternion.AngleAxis(turningSpeed * Time.fixedDeltaTime * MoveTurn, Vector3.up);
                }
            }
            else
            {
                if (MoveForward != 0 || MoveTurn != 0)
                {
                    if (rdHelper.RagdoledTime < Time.time - 2)
                    {
                        SetRagdol(false);
                    }
                }
            }
            if (m_GroundNormal.y < m_GroundNormalStandingY)
            {
                if (m_Rigidbody.velocity.magnitude < 0.2f)
                {
                 
                        m_Rigidbody.velocity = transform.forward + Vector3.down * Random.Range(0, 2);
                  
                }
            }
        }


        UpdateAnimatorParams();

    }
    bool DetectPlatform(float heigh, out Vector3 pointUgol, out Vector3 pointUgolNormal)
    {
        pointUgol = Vector3.zero;
        pointUgolNormal = Vector3.zero;
        RaycastHit hit;
        if (!Physics.Raycast(transform.position + Vector3.up * heigh, transform.forward, 0.5f))
            if (Physics.Raycast(transform.position + Vector3.up * heigh + transform.forward * 0.5f, Vector3.down, out hit, 0.9f))
            {
                if (hit.normal.y >= 0.9f)
                {
                    var fPoint = hit.point;

            

                        var hits = Physics.RaycastAll(hit.point - transform.forward * 0.5f+ Vector3.down*0.1f, transform.forward, 1);
                        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
                        foreach (var h in hits)
                        {
                            if (h.rigidbody == null)
                            {
                                hit = h;
                                pointUgol = hit.point;
                                pointUgol.y = fPoint.y;
                                pointUgolNormal = hit.normal;
                                pointUgolNormal.y = 0;
                                pointUgolNormal.Normalize();
                                return true;
                            }
                        }

                }
            }
        return false;
    }

    void UpdateAnimatorParams()
    {
        if (curState == CharState.pereshagivanieBefore)
        {
            m_Animator.SetBool("Falling", false);
            m_Animator.SetBool("Pereshag", true);
            m_Animator.SetFloat("Forward", 0);
            return;
        }
        else if (curState == CharState.pereshagivanie)
        {
            m_Animator.SetBool("Falling", false);
            m_Animator.SetBool("Pereshag", false);
            m_Animator.SetFloat("Forward", 0);
            return;
        }
        else if (curState == CharState.zacep)
        {
            m_Animator.SetBool("Falling", false);
            m_Animator.SetBool("Zacep", true);
        
            return;
        }
        else if (curState == CharState.zacepToUp)
        {
            m_Animator.SetBool("Falling", false);
            m_Animator.SetBool("Zacep", false);
            m_Animator.SetBool("ZacepUp", true);
            m_Animator.SetFloat("Forward", 0);
            return;
        }
        m_Animator.SetBool("Zacep", false);
        m_Animator.SetBool("Pereshag", false);
        m_Animator.SetBool("ZacepUp", false);
        if (m_GroundNormal.y >= m_GroundNormalStandingY)
        {
            m_Animator.SetBool("Falling", false);
            if (Mathf.Abs(MoveForward) <= 0.2f)
            {
                m_Animator.SetFloat("Turn", MoveTurn);
            }
            else
                m_Animator.SetFloat("Turn", 0);

            m_Animator.SetFloat("Forward", MoveForward);
            m_Animator.SetBool("FightingMode", FightingMode);

            if (curInteractiveIvent == CharInteractiveIvent.grab)
            {
                curInteractiveIvent = CharInteractiveIvent.none;
                if (Time.time > intaractiveTimeOutStamp)
                {
                    m_Animator.SetTrigger("Grab");


                    intaractiveTimeOutStamp = Time.time + 0.5f;
                }

            }
            if (curInteractiveIvent == CharInteractiveIvent.makeKick)
            {
                curInteractiveIvent = CharInteractiveIvent.none;
                if (Time.time > intaractiveTimeOutStamp)
                {
                    if (grabedObjInHand)
                    {
                        m_Animator.SetTrigger("KickT4");
                        kickForce = 1;
                        if (MoveForward > 0)
                        {
                            kickForce = 3;
                        }
                        return;
                    }
                    if (MoveForward == 0)
                    {
                        m_Animator.SetTrigger("KickT" + Random.Range(3, 5));
                        kickForce = 1;
                        intaractiveTimeOutStamp = Time.time + 0.2f;
                    }
                    if (MoveForward > 0)
                    {
                        m_Animator.SetTrigger("KickT" + Random.Range(1, 3));
                        kickForce = 2;
                        intaractiveTimeOutStamp = Time.time + 1f;
                    }


                }

            }
        }
        else
        {
            m_Animator.SetBool("Falling", true);


        }

    }
    void OnCollisionEnter(Collision c)
    {
        foreach (ContactPoint a in c)
        {
            if (a.otherCollider.attachedRigidbody)
            {
                if (a.otherCollider.attachedRigidbody.velocity.magnitude > 5)
                {
                    SetDamage();
                    if (GetComponentsInChildren<Rigidbody>().Length > 1)
                    {
                        GetComponentsInChildren<Rigidbody>()[1].velocity = a.normal * 10;
                    }
                    break;
                }
            }
        }
    }

    public void OnAnimatorMove()
    {
        if (curState == CharState.zacepToUp || curState == CharState.pereshagivanie)
        {
            transform.position += m_Animator.deltaPosition;
        }
        else
        if (m_GroundNormal.y >= m_GroundNormalStandingY&& animIntervalCurent > 0)
        {
            var vel = m_Animator.deltaPosition / animIntervalCurent;
            vel.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = vel;
            if (m_Rigidbody.velocity.magnitude < 0.3f)
            {
                m_Rigidbody.velocity = Vector3.zero;
                transform.position += m_Animator.deltaPosition;
            }
        }
    }
    void KickAnimEvent()
    {
        Transform target;
        if (grabedObjInHand)
        {

            target = grabedObjInHand;
            Drop();
            target.GetComponent<Rigidbody>().velocity = transform.forward * 10 * kickForce + Vector3.up * 2;


            return;
        }

        var allD = Physics.RaycastAll(transform.position + Vector3.up, transform.forward, 1f);
        var force = 10 * kickForce;
        foreach (var hit in allD)
        {
            if (hit.rigidbody && hit.transform.GetComponentInParent<DZHumanController>() && hit.transform.GetComponent<DZHumanController>() == null && hit.transform.GetComponentInParent<DZHumanController>().transform.GetInstanceID() != transform.GetInstanceID())
            {
                hit.transform.GetComponentInParent<DZHumanController>().SetDamage();
                hit.rigidbody.AddForce((transform.forward + Vector3.up) * force, ForceMode.VelocityChange);

                break;
            }
        }
    }
    void GrabEventTakeEnter()
    {
        if (grabedObjTargeted == null || !grabedObjTargeted.GetComponent<Collider>().enabled)
        {
            return;
        }
        grabedObjInHand = grabedObjTargeted;
        grabedObjInHand.GetComponent<Collider>().enabled = false;
        grabedObjInHand.GetComponent<Rigidbody>().isKinematic = true;
		Transform handBone = m_Animator.GetBoneTransform(HumanBodyBones.RightHand);
        grabedObjInHand.SetParent(handBone);

        grabedObjInHand.localPosition = Vector3.up * 0.1f + Vector3.forward * 0.05f;
        grabedObjInHand.localRotation = new Quaternion();

    }

    public void SetDamage()
    {

        SetRagdol(true);

    }

    void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
#if UNITY_EDITOR
            // helper to visualise the ground check ray in the scene view
            Debug.DrawLine(transform.position + (Vector3.up * 0.1f), hitInfo.point);
#endif
            if (m_Rigidbody.velocity.y < FallingSpeedYCrashLimit)
            {
                SetRagdol(true);
            }
            m_GroundNormal = hitInfo.normal;

          

            m_Animator.applyRootMotion = true;

        }
        else
        {
            m_GroundNormal = Vector3.down;
       
            m_Animator.applyRootMotion = false;
        }
    }

}
