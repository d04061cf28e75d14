/*
 * Blends the scene's ambient and reflection intensity between an outdoor and an indoor
 * LightingSetting and switches between a lamp light and an outdoor light. Every quarter second it
 * reads the current room from RoomController, and indoors are counted as any non-null room. Each
 * frame it sets a fade target (0 for outdoors, 1 for fully indoors, or a value set by distance to
 * the nearest outside door) and eases fadeOutToInProgress toward it. While the lamp is active, it
 * turns to follow the player's yaw. Start switches the lamp off and subscribes to the room-entry
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightManager : SingletonMonoBehaviour<LightManager>
{
    public Transform playerTransform;

    public LightingSetting outDoors;
    public LightingSetting inDoors;

    /// <summary>
    /// Seconds since the last indoor check; it is reset to 0 once it passes 0.25, so any leftover
    /// time is dropped.
    /// </summary>
    float updateTimer;
    bool isIndoor;
    House house;
    RoomSegment currentRoom;

    /// <summary>
    /// 0 gives the outDoors setting and 1 gives the inDoors setting in UpdateLightFade; the target
    /// is recomputed every frame.
    /// </summary>
    float fadeOutToInProgress;
    float fadeOutToInTarget;

    public Light lampLight;
    public Light outdoorLight;

    LightSource sourceClosest;
    LightSource sourceSecond;

    public float minFadeSpeed = 0.5f;
    public float maxFadeSpeed = 2;

    public float maxDistanceToDoor = 5;

    // Use this for initialization
    void Start()
    {
        // This needs lampLight and outdoorLight to be assigned, because ToggleLight uses both.
        ToggleLight(false);
        SingletonMonoBehaviour<RoomController>.instance.OnEnterNewRoom += OnEnterNewRoom;
    }

    public void OnEnterNewRoom(RoomSegment seg)
    {
    }

    void AddLightSourcesFromSegmentAtDirection(RoomSegment baseSeg, Direction dir, List<LightSource> addToThis)
    {
        RoomSegment.WallType wall = baseSeg.GetWallType(dir);
        // Only a door or an open wall lets the neighbour's light sources through, and the
        // neighbour position is range-checked before GetRoom.
        if (wall == RoomSegment.WallType.door || wall == RoomSegment.WallType.open) // check where player can see
        {
            var newPos = baseSeg.position + DirectionHelper.DirToPos(dir);

            if (RoomController.instance.currentHouse.data.InRange(newPos))
            {
                var room = RoomController.instance.currentHouse.data.GetRoom(newPos);
                addToThis.AddRange(room.lightSources);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        updateTimer += Time.deltaTime;

        if (updateTimer > 0.25f)
        {
            updateTimer = 0;
            // This refreshes currentRoom and isIndoor together, so IndoorLightByDistanceToDoor
            // only runs while a room is set.
            PlayerIndoorCheck();
        }

        UpdateLightFade();

        if (lampLight.isActiveAndEnabled)
        {
            UpdateLampDirection();
        }
    }

    void UpdateLampDirection()
    {
        var rot = lampLight.transform.eulerAngles;
        // Only the yaw is copied, so the lamp keeps its own pitch and roll.
        rot.y = playerTransform.eulerAngles.y;
        lampLight.transform.eulerAngles = rot;
    }

    public void ToggleLight(bool lamp)
    {
        lampLight.gameObject.SetActive(lamp);
        outdoorLight.gameObject.SetActive(!lamp);
    }
    
    void UpdateLightFadeToClosestSource()
    {
        var fromSetting = isIndoor ? inDoors : outDoors;
        var toSetting = fromSetting;
        if (sourceClosest != null)
        {
            toSetting = sourceClosest.lightingSetting;

            float distanceToClosest = Vector3.Distance(playerTransform.position, sourceClosest.transform.position);

            // A distance of 3 or less gives 1, a distance of 8 gives 1 - 0.5 = 0.5, and a distance
            // of 13 or more gives 0.
            fadeOutToInTarget = 1 - Mathf.Clamp01((distanceToClosest - 3) / 10);

        }

        if (!Mathf.Approximately(fadeOutToInProgress, fadeOutToInTarget))
        {
            // Speed grows with the remaining gap. With the defaults, a gap of 1 moves 2 per second
            // and a gap of 0.5 moves 1.25 per second.
            float fadeSpeed = Mathf.Lerp(minFadeSpeed, maxFadeSpeed, Mathf.Abs(fadeOutToInTarget - fadeOutToInProgress));
            fadeOutToInProgress = Mathf.MoveTowards(fadeOutToInProgress, fadeOutToInTarget, Time.deltaTime * fadeSpeed);

            RenderSettings.ambientIntensity = Mathf.Lerp(fromSetting.ambientIntensity, toSetting.ambientIntensity, fadeOutToInProgress);
            RenderSettings.reflectionIntensity = Mathf.Lerp(fromSetting.reflectionIntensity, toSetting.reflectionIntensity, fadeOutToInProgress);

            RenderSettings.ambientSkyColor = Color.Lerp(fromSetting.skyColor, toSetting.skyColor, fadeOutToInProgress);
            RenderSettings.ambientEquatorColor = Color.Lerp(fromSetting.equatorColor, toSetting.equatorColor, fadeOutToInProgress);
            RenderSettings.ambientGroundColor = Color.Lerp(fromSetting.groundColor, toSetting.groundColor, fadeOutToInProgress);
        }

        ToggleLight(sourceClosest != null && GetDarkness() < 0.8f);
    }

    void UpdateLightFade()
    {
        if (isIndoor)
        {
            IndoorLightByDistanceToDoor();
        }
        else
        {
            fadeOutToInTarget = 0;
        }

        // Once progress matches the target, RenderSettings is no longer rewritten.
        if (!Mathf.Approximately(fadeOutToInProgress, fadeOutToInTarget))
        {
            float fadeSpeed = Mathf.Lerp(minFadeSpeed, maxFadeSpeed, Mathf.Abs(fadeOutToInTarget - fadeOutToInProgress));
            fadeOutToInProgress = Mathf.MoveTowards(fadeOutToInProgress, fadeOutToInTarget, Time.deltaTime * fadeSpeed);

            RenderSettings.ambientIntensity = Mathf.Lerp(outDoors.ambientIntensity, inDoors.ambientIntensity, fadeOutToInProgress);
            RenderSettings.reflectionIntensity = Mathf.Lerp(outDoors.reflectionIntensity, inDoors.reflectionIntensity, fadeOutToInProgress);
        }
    }

    void IndoorLightByDistanceToDoor()
    {
        if (currentRoom.HasDoorsOutside())
        {
            var doors = currentRoom.doorsOutsidePositions;
            // Starting at maxDistanceToDoor caps the result at 1. With the default of 5, a nearest
            // door 2 units away gives a target of 0.4, and standing in the doorway gives 0, which
            // is outdoor lighting.
            float minDist = maxDistanceToDoor;

            foreach (var door in doors)
            {
                var dist = Vector3.Distance(playerTransform.position, door);
                if (dist < minDist)
                {
                    minDist = dist;
                }
            }

            fadeOutToInTarget = minDist / maxDistanceToDoor;
        }

        else
        {
            // A room with no outside doors is lit as fully indoor.
            fadeOutToInTarget = 1;
        }
    }

    void PlayerIndoorCheck()
    {
        currentRoom = RoomController.instance.currentRoom;

        isIndoor = currentRoom != null;
    }

    public float GetDarkness()
    {
        // Unity's bool conversion treats both an unassigned and a destroyed source as false.
        if (sourceClosest)
        {
            return 1 - fadeOutToInProgress;
        }

        else
        {
            return fadeOutToInProgress;
        }
    }
}

/// <summary>
/// Holds the LightingSetting used as the fade destination near this source.
/// </summary>
public class LightSource : MonoBehaviour
{
    public LightingSetting lightingSetting;
}
