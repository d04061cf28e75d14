/*
 * Living door that attacks by charging a projectile shooter and firing it at the player. Start
 * spawns the shooter at the centre of the door's collider. Each Attack restarts ShootRoutine,
 * which charges for a second, aims, shoots, waits a second and returns to idle.
 */
using UnityEngine;
using System.Collections;

public class DoorShootMovement : FurnitureMovement
{
    public FurnitureDoor door;
    private ProjectileShooter shooter;

    protected override void Start()
    {
        base.Start();
        door.isLiving = true;
        shooter = Instantiate(SingletonMonoBehaviour<LivingFurnitureHelper>.instance.projectileShooterPrefab);
        shooter.transform.parent = transform;
        shooter.transform.position = door.GetComponent<Collider>().bounds.center;
    }

    protected override void Attack(Vector3 dir)
    {
        // Stops every coroutine on this component, so a new attack restarts the sequence instead
        // of running alongside one in progress.
        StopAllCoroutines();
        StartCoroutine(ShootRoutine());
    }

    IEnumerator ShootRoutine()
    {
        SetState(State.AttackPreparation);
        door.Close();
        door.Open();
        shooter.SetStyle(SingletonMonoBehaviour<RoomController>.instance.currentHouse.GetRoomsegment(transform.position).partOfRoom.GetRoomStyle());
        shooter.StartCharge();
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.chargeAttack, true);
        auraEffect.ChangeColor(auraEffect.attackColor, 0.5f);
        yield return new WaitForSeconds(1f);

        // The target is lifted to the shooter's height so that the shot is aimed horizontally.
        Vector3 target = player.position;
        target.y = shooter.transform.position.y;
        shooter.transform.LookAt(target);
        shooter.Shoot();
        furnitureAnimator.triggerAnimator.Trigger(FurnitureAnimations.Shoot, true);
        auraEffect.ChangeColor(auraEffect.defaultColor, 1f);
        yield return new WaitForSeconds(1f);

        door.Close();
        SetState(State.Idle);
        ResetStuckCheck();
    }
}
