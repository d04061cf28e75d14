/*
 * Drives a Rigidbody-based piece of furniture that sleeps until the player comes close, then hops
 * toward the player in timed physics steps, charges a spinning attack at short range, and
 * sidesteps or jumps when it stops making progress. UpdateMovement is the per-tick entry point:
 * ShouldMove gates it, JumpUpIfLyingDown rights a tipped body, TryAttack starts the attack,
 * CheckStuck picks a recovery, and Move applies the step. Timed behaviours (wake-up, hit, attack,
 * stuck jump) run as coroutines that set the state themselves and hand back to Idle, which the
 * next tick turns into ChasingTarget. SetState is the one place state changes, and it keeps the
 * Hazard enabled only while Attacking.
 */
using UnityEngine;
using System.Collections;

public class FurnitureMovement : MonoBehaviour
{
    public enum State { Idle, ChasingTarget, AltTarget, Attacking, AttackPreparation, Hit, Death, Dizzy, Sleeping, Wakeup}
    public State state { get; private set; }

    protected Transform player;
    protected Rigidbody body;
    protected Hazard hazard;
    /// <summary>
    /// Side point three units to the left or right, written by TryGetSideTarget and steered toward
    /// while in AltTarget.
    /// </summary>
    protected Vector3 altTargetPos;
    /// <summary>
    /// Snapshot taken at the end of each UpdateMovement; CheckStuck compares the current pose
    /// against it.
    /// </summary>
    private Vector3 previousPosition;
    private float previousAngle;

    public virtual bool useGravity => true;
    /// <summary>
    /// Time of the last detected progress; moving it back by half of stuckWaitTime makes the stuck
    /// check fire after 1 s instead of 2 s.
    /// </summary>
    private float lastMoveTime;
    /// <summary>
    /// Refreshed on every upright tick, so the first righting hop comes one second after tipping
    /// over.
    /// </summary>
    private float lyingDownTime;
    private bool stuck;
    private int stuckSteps;
    private float stuckWaitTime = 2f;

    protected float turnSpeed = 1;
    
    protected LivingFurnitureEffect auraEffect;
    protected Collider coll;

    public LivingFurnitureAnimator furnitureAnimator;

