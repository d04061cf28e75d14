/*
 * Runs the kill-room encounter: on entering a new room flagged as a kill room, it plays a cutscene
 * that closes and locks the doors, shows a furniture counter and starts music. FurnitureDefeated
 * then updates the counter, and when none are left the counter's removal callback unlocks the room
 * and ends the fight. activeKillRoom is the shared state: it is set before the cutscene starts and
 * cleared only in OnCounterRemoved.
 */
using System.Collections;
using UnityEngine;

public class KillRoomController : SingletonMonoBehaviour<KillRoomController> {
    /// <summary>
    /// Room of the most recently entered segment, so moving between segments of one room does not
    /// retrigger.
    /// </summary>
    Room lastRoom;
    Room activeKillRoom;

    public CameraPoint cameraPoint;

    public Material barrierMaterial;
    public ParticleSystem barrierParticlesPrefab;

    public KillRoomCounter counter;

    public AudioSource music;

    // Use this for initialization
    void Start () {
        SingletonMonoBehaviour<RoomController>.instance.OnEnterNewRoom += OnEnterNewRoom;
    }

    /// <summary>
    /// Triggered for every segment entered, but acts only on a room change into a kill room whose
    /// CheckKillRoomFurniture returns true.
    /// </summary>
    void OnEnterNewRoom(RoomSegment seg)
    {
        var room = seg.partOfRoom;

        if (room != lastRoom) //are we in a new room?
        {
            if (room.isKillRoom && room.CheckKillRoomFurniture()) //does it need resetting?
            {
                Door entranceDoor = null;
                float minDist = float.MaxValue;

                // The doorway nearest the player is taken as the one just used to enter the room.
                foreach (var kvp in seg.doorways) //find the closest doorway in this segment
                {
                    var doorway = kvp.Value;
                    var door = doorway.door;

                    float dist = Vector3.Distance(GameController.instance.player.position, door.transform.position);

                    if (dist < minDist)
                    {
                        entranceDoor = door;
                        minDist = dist;
                    }
                }

                if (entranceDoor != null)
                {
                    activeKillRoom = room;

                    string report = activeKillRoom.segments.Length + " segments:\n";

                    foreach (var seg2 in activeKillRoom.segments)
                    {
                        report += "  " + seg2.position + "\n";
                    }

                    Debug.Log(report);

                    // Also stops a FadeBarrier still running from an earlier encounter before the
                    // new cutscene starts.
                    StopAllCoroutines();
                    StartCoroutine(CloseDoorsRoutine(entranceDoor, room));
                }

                else
                {
                    Debug.Log("no door entry");
                }
            }

            lastRoom = room;
        }
    }

    /// <summary>
    /// Cutscene sequence: the camera is placed 3 units from the door centre on one side, input
    /// switches to the "movie" mediator and the player is hidden, then the doors close and lock and
    /// the barrier fades in. Camera, player display and "player" input are restored about 4.9 s
    /// after the start, and only then is the furniture woken.
    /// </summary>
    IEnumerator CloseDoorsRoutine(Door door, Room room)
    {
        var playerPos = GameController.instance.player.position;
        // Flattening to the door's height keeps the player direction horizontal before comparing
        // it with the door direction.
        playerPos.y = door.centerPoint.y;

        var dirToP = playerPos - door.centerPoint;

        var cameraOffsetDir = door.direction;
        var doorDir = DirectionHelper.DirToPos(door.direction).ToVector3();

        // If the player direction is not within 90 degrees of the door's facing, the camera goes
        // on the opposite side of the door instead.
        if (!LivingFurnitureHelper.isLookingAt(dirToP.normalized, doorDir, 90))
        {
            cameraOffsetDir = DirectionHelper.Opposite(cameraOffsetDir);
        }

        cameraPoint.transform.position = door.centerPoint + DirectionHelper.DirToPos(cameraOffsetDir).ToVector3() * 3;
        cameraPoint.transform.LookAt(door.centerPoint);

        InputMediationManager.instance.SetCurrentMediator("movie");
        DisplayPlayer.instance.Display(false);

        yield return new WaitForSeconds(0.3f);

        CameraController.instance.MoveToPoint(cameraPoint);
        yield return new WaitForSeconds(1.0f);

        door.CloseSound();

        room.CloseAllDoors();
        
        yield return new WaitForSeconds(0.9f);

        counter.Show(activeKillRoom.GetFurnitureLeft());

        room.LockMysteriousForce();

        StartCoroutine(FadeBarrier(true));

        SingletonMonoBehaviour<AudioHub>.instance.Play("mysteriousForceOn");

        yield return new WaitForSeconds(1.5f);

        CameraController.instance.DefaultPoint();
        yield return new WaitForSeconds(0.6f);

        DisplayPlayer.instance.Display(true);
        InputMediationManager.instance.SetCurrentMediator("player");

        music.Play();

        room.WakeAllFurniture();
        // Cleared at the end so re-entering the room does not start the cutscene again.
        room.isKillRoom = false; // do not trigger again
    }

    /// <summary>
    /// Ignored when no kill room is active; at zero or fewer remaining, ending the fight is
    /// deferred until the counter has finished removing itself.
    /// </summary>
    public void FurnitureDefeated(LivingFurniture lf)
    {
        if (activeKillRoom != null)
        {
            int left = activeKillRoom.FurnitureKilled(lf);

            counter.Set(left);

            if (left <= 0)
            {
                counter.Remove(OnCounterRemoved);
            }
        }
    }

    void OnCounterRemoved()
    {
        activeKillRoom.UnlockMysteriousForce();
        activeKillRoom = null;
        SingletonMonoBehaviour<AudioHub>.instance.Play("fightEnd");
        music.Stop();
    }

    /// <summary>
    /// Ramps the barrier material's "_Alpha" over 1.4 s, upward when isIn and downward otherwise;
    /// at 0.35 s it is 0.25 fading in or 0.75 fading out.
    /// </summary>
    IEnumerator FadeBarrier(bool isIn)
    {
        float duration = 1.4f;
        float timer = 0;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            var val = timer / duration;
            if (!isIn)
            {
                val = (1 - val);
            }

            barrierMaterial.SetFloat("_Alpha", val);
            yield return null;
        }
    }
}
