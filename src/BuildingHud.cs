/*
 * Floats a health bar over a building on the UI canvas. Init takes the building's control and the
 * UIRoot cameras. After that, Update projects the building into UI space every frame, while a
 * repeating UpdateHp call, first run three seconds after Init, redraws the life images whenever Hp
 * changes. The HUD destroys itself on the onGameOver message and unsubscribes when destroyed.
 */
using DG.Tweening;
using EnumDefine;
using DorvoTo;
using UnityEngine;
using UnityEngine.UI;

public class BuildingHud : MonoBehaviour
{
	public UIText PlayerNameText;
	public Transform LifeParent;
	public GameObject[] ImgLifes;

	public Vector3 ScreenOffset = new Vector3(0f, 8.5f, 0f);

	private float _characterControllerHeight;
	private Transform _targetTransform;

	private Renderer _targetRenderer;


	private Vector3 _targetPosition;

	public BuildingModel _selfModel;
	public BuildingControl _selfControl;

	private Camera _uiCamera;
	private Camera _worldCamera;

    //记录血量
    private int _curHp = 10;
    private int _lastHp = 10;

    public Transform _buildingControlTransform;

	public void Init(BuildingControl selfControl)
	{
		_selfControl = selfControl;
		_buildingControlTransform = selfControl.transform;
		_selfModel = selfControl.SelfModel;
		_uiCamera = UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle).Camera2d;
		_worldCamera = UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle).Camera3d;
		transform.SetParent(UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle).hud.transform);

		transform.localScale = Vector3.one;
		transform.rectTransform().anchoredPosition3D = Vector3.zero;
		transform.rectTransform().sizeDelta = new Vector2(240, 200);

        // The world position goes to screen pixels through the 3D camera, then back into the UI
        // camera's world space; z is zeroed so the HUD stays on the canvas plane.
        targetPos = _uiCamera.ScreenToWorldPoint(_worldCamera.WorldToScreenPoint(_buildingControlTransform.position)) + ScreenOffset;
        transform.position = new Vector3(targetPos.x, targetPos.y, 0);

		_posUpdateVelocity = 0.5f;

		InvokeRepeating("UpdateHp", 3, 0.1f);
		NormalSingleton<Messenger>.Instance.AddEventListener<GameResult>("onGameOver", OnGameOver);
	}

	public void OnGameOver(GameResult gameResult)
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		NormalSingleton<Messenger>.Instance.RemoveEventListener<GameResult>("onGameOver", OnGameOver);
	}

	public void UpdateHp()
    {
        if (!_selfControl)
			return;
		_curHp = _selfControl.SelfModel.Hp;
		// _lastHp starts at 10, so nothing redraws until Hp first differs from 10; with Hp 7,
		// images 0 to 6 show and 7 to 9 hide. ImgLifes needs at least ten entries.
		if (_lastHp != _curHp)
		{
            for (int i = 0; i < 10; i++)
            {
                ImgLifes[i].SetActive(i < _curHp);
            }
            _lastHp = _curHp;
		}
	}

	void Update ()
	{
		UpdatePos();
	}

	public void UpdatePos()
	{
		if (_buildingControlTransform == null)
			return;
        targetPos = (Vector2)(_uiCamera.ScreenToWorldPoint(_worldCamera.WorldToScreenPoint(_buildingControlTransform.position)) + ScreenOffset);
		distance = Vector2.Distance(transform.position, targetPos);

		// Jumps of more than 15 units snap at once; otherwise, with the 0.5 set in Init, it closes
		// half the remaining gap each frame, so 10 units away becomes 5.
		if (distance > 15)
		{
			transform.position = targetPos;
			return;
		}
		transform.position = Vector3.Lerp(transform.position, targetPos, _posUpdateVelocity);
	}
    private Vector3 targetPos = Vector3.zero;
    public float _posUpdateVelocity = 0.1f;
	private float distance;
}