    protected void SetState(State newState)
    {
        // Leaving Sleeping for any other state restarts the aura effect.
        if(state == State.Sleeping && (newState != State.Sleeping))
        {
            auraEffect.Begin();
        }

        state = newState;
        // Any state other than Attacking switches the hazard off, so every state change also ends
        // its contact damage.
        hazard.enabled = state == State.Attacking;

        if (state == State.Idle)
        {
            furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.idle, false);
        }
        if (state == State.Sleeping)
        {
            furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Sleep, false);
        }
    }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        // Needs a Rigidbody, a LivingFurniture and a Collider on this object and a GameController
        // instance with a player.
        player = SingletonMonoBehaviour<GameController>.instance.player;
        previousPosition = transform.position;
        previousAngle = transform.eulerAngles.y;
        auraEffect = GetComponent<LivingFurniture>().auraEffect;
        coll = GetComponent<Collider>();
        // The Hazard is created at runtime and stays disabled until SetState enters Attacking.
        hazard = gameObject.AddComponent<Hazard>();
        hazard.enabled = false;
    }

    protected virtual void Start() 
    { 
        SetState(State.Sleeping); 
        // If IsInKillRoom(true) was called before Start, the kill-room setting is kept; otherwise
        // a random wake range is chosen.
        if (!killRoom)
        {
            IsInKillRoom(false);
        }
    }

    public virtual void Dizzy(bool dizzy)
    {
        if (dizzy)
        {
            // Gravity is forced on while dizzy and restored from the overridable useGravity
            // property afterwards.
            body.useGravity = true;

            furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Dizzy, true);

            StopAllCoroutines();
            auraEffect.ChangeColor(auraEffect.defaultColor);
            SetState(State.Dizzy);
        }
        else
        {
            SetState(State.Idle);
            body.useGravity = useGravity;
        }
    }

    private float wakeUpRange;
    private bool killRoom;
    public void IsInKillRoom(bool isInKillRoom = true)
    {
        killRoom = isInKillRoom;
        // Distance is never negative, so a range of -1 means proximity never wakes a kill-room
        // piece; otherwise, with a roll of 6.3, it wakes once the player is within 6.3 units.
        wakeUpRange = isInKillRoom ? -1f : Random.Range(1f, 10f);
    }

    public void Hit(bool death = false)
    {
        // A normal hit only has an effect while sleeping; a death hit applies in any state.
        bool hit = false;
        if (state == State.Sleeping)
        {
            hit = true; 
        }
        if (death)
        {
            hit = true;
        }

        if (hit)
        {
            StopAllCoroutines();
            auraEffect.ChangeColor(auraEffect.defaultColor);
            SetState(death ? State.Death : State.Hit);
            // On death HitRoutine gets false, so the state stays Death after the animation.
            StartCoroutine(HitRoutine(!death));
        }

    }

    public virtual void Wakeup()
    {
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureWakesUp", transform.position);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureWakeUpRustle", transform.position);
        StopAllCoroutines(); 
        StartCoroutine(WakeupRoutine());
    }

    IEnumerator WakeupRoutine()
    {
        SetState(State.Wakeup);
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Wakeup, false);
        // For these 0.5 s the Wakeup state makes ShouldMove return false.
        yield return new WaitForSeconds(.5f);
        SetState(State.Idle);
    }

    IEnumerator HitRoutine(bool toIdle = true)
    {
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Hit, true);
        yield return new WaitForSeconds(.5f);
        if (toIdle) SetState(State.Idle);
    }


    protected bool ShouldMove()
    {
        // Besides gating movement, this check wakes a sleeper, so it has a side effect on every
        // tick.
        float dist = Vector3.Distance(player.position, transform.position);

        if (state == State.Sleeping)
        {
            if (dist < wakeUpRange)
            {
                Wakeup();
            }

            return false;
        }

        // Beyond 10 units a normal piece freezes in its current state; kill-room pieces chase at
        // any range.
        if (dist > 10 && !killRoom) return false;

        if (state == State.Hit || state == State.Death || state == State.Dizzy || state == State.Sleeping || state == State.Wakeup)
        {
            return false;
        }

        return true;
    }

    public virtual void UpdateMovement()
    {
        if (!ShouldMove())
        {
            return;
        }

        // Idle is only a hand-off state: the first tick that may move turns it into a chase.
        if (state == State.Idle)
        {
            SetState(State.ChasingTarget);
        }

        // While tipped over nothing else runs, including the snapshot at the end, so the stuck
        // clock is untouched here.
        if (JumpUpIfLyingDown())
        {
            return;
        }

        Vector3 targetPos = player.position;
        if (state == State.AltTarget) targetPos = altTargetPos;
        Vector3 dirToTarget = (targetPos - transform.position);
        // Flattened so the step direction and facing test work in the horizontal plane only.
        dirToTarget.y = 0;
        dirToTarget.Normalize();

        // During Attacking or AttackPreparation the coroutine owns the body, so no attack, stuck
        // check or step happens.
        if (state != State.Attacking && state != State.AttackPreparation)
        {
            float distanceToTarget = Vector3.Distance(targetPos, transform.position);

            bool attacked = false;

            if (state == State.ChasingTarget)
            {
                attacked = TryAttack(distanceToTarget, dirToTarget);
            }

            if (!attacked && state == State.AltTarget)
            {
                float dist = Vector3.Distance(targetPos, transform.position);
                // Within 1.5 units of the side point the detour is done and the chase resumes.
                if (dist < 1.5f)
                {
                    SetState(State.ChasingTarget);
                    ResetStuckCheck();
                }
            }
 

            // Runs even on the tick an attack starts, keeping the snapshot comparison current.
            stuck = CheckStuck();
            if (!attacked && stuck)
            {
                if (state == State.AltTarget)
                {
                    // A detour that itself gets stuck tries a jump; failing that it returns to
                    // chasing with the stuck clock half elapsed, so the next check comes after 1
                    // s.
                    if (!TryStuckJump()) 
                    {
                        SetState(State.ChasingTarget);
                        lastMoveTime = Time.time - (stuckWaitTime * 0.5f);
                    }
                }
                else if (TryGetSideTarget())
                {
                    // Stuck while chasing: first try a side detour, then a jump, and only go Idle
                    // if both are blocked.
                    SetState(State.AltTarget);
                    ResetStuckCheck();
                }
                else if (!TryStuckJump())
                {
                    SetState(State.Idle);
                    // Idle becomes ChasingTarget again on the next tick, so this restarts the
                    // stuck timing rather than stopping the chase.
                    furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.idle, false);
                }
            }
        }
        
        if (state == State.AltTarget || state == State.ChasingTarget)
        {
            Move(dirToTarget);
        }


        previousPosition = transform.position;
        previousAngle = transform.eulerAngles.y;
    }

    protected virtual bool TryAttack(float distanceToTarget, Vector3 dirToTarget)
    {
        // Measured in 3D, so a player four or more units above or below is out of range even when
        // horizontally close.
        if (distanceToTarget < 4)
        {
            Attack(dirToTarget);
            ResetStuckCheck();
            return true;
        }
        return false;
    }

    protected virtual bool JumpUpIfLyingDown()
    {
        // A dot product below 0.25 means the body's up axis is tilted more than about 75 degrees
        // from vertical.
        if (Vector3.Dot(transform.up, Vector3.up) < 0.25f)
        {
            // While lying down, a righting hop is tried at most once per second.
            if (Time.time > lyingDownTime + 1)
            {
                // The upward push is applied half a unit along the body's own up axis rather than
                // at its origin.
                body.AddForceAtPosition(Vector3.up * 3, body.transform.position + body.transform.up * 0.5f, ForceMode.VelocityChange);
                furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Jump, false);
                lyingDownTime = Time.time;
                ResetStuckCheck();
            }
            return true;
        }
        lyingDownTime = Time.time;
        return false;
    }

    protected bool isLookingAt(Vector3 targetDir, Vector3 currentDir, float angleSpan)
    {
        float angle;
        return isLookingAt(targetDir, currentDir, angleSpan, out angle);
    }

    /// <summary>
    /// Returns a signed angle: positive when the target lies to the right of currentDir (target
    /// right, forward ahead gives +90), negative to the left.
    /// </summary>
    protected bool isLookingAt(Vector3 targetDir, Vector3 currentDir, float angleSpan, out float angle)
    {
        angle = Vector3.Angle(targetDir, currentDir);
        if (Vector3.Cross(targetDir, currentDir).y > 0)
        {
            angle = -angle;
        }
        return Mathf.Abs(angle) < angleSpan;
    }

    private float stepTimer;
    private int stepsTaken;
    private float lastStepAngle;

    protected virtual void Move(Vector3 dir)
    {
        float angleToTarget;
        bool turnedTowardsWaypoint = isLookingAt(dir, transform.forward, 30, out angleToTarget); 

        // The step timer only runs once yaw spin has settled, so a new step waits for the previous
        // turn to finish. Facing the target it drains at 4, so 0.2 lasts 0.05 s of fixed time;
        // otherwise at 1.5 × turnSpeed, about 0.13 s with turnSpeed 1.
        if (Mathf.Abs(body.angularVelocity.y) <= 0.01f)
        {
            float speedFactor = turnedTowardsWaypoint ? 4f : 1.5f * turnSpeed;
            stepTimer -= Time.fixedDeltaTime * speedFactor;
        }

        if (stepTimer <= 0)
        {
            if (stepsTaken > 0)
            {
                // If yaw changed less than 5 degrees since the last step, turning is not working:
                // the count resets, the stuck clock is moved half a wait earlier and this step
                // turns the other way.
                float angleToLastStep = Mathf.Abs(Mathf.DeltaAngle(lastStepAngle, transform.eulerAngles.y));
                if (angleToLastStep < 5)
                {
                    stepsTaken = 0;
                    lastMoveTime -= stuckWaitTime * 0.5f;
                    angleToTarget *= -1;
                }
            }
            lastStepAngle = transform.eulerAngles.y;
            stepsTaken++;

            // Away from the target a larger torque kick is used so it comes round faster.
            float angleAcc = turnedTowardsWaypoint ? 0.8f : 1.5f;
            body.AddTorque(Vector3.up * Mathf.Sign(angleToTarget) * angleAcc, ForceMode.VelocityChange);

            stepTimer = 0.2f;
            string anim = angleToTarget > 0 ? FurnitureAnimations.stepLeft : FurnitureAnimations.stepRight;
            furnitureAnimator.triggerAnimator.Trigger(anim, true);
            // Every step adds a small upward hop, facing or not.
            body.AddForce(Vector3.up * 0.5f, ForceMode.VelocityChange);
            SingletonMonoBehaviour<AudioHub>.instance.Play("furnitureSlide", transform.position);

            if (turnedTowardsWaypoint)
            {
                body.AddForce(dir * 2f, ForceMode.VelocityChange);
            }
            else
            {
                // When not facing the target it shuffles randomly forward or back to free up the
                // turn.
                Vector3 turnDir = Random.Range(0, 2) == 0 ? transform.forward : -transform.forward;
                body.AddForce(turnDir * 1.5f, ForceMode.VelocityChange);
            }
            
        }
    }

    protected virtual void Attack(Vector3 dir)
    {
        var ps = SingletonMonoBehaviour<ParticlesManager>.instance.GetParticleSystem("spinAttackCharge");
        // The charge particles are placed at the collider's world-space centre.
        ps.transform.position = coll.bounds.center;
        ps.Play();

        // Stopping all coroutines first makes the attack routine the only one changing state.
        StopAllCoroutines();
        StartCoroutine(AttackRoutine(dir));
    }

    IEnumerator AttackRoutine(Vector3 dir)
    {
        SetState(State.AttackPreparation);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureCharging", transform.position);

        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.chargeAttack, true);
        auraEffect.ChangeColor(auraEffect.attackColor, 0.5f);
        // A 0.8 s wind-up in AttackPreparation before the hazard goes live.
        yield return new WaitForSeconds(0.8f);
        SetState(State.Attacking);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureGrunt", transform.position);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureRotatingAttack", transform.position);


        var bounds = coll.bounds;
        // Box slightly larger than the collider (0.2 on each side), cast only 0.1 forward, so it
        // finds whatever is already touching or adjacent.
        RaycastHit[] hits = Physics.BoxCastAll(bounds.center, bounds.extents + Vector3.one * 0.2f, transform.forward, transform.rotation, 0.1f);
        if(hits != null)
        {
            foreach(RaycastHit hit in hits)
            {
                // Skips this furniture's own colliders.
                if (hit.transform.IsChildOf(transform)) continue;
                Hitable hit_hitable = hit.transform.GetComponent<Hitable>();
                if (hit_hitable != null && hit_hitable.enabled)
                {
                    // Other living furniture and planks are spared; the PlayerBody check only runs
                    // when no enabled Hitable was found.
                    if ((hit.transform.GetComponent<LivingFurniture>() == null) && (hit.transform.GetComponent<Plank>() == null))
                    {
                        HitData hitData = new HitData();
                        hit_hitable.Hit(hitData);
                    }
                }
                else
                {
                    PlayerBody pb = hit.transform.GetComponent<PlayerBody>();
                    if (pb)
                    {
                        pb.Attacked(hazard);
                    }
                }
            }
        }

        float forwardForce = 5;
        body.AddForce(dir * forwardForce, ForceMode.VelocityChange);
        body.AddForce(Vector3.up * 3, ForceMode.VelocityChange);
        // Spin direction is random, 15 rad/s either way.
        float torqueDir = Random.Range(0, 2) == 0 ? -1 : 1;
        Vector3 torqueForce = Vector3.up * torqueDir * 15;
        body.AddTorque(torqueForce, ForceMode.VelocityChange);
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Jump, false);

        float timer = 0;
        // For the first 0.2 s the forward and upward push continues as acceleration; until 0.8 s
        // only the spin is kept up. The timer grows by frame time, so the phases are in seconds.
        while(timer < .2f)
        {
            body.AddForce(dir * forwardForce, ForceMode.Acceleration);
            body.AddForce(Vector3.up * 3, ForceMode.Acceleration);
            yield return null;
            timer += Time.deltaTime;
        }
        auraEffect.ChangeColor(auraEffect.defaultColor, 1f);
        while (timer < .8f)
        {
            body.AddTorque(torqueForce, ForceMode.Acceleration);
            yield return null;
            timer += Time.deltaTime;
        }

        // AttackPreparation reused as a one-second cooldown: hazard off and no movement before
        // returning to Idle.
        SetState(State.AttackPreparation); 
        yield return new WaitForSeconds(1); 
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.idle, false);
        SetState(State.Idle);
        ResetStuckCheck();
    }

    protected void ResetStuckCheck()
    {
        lastMoveTime = Time.time;
    }

    private bool CheckStuck()
    {
        // Progress means moving more than 0.1 units or turning more than 3 degrees since the last
        // snapshot; otherwise it counts as stuck once 2 s have passed, e.g. last move at 10.0 s
        // gives stuck after 12.0 s.
        if (Vector3.Distance(transform.position, previousPosition) > 0.1f || 
            Mathf.Abs(Mathf.DeltaAngle(previousAngle, transform.eulerAngles.y)) > 3)
        {
            ResetStuckCheck();
        } else if (Time.time > lastMoveTime + stuckWaitTime)
        {
            return true;
        }
        return false;
    }

    bool CheckBlockedDir(Vector3 dir, bool ignoreDestroyable = false)
    {
        // Ray from one unit above the origin, two units long; any collider not belonging to this
        // object blocks.
        RaycastHit[] hits = Physics.RaycastAll(transform.position + Vector3.up, dir, 2);
        Debug.DrawLine(transform.position + Vector3.up, transform.position + Vector3.up + dir * 2, Color.magenta, 0.5f);
        foreach (RaycastHit hit in hits)
        {
            if (!hit.transform.IsChildOf(transform))
            {
                // With ignoreDestroyable, bodies carrying DestroyableFurniture or Trash do not
                // block, since a jump can go through them.
                if (ignoreDestroyable && hit.collider.attachedRigidbody && 
                    (hit.collider.attachedRigidbody.GetComponent<DestroyableFurniture>() ||
                    hit.collider.attachedRigidbody.GetComponent<Trash>()))
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    private bool TryGetSideTarget(bool ignoreDestroyable = false)
    {
        // Picks a random side first and tries the opposite side only if that one is blocked.
        Vector3 dirSides = Random.Range(0, 2) == 0 ? transform.right : -transform.right;

        bool blocked = CheckBlockedDir(dirSides, ignoreDestroyable);
        if (blocked)
        {
            dirSides *= -1;
            blocked = CheckBlockedDir(dirSides, ignoreDestroyable);
        }

        if (!blocked)
        {
            // The side point is three units from the current position along the chosen side.
            altTargetPos = transform.position + dirSides * 3;
            return true;
        }

        return false;

    }

    private bool TryStuckJump()
    {
        // Order tried: forward, then a clear side, then backward; only if all are blocked does it
        // give up. TryGetSideTarget also overwrites altTargetPos here.
        Vector3 jumpDir = transform.forward;
        if (CheckBlockedDir(jumpDir, true))
        {
            jumpDir *= -1;
            if (TryGetSideTarget(true))
            {
                jumpDir = (altTargetPos - transform.position).normalized;
            }
            else if (CheckBlockedDir(jumpDir, true))
            {
                return false;
            }
        }

        // Unlike Attack and Wakeup, other coroutines are not stopped before this one starts.
        StartCoroutine(StuckJumpRoutine(jumpDir));
        return true;
    }

    IEnumerator StuckJumpRoutine(Vector3 dir)
    {
        ResetStuckCheck();
        // Attacking during the jump enables the hazard and collision hits; two half-second phases
        // then hand back to Idle.
        SetState(State.Attacking);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureGrunt", transform.position);
        // Zeroing spin first keeps the jump along the chosen direction.
        body.angularVelocity = Vector3.zero;
        body.AddForce(dir * 3, ForceMode.VelocityChange);
        body.AddForce(Vector3.up * 3, ForceMode.VelocityChange);
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Jump, false);
        yield return new WaitForSeconds(.5f);
        SetState(State.AttackPreparation);
        yield return new WaitForSeconds(.5f);
        SetState(State.Idle);
        ResetStuckCheck();
    }

    void OnCollisionEnter(Collision collision)
    {
        // Contact damage applies only in Attacking; unlike the box cast, planks are not exempt
        // here.
        if (state == State.Attacking)
        {
            Hitable hitable = collision.gameObject.GetComponent<Hitable>();

            if (hitable != null && 
                (collision.gameObject.GetComponent<LivingFurniture>() == null))
            {
                HitData hitData = new HitData();
                hitable.Hit(hitData);
            }
        }
    }

    void OnDrawGizmos()
    {
        // Debug marker colour: black stuck, yellow detour, red attacking, blue sleeping, green
        // otherwise.
        if (stuck) Gizmos.color = Color.black;
        else if (state == State.AltTarget) Gizmos.color = Color.yellow;
        else if (state == State.Attacking) Gizmos.color = Color.red;
        else if (state == State.Sleeping) Gizmos.color = Color.blue;
        else Gizmos.color = Color.green;

        Gizmos.DrawSphere(transform.position + Vector3.up * 2, 0.1f);
        // player is assigned in Awake, so it can be null when gizmos draw outside play mode.
        if (player == null) return;
        Vector3 targetPos = player.position;
        if (state == State.AltTarget) targetPos = altTargetPos;
        Gizmos.DrawLine(transform.position + Vector3.up * 2, transform.position + (targetPos - transform.position).normalized + Vector3.up * 2);
    }
}
