/*
 * Entity data on a Unity component: Init copies model id, score and, for models 0 or 1, hp from
 * EntityData, and SetEntityType picks a type from model id ranges.
 */
using UnityEngine;

public class EntityBase : MonoBehaviour
{

    public EnumDefine.EntityType SelfEntityType;//实体类型
    public bool IsMine;//是否我控制的
    public int Id;//唯一标记
    public int ModelId;//模型ID
    public int Width;//View长
    public int Height;//View宽
    public int Score;//分数
    public int Hp;//生命值

    public virtual void Init(EntityData entityData)
    {
        ModelId = entityData.modelId;
        Score = entityData.score;
        if (ModelId == 0 || ModelId == 1)//目前只有0/1建筑物有血量
            Hp = entityData.hp;
    }

    /// <summary>
    /// 设置实体Id
    /// </summary>
    public void SetId(int id)
    {
        Id = id;
    }

    /// <summary>
    /// 设置实体类型
    /// </summary>
    public void SetEntityType(int modelId)
    {
        // ModelId is stored before classification, so it changes even if no type matches and the
        // old type stays. Ranges are tested from the top down, so 25000 fails >=30000 and becomes
        // Car.
        ModelId = modelId;
        //判断实体类型
        if (modelId >= 30000)
            SelfEntityType = EnumDefine.EntityType.Monster;
        else if (modelId >= 20000)
            SelfEntityType = EnumDefine.EntityType.Car;
        else if (modelId >= 10000 || modelId == -1 || modelId==0||modelId==1)
            SelfEntityType = EnumDefine.EntityType.Building;
        else
            Debug.LogError("报错,不属于任何一种实体类型" + modelId);
    }
}
