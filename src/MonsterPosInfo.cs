/*
 * Pairs a monster model id with a world position, both set by the constructor.
 */
using UnityEngine;

public class MonsterPosInfo
{
    public int MonsterModelId;
    public Vector3 MonsterPos;

    public MonsterPosInfo(int monsterModelId, Vector3 monsterPos)
    {
        this.MonsterModelId = monsterModelId;
        this.MonsterPos = monsterPos;
    }
}
