/*
 * Gives a piece of living furniture a charging run attack toward the player. Once the body faces
 * the target, TryAttack hands off to RunAttack, which plays a charge effect and restarts the
 * coroutine that drives the attack. The coroutine moves through three timed phases: a 0.6 s
 * wind-up hop, ten pushes toward the player 0.25 s apart, and a 0.65 s recovery before the state
 * returns to Idle. Each push box-casts around the collider and damages whatever it overlaps.
 */
using UnityEngine;
using System.Collections;

public class RunningMovement : FurnitureMovement
{

    protected override void Start()
    {
        base.Start();
        // Set after base.Start so this value replaces whatever the base assigned.
        turnSpeed = 4;
    }

    protected override bool TryAttack(float distanceToTarget, Vector3 dirToTarget)
    {
        // An attack starts only when the current forward is within the given tolerance of the
        // target direction; otherwise false lets the caller keep turning.
        bool locked = isLookingAt(dirToTarget, transform.forward, 20);
        if (locked)
        {
            RunAttack(dirToTarget);
            ResetStuckCheck();
            return true;
        }
        return false;
    }

    private void RunAttack(Vector3 dir)
    {
        var ps = SingletonMonoBehaviour<ParticlesManager>.instance.GetParticleSystem("spinAttackCharge");
        ps.transform.position = coll.bounds.center;
        ps.Play();

        // Cancels any coroutine already running on this behaviour, so a new attack never overlaps
        // an earlier one.
        StopAllCoroutines();
        StartCoroutine(RunAttackRoutine(dir));
    }

    IEnumerator RunAttackRoutine(Vector3 dir)
    {
        SetState(State.AttackPreparation);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureCharging", transform.position);

        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.chargeAttack, true);

        auraEffect.ChangeColor(auraEffect.attackColor, 0.5f);
        body.angularVelocity = Vector3.zero;
        body.velocity = Vector3.zero;
        // A backward velocity change applied one unit above the body tips it back, and the upward
        // one adds a small hop as the wind-up.
        body.AddForceAtPosition(body.transform.forward * -1, body.transform.position + Vector3.up * 1, ForceMode.VelocityChange);
        body.AddForce(Vector3.up * 2, ForceMode.VelocityChange);
        yield return new WaitForSeconds(0.6f);

        SetState(State.Attacking);

        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureGrunt", transform.position);
        SingletonMonoBehaviour<AudioHub>.instance.Play("livingFurnitureRotatingAttack", transform.position);

        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.RunStep, true);
        Transform player = SingletonMonoBehaviour<GameController>.instance.player;
        var numJumps = 10;
        for (var i = 0; i < numJumps; i++)
        {
            Vector3 targetDir = player.position - transform.position;
            targetDir.y = 0f;
            targetDir.Normalize();
            
            // The steering is recomputed each step toward the player's flattened position, so the
            // run curves after a moving target.
            dir = Vector3.RotateTowards(dir, targetDir, 1, 1);

            body.AddForceAtPosition(dir * 5, transform.position + transform.forward * .5f, ForceMode.VelocityChange);
            // The sign alternates: i=0 gives -1 and i=1 gives +1, so the torque rocks the body
            // side to side like running steps.
            var stepDir = ((i % 2 == 1) ? 1 : -1);
            body.AddTorque(transform.forward * stepDir * 1.2f, ForceMode.VelocityChange);

            SingletonMonoBehaviour<ParticlesManager>.instance.EmitAtPosition("runDust", transform.position + Vector3.up * .3f + dir, 5);

            var bounds = coll.bounds;
            // The box is the collider's bounds padded by 0.2 on each axis and swept only 0.1
            // forward, so it mostly catches things touching the body.
            RaycastHit[] hits = Physics.BoxCastAll(bounds.center, bounds.extents + Vector3.one * 0.2f, transform.forward, transform.rotation, 0.1f);
            if (hits != null)
            {
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.IsChildOf(transform)) continue;
                    Hitable hit_hitable = hit.transform.GetComponent<Hitable>();
                    if (hit_hitable != null && hit_hitable.enabled)
                    {
                        // Other living furniture and planks are not damaged by the charge.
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

            yield return new WaitForSeconds(.25f);

        }
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.idle, true);

        auraEffect.ChangeColor(auraEffect.defaultColor, 1f);
        SetState(State.AttackPreparation);

        yield return new WaitForSeconds(0.65f);
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.idle, false);

        SetState(State.Idle);
        ResetStuckCheck();
    }
}
