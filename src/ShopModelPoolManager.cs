using DorvoTo;
using UnityEngine;

/// <summary>
/// Display copies of the player models for the shop. Only the prefab's Model child is copied, so a
/// shop model has no PlayerControl or collider and does not act.
/// </summary>
public class ShopModelPoolManager : MBSingleton<ShopModelPoolManager>
{
    public ShopModelPoolManager()
    {
        this.singletonType = SingletonType.PerSceneInstance;
    }

    public Transform SpawnShopModel(string modelName, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>("Models/" + modelName);
        Transform model = prefab ? prefab.transform.Find("Model") : null;
        if (!model)
        {
            Debug.LogWarning("ShopModelPoolManager: no model " + modelName);
            return null;
        }
        Transform shopModel = Instantiate(model, parent);
        shopModel.name = modelName;
        return shopModel;
    }

    public Transform SpawnShopModel(Transform model, Transform parent)
    {
        if (!model)
        {
            Debug.LogWarning("ShopModelPoolManager: no model to copy");
            return null;
        }
        Transform shopModel = Instantiate(model, parent);
        shopModel.name = model.name;
        return shopModel;
    }

    public void DespawnShopModel(Transform model, Transform parent)
    {
        if (model)
        {
            Destroy(model.gameObject);
        }
    }
}
