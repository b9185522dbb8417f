/*
 * Creates a building's model and, when a HUD prefab is assigned, one HUD instance. It then ties
 * that HUD's lifetime and visibility to the building: Init builds both, map data is written into
 * the model, and enable, disable and destroy are mirrored onto the HUD.
 */
using DG.Tweening;
using EnumDefine;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class BuildingControl : EntityBase
{
	public BuildingModel SelfModel;
	public BuildingHud HudIns;
	public BuildingHud SelfHud;

	private bool _init;

	/// <summary>
	/// Call after Init, which replaces SelfModel and so drops anything written earlier.
	/// </summary>
	public void SetSelfInfoOnCreateMap(int mapId, int buildingIndex, int people, int fire)
	{
		this.SelfModel.SelfMapId = mapId;
		this.SelfModel.SelfBuildingIndex = buildingIndex;
		this.SelfModel.ContainsPeople = people;
		this.SelfModel.DestroyFire = fire;
	}
	public override void Init(EntityData entityData)
	{
		base.Init(entityData);
		SelfModel = new BuildingModel();
		SelfModel.Hp = Hp;

		if (HudIns && !SelfHud)
		{
			SelfHud = GameObject.Instantiate(HudIns.gameObject).GetComponent<BuildingHud>();
			SelfHud.Init(this);
			SelfHud.gameObject.SetActive(true);
		}
		_init = true;
	}
	void OnDestroy()
	{
		if (!_init)
			return;
		// The HUD lives under UIRoot, outside this object.
		if (SelfHud)
			Destroy(SelfHud.gameObject);
    }
    private void OnEnable()
    {
        if (SelfHud)
            SelfHud.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        if (SelfHud)
            SelfHud.gameObject.SetActive(false);
    }
}
