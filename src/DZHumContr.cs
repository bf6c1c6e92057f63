/*
 * Moves a character by hand from the root motion of an Animator that is stepped manually at a rate
 * set by distance to the main camera. Work runs each second to pick that rate. FixedUpdate runs
 * the AI, if one registered, and then AnimUpdate once the interval has passed. The animator
 * update's root motion reaches MoveChar through OnAnimatorMove. MoveChar eases the inputs, then
 * either plays out an interactive state or applies its own ground raycast, gravity and wall
 * sliding.
 */
using UnityEngine;

public class DZHumContr : MonoBehaviour
{
		Animator m_Animator;
		float animLastUpdateTime;
		/// <summary>
		/// Length of the last manual step, used by MoveChar as its time step instead of
		/// Time.deltaTime.
		/// </summary>
		float animLastUpdateInterval;
		float animUpdateInterval = 1.0f;
		BoxCollider m_BoxCldr;
		DZHumAI aiHum;


		public DZHumAI AiHum {
				get {
						return aiHum;
				}
				set {
						aiHum = value;
				}
		}

		/// <summary>
		/// Displacement per animator step, not per second, so gravity is added as gravity × step².
		/// </summary>
		Vector3 calculatedVel;
		bool isGroungContact;

		/// <summary>
		/// In any of these states except none, MoveChar applies root motion directly, skipping
		/// gravity, ground checks and collision.
		/// </summary>
		enum InterectiveState
		{
				none,
				jumpStupenka,
				visitNaKarnize,
				podtiagCorniza
		};
	
		InterectiveState curInterectiveState = InterectiveState.none;
		float InteractiveStartTime;

		Vector3 groundDetectOffset = new Vector3 (0, 0.5f, 0);
		Vector3 groundCharHeighOffset = new Vector3 (0, 1.4f, 0);
		/// <summary>
		/// Last downward ground hit, whose point.y the feet snap to while grounded.
		/// </summary>
		RaycastHit rh_GroundContact;
		/// <summary>
		/// Rotation without the sideways lean, restored before each move so the lean never
		/// accumulates.
		/// </summary>
		Quaternion lastRot;
		public float moveForward;
		public float moveTurn;
		float moveForwardInternal = 0.0f;
		float moveTurnInternal = 0.0f;

		RagdollHelper ragdol;
		bool isRagdollOn;
		// Use this for initialization
		void Start ()
		{
				m_Animator = GetComponent<Animator> ();
				m_BoxCldr = GetComponent<BoxCollider> ();
				ragdol = gameObject.AddComponent<RagdollHelper> ();
		
				m_Animator.Stop ();
		
				// A random first delay of 0 to 1 s staggers Work among characters.
				InvokeRepeating ("Work", Random.value, 1.0f);
				animLastUpdateTime = Time.time;
				lastRot = transform.rotation;
		}

		void OnDisable ()
		{
				CancelInvoke ("Work");
		}

		void OnEnable ()
		{
				// Re-enabling restarts the Work repeat cancelled in OnDisable; the first
				// enabling leaves it to Start.
				if (ragdol != null)
						InvokeRepeating ("Work", Random.value, 1.0f);
		}

		void FixedUpdate ()
		{
				// With interval 0, as when there is no AI, this steps on every fixed update where
				// time advanced.
				if (Time.time > animLastUpdateTime + animUpdateInterval) {
						if(AiHum){
								AiHum.UpdateAi (Time.time - animLastUpdateTime);
						}
						AnimUpdate ();
				}
		}
	
		void Work ()
		{
				CalcUpdateInterval ();
		}
	

		void CalcUpdateInterval ()
		{
				float distToSomeone = Vector3.Distance (transform.position, Camera.main.transform.position);
		
				if (AiHum) {
						// Example: 30 m from the camera gives a step every 0.5 s, and within 6 m a
						// step every 0.05 s.
						if (distToSomeone > 50.0f) {
								animUpdateInterval = 1.0f;
						} else if (distToSomeone > 20.0f) {
								animUpdateInterval = 0.5f;
						} else if (distToSomeone > 6.0f) {
								animUpdateInterval = 0.1f;
						} else {
								animUpdateInterval = 0.05f;
						}
				} else {
						animUpdateInterval = 0;
				}
		}

		void AnimUpdate ()
		{
				// Stored before the animator update, because MoveChar reads it as the length of
				// the step that update produces.
				animLastUpdateInterval = Time.time - animLastUpdateTime;
				if (!isRagdollOn)
						m_Animator.Update (Time.time - animLastUpdateTime);
				animLastUpdateTime = Time.time;
		}

