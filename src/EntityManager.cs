using System.Collections.Generic;
using DorvoTo;
using UnityEngine;

/// <summary>
/// Creates the scene's entities from their model prefabs (Models/&lt;modelName&gt;) and keeps them by id.
/// </summary>
public class EntityManager : MBSingleton<EntityManager>
{
    private Dictionary<int, EntityBase> _entityDic = new Dictionary<int, EntityBase>();
    private Dictionary<int, EntityBase> _removedDic = new Dictionary<int, EntityBase>();

    public EntityManager()
    {
        this.singletonType = SingletonType.PerSceneInstance;
    }

    public EntityBase AddEntityByType(int modelId, Vector3 pos, int id, float rotY, KBEngine.Entity entity = null)
    {
        PlayerData playerData;
        EntityData entityData = null;
        string modelName = null;
        // Players come from the player table, buildings and walls from the entity table.
        if (GameDBConfig.Instance.m_playerDataDic.TryGetValue(modelId, out playerData))
        {
            modelName = playerData.modelName;
        }
        else if (GameDBConfig.Instance.m_entityDataDic.TryGetValue(modelId, out entityData))
        {
            modelName = entityData.modelName;
        }

        GameObject prefab = modelName == null ? null : Resources.Load<GameObject>("Models/" + modelName);
        if (prefab == null)
        {
            Debug.LogError("EntityManager: no model for modelId " + modelId);
            return null;
        }

        // An entity that comes back (reborn) is the one removed before, as a spawn pool gives it back.
        EntityBase entityBase;
        GameObject go;
        if (_removedDic.TryGetValue(id, out entityBase) && entityBase && entityBase.ModelId == modelId)
        {
            go = entityBase.gameObject;
            go.transform.position = pos;
            go.transform.rotation = Quaternion.Euler(0, rotY, 0);
            go.SetActive(true);
        }
        else
        {
            go = Instantiate(prefab, pos, Quaternion.Euler(0, rotY, 0));
            go.name = modelName + "_" + id;
            entityBase = go.GetComponent<EntityBase>();
        }
        _removedDic.Remove(id);
        entityBase.SetId(id);
        entityBase.SetEntityType(modelId);

        PlayerControl playerControl = entityBase as PlayerControl;
        Avatar avatar = entity as Avatar;
        if (playerControl != null && avatar != null)
        {
            playerControl.Init(avatar);
        }
        else if (entityData != null)
        {
            entityBase.Init(entityData);
        }

        // A re-added id only replaces the entry: the tutorial gives its player and its enemy the
        // same id, so the old object is not destroyed here.
        _entityDic[id] = entityBase;
        return entityBase;
    }

    /// <summary>
    /// Hides the entity. The object is kept: its control stays readable, and a re-add of the id takes it back (onReborn).
    /// </summary>
    public bool RemoveEntityById(int id)
    {
        EntityBase entityBase;
        if (!_entityDic.TryGetValue(id, out entityBase))
        {
            return false;
        }
        _entityDic.Remove(id);
        _removedDic[id] = entityBase;
        if (entityBase)
        {
            entityBase.gameObject.SetActive(false);
        }
        return true;
    }
}
