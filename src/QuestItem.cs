using UnityEngine;

public class QuestItem : MonoBehaviour { // check if part of quest item for MapQuestPoint

    bool used;

    public MapQuestPoint.Type type;

    public void Use()
    {
        used = true;
        SingletonMonoBehaviour<RoomController>.instance.QuestItemUsed(this);
    }

    public bool IsUsed()
    {
        return used;
    }

    void OnDestroy()
    {
        Use();
    }
}