		public void OnAnimatorMove ()
		{
				MoveChar (m_Animator.deltaPosition);
	
		}

		public Vector3 CalculatedVel {
				get {
						return calculatedVel;
				}
		}

		/// <summary>
		/// Records the start time and fires the state's trigger, and going from visitNaKarnize to
		/// none also fires Otceplenie.
		/// </summary>
		InterectiveState CurInterectiveState {
				get {
						return curInterectiveState;
				}
				set {
						InteractiveStartTime = Time.time;
						switch (value) {
						case InterectiveState.podtiagCorniza:
								m_Animator.SetTrigger ("Podtiagivanie");
								break;
						case InterectiveState.visitNaKarnize:
								m_Animator.SetTrigger ("Zaceplenie");
								break;
						case InterectiveState.jumpStupenka:
								m_Animator.SetTrigger ("JumpStupenka");
								break;
						case InterectiveState.none:
								if (curInterectiveState == InterectiveState.visitNaKarnize) {
										m_Animator.SetTrigger ("Otceplenie");
								}
								break;
						}
						curInterectiveState = value;
				}
		}

		void MoveChar (Vector3 animDeltaPos)
		{
				// Inputs move at 5 units per second of animator time without overshoot: with 0.1 s
				// steps, 0 → 0.5 → 1.
				if (moveForwardInternal < moveForward) {
						moveForwardInternal += 5.0f * (animLastUpdateInterval);
						if (moveForwardInternal > moveForward) {
								moveForwardInternal = moveForward;
						}
				} else if (moveForwardInternal > moveForward) {
						moveForwardInternal -= 5.0f * (animLastUpdateInterval);
						if (moveForwardInternal < moveForward) {
								moveForwardInternal = moveForward;
						}
				}
		

				if (moveTurnInternal < moveTurn) {
						moveTurnInternal += 5.0f * (animLastUpdateInterval);
						if (moveTurnInternal > moveTurn) {
								moveTurnInternal = moveTurn;
						}
				} else if (moveTurnInternal > moveTurn) {
						moveTurnInternal -= 5.0f * (animLastUpdateInterval);
						if (moveTurnInternal < moveTurn) {
								moveTurnInternal = moveTurn;
						}
				} 

				transform.rotation = lastRot;
		
				if (CurInterectiveState != InterectiveState.none) {
						switch (CurInterectiveState) {	
						case InterectiveState.jumpStupenka:
								// jumpStupenka ends after 0.5 s and podtiagCorniza after 1.5 s.
								// visitNaKarnize lasts until forward input turns negative or
								// positive.
								if (InteractiveStartTime + 0.5f < Time.time) {
										CurInterectiveState = InterectiveState.none;
								}
								break;
						case InterectiveState.podtiagCorniza:
								if (InteractiveStartTime + 1.5f < Time.time) {
										CurInterectiveState = InterectiveState.none;
								}
								break;
						case InterectiveState.visitNaKarnize:
								if (moveForwardInternal < 0) {
										CurInterectiveState = InterectiveState.none;		
								}
								if (moveForwardInternal > 0) {
										CurInterectiveState = InterectiveState.podtiagCorniza;
								}
								break;
						
						}
				
				
						calculatedVel = Vector3.zero;
						transform.position += animDeltaPos;
						
						rh_GroundContact.point = transform.position;
						
				} else {
						//изменяем скорость и позицию
						if (isGroungContact) {
								// Horizontal motion comes from the animation, and the vertical
								// part snaps the feet to the ground hit: ground 0.1 m below gives
								// y −0.1.
								calculatedVel = (new Vector3 (animDeltaPos.x, rh_GroundContact.point.y - transform.position.y, animDeltaPos.z));
								// A forward obstacle within 0.3 m that is hit at 0.4 m height but
								// not at 0.8 m starts jumpStupenka.
								if (moveForwardInternal > 0 && Physics.Raycast (transform.position + groundDetectOffset - Vector3.up * 0.1f, transform.forward, 0.3f, 1) && !Physics.Raycast (transform.position + groundDetectOffset + Vector3.up * 0.3f, transform.forward, 0.3f, 1)) {
										CurInterectiveState = InterectiveState.jumpStupenka;
								}
								transform.position = DetectMoveCollision (transform.position + calculatedVel);						
						} else {
								//падаем	   
								transform.position = DetectMoveCollision (transform.position + calculatedVel);
								calculatedVel += Physics.gravity * animLastUpdateInterval * animLastUpdateInterval;
								if (TryAttachToPlatform ()) {
										return;
								}
						}
			
						// The ray reaches 0.5 m below its origin plus the fall per step, at least
						// 0.1 m: falling 0.3 m per step gives 0.8 m.
						if (Physics.Raycast (transform.position + groundDetectOffset, Vector3.down, out rh_GroundContact, groundDetectOffset.y + Mathf.Clamp (-calculatedVel.y, 0.1f, 1000.0f), 1)) {
								if (!isGroungContact) {
										Vector3 tVel = calculatedVel;
										
										// Per-step motion becomes speed: above 10 m/s the
										// character rolls facing its horizontal travel, otherwise
										// it lands.
										tVel /= animLastUpdateInterval;
					
										if (tVel.magnitude > 10) {
												tVel.y = 0;
												if (tVel.magnitude > 1) {
														transform.forward = tVel.normalized;
												}
												m_Animator.SetTrigger ("AirToRoll");
										} else {
												m_Animator.SetTrigger ("AirToLand");			
										}
								}
								
								isGroungContact = true;
						} else {
								isGroungContact = false;
						}
				
						AnimationWork ();
			
						if (moveTurnInternal != 0 && isGroungContact) {
								transform.Rotate (Vector3.up, 90.0f * animLastUpdateInterval * moveTurnInternal);
						}
						// The lean is added after lastRot is saved, so it only tilts the pose:
						// full turn and forward input give 20°.
						lastRot = transform.rotation;
						if (isGroungContact) {
								transform.Rotate (Vector3.forward, -20.0f * moveTurnInternal * Mathf.Clamp (moveForwardInternal, 0, 1));
			
						}	
			
			
				}
		
	
		}

