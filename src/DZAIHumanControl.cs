/*
 * Steers a DZHumanController toward a target every 0.1 seconds by setting its MoveForward,
 * MoveTurn and MoveUp inputs and calling its kick and grab methods. Work picks a destination,
 * turns toward it in local space, and then moves, climbs or kicks depending on distance and
 * height. It also measures how long forward input has produced almost no movement. Past a limit it
 * sets a detour point beside or behind the character, which replaces the target until the
 * character gets within 0.7 units of it.
 */
using UnityEngine;

public class DZAIHumanControl : MonoBehaviour {
    DZHumanController dzhc;
    private float workTimeStamp;
    private float workTimeInterval=0.1f;
    public Transform targetToMove;
    public Transform TargetToMove
    {
        get
        {
            return targetToMove;
        }
        set
        {
            targetToMove = value;
        }
    }
    public Transform targetToAttacke;
    private Vector3 pointToMove = Vector3.zero;
    private Vector3 pointToObhod = Vector3.zero;
    private float zatorTime = 0;
    private Vector3 lastPos = Vector3.zero;
    private float zatorTimeLimit = 1;
    // Use this for initialization
    void Start () {
        dzhc = GetComponent<DZHumanController>();
    }
	
	// Update is called once per frame
	void Update () {
        if (Time.time > workTimeStamp)
        {
            Work();
        }
    }
    private void Work()
    {
        // The next run is scheduled first. MoveUp is cleared on every run and is only set again
        // below when a climb is wanted.
        workTimeStamp = Time.time + workTimeInterval;
        dzhc.MoveUp = 0;
        if (pointToObhod != Vector3.zero)
        {
            pointToMove = pointToObhod;
        }
        else if (targetToMove)
        {
            if (targetToMove.parent != null)
            {
                // A target that has a parent is handled through its root. If that root is this
                // character there is nothing to move to; otherwise the root becomes both the
                // destination and the attack target.
                if (targetToMove.root.GetInstanceID() == transform.GetInstanceID())
                {
                    pointToMove = Vector3.zero;
                    targetToAttacke = null;
                }
                else
                {
                    targetToAttacke = targetToMove.root;
                    pointToMove = targetToAttacke.position;
                }
            }
            else
            {
                targetToAttacke = null;
                pointToMove = targetToMove.position;
            }
        }
        else
        {
            pointToMove = Vector3.zero;
        }
        // Vector3.zero stands for no destination, so a point exactly at the world origin also
        // stops the character.
        if (pointToMove == Vector3.zero)
        {
            dzhc.MoveForward = 0;
            dzhc.MoveTurn = 0;
            return;
        }
        // The point is flattened in local space: x is sideways, z is forward, and the normalized x
        // is used directly as the turn input. Example: a point 3 right and 4 ahead gives (0.6, 0,
        // 0.8), so MoveTurn is 0.6.
        var relativeToPoint = transform.InverseTransformPoint(pointToMove);
        var relativeY = relativeToPoint.y;
        relativeToPoint.y = 0;
        var toMoveDir = relativeToPoint.normalized;
        dzhc.MoveTurn = toMoveDir.x;
        // When the point is not clearly ahead (z at most 0.3), the turn is pushed to full strength
        // toward the point's side. A point straight behind (z == -1) forces the turn to 1.
        if (toMoveDir.z <= 0.3f)
        {
            dzhc.MoveTurn = toMoveDir.x / Mathf.Abs(toMoveDir.x);
        }
        if (toMoveDir.z == -1)
        {
            dzhc.MoveTurn = 1;
        }
        RaycastHit hit;
        // The character walks only if z is above 0.3 and the point is farther than 5 units, or if
        // z is above 0.8 at any distance; otherwise it turns in place. Example: (0.6, 0, 0.8) at
        // exactly 5 units fails both tests, so it only turns.
        if ((toMoveDir.z > 0.3f && relativeToPoint.magnitude > 5)||toMoveDir.z>0.8f)
        {
            // Kicks only within 1.1 units of a target root while no detour is active; every other
            // case clears a pending kick.
            if ((relativeToPoint.magnitude < 1.1f) && (pointToObhod == Vector3.zero))
            {
                if (targetToAttacke != null)
                {
                    dzhc.MakeKick();                
                }
                else
                    dzhc.StopKick();
            }
            else
            {
                dzhc.StopKick();
            }


            if (relativeToPoint.magnitude >0.7f)
            {
                dzhc.MoveForward = 0.5f;

                // A point between 0.7 and 4 units above the character requests a climb.
                if (relativeY > 0.7f && relativeY<4f)
                {

                    dzhc.MoveUp = 1;
                }
                if (relativeToPoint.magnitude > 5)
                {
                    dzhc.MoveForward = 1;
                }


                // An obstacle without a rigidbody within 1 unit at knee height, with open space at
                // 3 units up, is treated as climbable.
                if (Physics.Raycast(transform.position + Vector3.up * 0.7f, transform.forward, out hit, 1))
                {
                    if (hit.rigidbody == null)
                    {
                        if (!Physics.Raycast(transform.position + Vector3.up * 3f, transform.forward, out hit, 1))
                        {
                            dzhc.MoveUp = 1;
                        }
                    }
                }
                // After being stuck longer than zatorTimeLimit, a random side is picked. If 5
                // units that way are open and the 2 units ahead of that spot are clear, the detour
                // goes there; otherwise it goes about 5 units back with a random sideways offset.
                if (zatorTime > zatorTimeLimit)
                {

                    var sideToMove = Random.Range(0, 2) != 0 ? -transform.right : transform.right;
                    var lenToMove = 5;
                    if (!Physics.Raycast(transform.position + Vector3.up * 0.7f, sideToMove, out hit, lenToMove))
                    {

                        if (!Physics.Raycast(transform.position + Vector3.up * 0.7f + sideToMove * lenToMove, transform.forward, out hit, 2))
                        {
                            pointToObhod = transform.position + sideToMove * lenToMove;

                        }
                        else
                        {
                            pointToObhod = transform.position - (transform.forward + transform.right * Random.Range(-1f, 1f)) * lenToMove;
                        }
                    }
                    else
                    {
                        pointToObhod = transform.position - (transform.forward + transform.right * Random.Range(-1f, 1f)) * lenToMove;
                    }
                }
            }
            else
            {
                // Close enough: stop, clear the detour and call Grab, which either drops a held
                // object or aims at a nearby one.
                dzhc.MoveForward = 0;
                pointToObhod = Vector3.zero;
                dzhc.Grab();

            }


        }
        else
        {
            dzhc.MoveForward = 0;
        }
        // Horizontal movement under 0.1 units per run while forward input is set adds the interval
        // to zatorTime, and any real progress resets it. Roughly ten stalled runs, about one
        // second, reach the limit.
        var movment = transform.position - lastPos;
        movment.y = 0;
        if (dzhc.MoveForward > 0 && movment.magnitude < 0.1f)
        {
            zatorTime += workTimeInterval;
        }
        else
            zatorTime = 0;
        lastPos = transform.position;
    }
}