		public void Jump ()
		{
				if (isGroungContact && curInterectiveState == InterectiveState.none) {
						if (!TryAttachToPlatform ()) {
								if (moveForwardInternal <= 0) {
										m_Animator.SetTrigger ("Jump");
								} else {
										m_Animator.SetTrigger ("JumpRun");
								}
						}
				}
		}

		public void SetRagdol (bool vol)
		{
				isRagdollOn = vol;
				ragdol.ragdolled = vol;
				m_Animator.Update (0);
		}

		public void SetRightOrLeftModeAnim (bool isRight)
		{
				m_Animator.SetBool ("RightOrLeft", isRight);
		}

		public void KickByHand ()
		{
				if (isGroungContact && curInterectiveState == InterectiveState.none) {
						m_Animator.SetTrigger ("KickByHand");			
				}
		}

		public void KickByLeg ()
		{
				if (isGroungContact && curInterectiveState == InterectiveState.none) {
						m_Animator.SetTrigger ("KickByLeg");			
				}
		}

		bool TryAttachToPlatform ()
		{
				Vector3 plPos, plNormal;
				if (DetectPlatform (1.6f, out plPos, out plNormal)) {
						transform.forward = -plNormal;
						transform.position = plPos + Vector3.down * 1.6f + plNormal * 0.25f;
						CurInterectiveState = InterectiveState.visitNaKarnize;
						lastRot = transform.rotation;
						return true;
				}
				return false;
		}

		public void KickAnimEvent ()
		{
	
		}
	
		public void JumpAction ()
		{
				if (isGroungContact) {
						isGroungContact = false;
						// At a 0.1 s step, full forward gives 0.25 up and 0.5 forward per step,
						// while standing gives 0.5 up and no horizontal carry.
						calculatedVel *= moveForwardInternal;
						calculatedVel += Vector3.up * 5.0f * animLastUpdateInterval / (1 + Mathf.Clamp (moveForwardInternal, 0, 1));
						calculatedVel += transform.forward * Mathf.Clamp (moveForwardInternal, 0, 1) * 5.0f * animLastUpdateInterval;
						// After this lift the ground lies 0.7 m below the next ray's origin,
						// beyond its 0.6 m reach.
						transform.position += Vector3.up * 0.2f; //чтоб точно в воздух было
				}		
		}

		void AnimationWork ()
		{
				// MoveTurn reaches the animator only while standing still, since moving turns
				// rotate the transform instead.
				m_Animator.SetBool ("OnAir", !isGroungContact);
		
				if (isGroungContact) {
						m_Animator.SetFloat ("MoveForward", moveForwardInternal);
		
						if (moveForwardInternal == 0) {
								m_Animator.SetFloat ("MoveTurn", moveTurnInternal);				
						} else {
								m_Animator.SetFloat ("MoveTurn", 0);		
						}
				}
		}

		/// <summary>
		/// Casts at 0.5 m and 1.4 m along the move with 0.2 m of extra reach, and turns the blocked
		/// part into a slide along the wall.
		/// </summary>
		Vector3 DetectMoveCollision (Vector3 targetPos)
		{
				RaycastHit rh;

				Vector3 result = targetPos;
				Vector3 posOfHitKnee = targetPos; 
				Vector3 posOfHitChest = targetPos;

				Vector3 kneeWallNormal = Vector3.zero;
				Vector3 charWallNormal = Vector3.zero;

				Vector3 wallNormal = Vector3.forward;
		
				if (Physics.Raycast (transform.position + groundDetectOffset, (targetPos - transform.position).normalized, out rh, (targetPos - transform.position).magnitude + 0.2f, 1)) {
						posOfHitKnee = rh.point;
						kneeWallNormal = rh.normal;
						if (Physics.Raycast (rh.point + (targetPos - transform.position).normalized * 0.2f, -(targetPos - transform.position).normalized, out rh, rh.distance + 0.2f, 1)) {
								posOfHitKnee += transform.position + groundDetectOffset - rh.point;
						}
						posOfHitKnee -= groundDetectOffset;
				}

				if (Physics.Raycast (transform.position + groundCharHeighOffset, (targetPos - transform.position).normalized, out rh, (targetPos - transform.position).magnitude + 0.2f, 1)) {
						posOfHitChest = rh.point;
						charWallNormal = rh.normal;
						if (Physics.Raycast (rh.point + (targetPos - transform.position).normalized * 0.2f, -(targetPos - transform.position).normalized, out rh, rh.distance + 0.2f, 1)) {
								posOfHitChest += transform.position + groundCharHeighOffset - rh.point;
						}
						posOfHitChest -= groundCharHeighOffset;
				}
	

				Vector3 outOfWallVel = Vector3.zero;
				{
						//учитываем стены
						if ((targetPos - posOfHitKnee).sqrMagnitude < (targetPos - posOfHitChest).sqrMagnitude) {
								result = posOfHitChest;
								wallNormal = charWallNormal;
						} else {
								result = posOfHitKnee;
								wallNormal = kneeWallNormal;
						}

						if (wallNormal.magnitude > 0) {
								// The remainder is rotated by (angle − 90°) toward the normal and
								// scaled by its cosine: a head-on push slides 0, while a 135° push
								// keeps about 71%.
								outOfWallVel = (Vector3.RotateTowards ((targetPos - result).normalized, wallNormal, Mathf.Deg2Rad * (Vector3.Angle (wallNormal, targetPos - result) - 90.0f), 0.0f) * (targetPos - result).magnitude);
								outOfWallVel = Mathf.Cos ((Mathf.Deg2Rad * (Vector3.Angle (wallNormal, targetPos - result) - 90.0f))) * outOfWallVel;
								calculatedVel = outOfWallVel;	
								result += outOfWallVel;
						}
		
			
						return result;
				}
		}

		/// <summary>
		/// Needs free space at the given height 0.5 m ahead and a top with normal.y ≥ 0.9 within
		/// 0.9 m below it. It returns the nearest front edge at the top's height with a horizontal
		/// normal.
		/// </summary>
		bool DetectPlatform (float heigh, out Vector3 pointUgol, out Vector3 pointUgolNormal)
		{
				pointUgol = Vector3.zero;
				pointUgolNormal = Vector3.zero;
		
				RaycastHit rh;
		
				if (!Physics.Raycast (transform.position + Vector3.up * heigh, transform.forward, 0.5f, 1)) {
						//проверяем чтобы не было стены прям перед
						//проверяем чтобы была платформа сверху
						if (Physics.Raycast (transform.position + Vector3.up * heigh + transform.forward * 0.5f, Vector3.down, out rh, 0.9f, 1)) {
								//если нашли платрформу под собой
								if (rh.normal.y >= 0.9f) {
										Vector3 planePos = rh.point;
										// Here 1 is the ray length, so every layer is tested, and
										// hits with a rigidbody or a DZHumContr are skipped.
										RaycastHit[] rHits = Physics.RaycastAll (rh.point - transform.forward * 0.5f + Vector3.down * 0.1f, transform.forward, 1);
										System.Array.Sort (rHits, (a, b) => a.distance.CompareTo (b.distance));
										foreach (RaycastHit rrh in rHits) {
												if (rrh.rigidbody == null && rrh.transform.GetComponent<DZHumContr> () == null) {
														rh = rrh;
														pointUgol = rh.point;
														pointUgol.y = planePos.y;
														
														pointUgolNormal = rh.normal;
														pointUgolNormal.y = 0;
														pointUgolNormal.Normalize ();
														return true;
												}
										}
								}
						}
				}
		
				return false;
		}
}
