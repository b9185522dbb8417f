/*
 * Drives one player entity in a battle. The local player moves forward every frame and is clamped
 * inside the arena, while remote players are moved toward server-sent positions by simple
 * prediction. Messenger events for swerve, accelerate, game begin and return to main are
 * subscribed in Awake and removed in OnDestroy. Init must receive an Avatar before Update does
 * anything; it builds a PlayerModel from that avatar and from a PlayerData row found by model id.
 * Building hits are broadcast and passed to the avatar, and monster defeats run a knockback tween
 * that restores IsAlive when it ends.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using DorvoTo;
using MobileBaseBattleData;
using UnityEngine.UI;


public class PlayerControl : EntityBase {

	public PlayerModel SelfModel;
	public PlayerHud    SelfPlayerHud;

	public Avatar SelfAvatar;
	public PlayerAnimatorControl SelfAnimatorControl;
	public Transform ChildTransform;
    //新手引导的敌方机器人角色
    public bool IsInTutorise;
	/// <summary>
	/// Time of the last accepted server correction, used to measure the gap between corrections.
	/// </summary>
	float lastTime;
	float currentTime;
	private BuildingControl toGetBuilding;

	/// <summary>
	/// OnTriggerStay re-enters OnTriggerEnter on every physics step, so a repeat of the same
	/// collider is ignored. Only back-to-back repeats are caught.
	/// </summary>
	private Collider lastCollider;
	private int _destroyedBuildingCount = 0;
	void Awake(){
		NormalSingleton<Messenger>.Instance.AddEventListener<int>("PlayerSwerve", PlayerSwerve);
		NormalSingleton<Messenger>.Instance.AddEventListener("ReqAccelerate", ReqAccelerate);
		NormalSingleton<Messenger>.Instance.AddEventListener ("GAME_BEGIN",OnGameOn);
		NormalSingleton<Messenger>.Instance.AddEventListener ("BACK_TO_MAIN_SCENE",OnMainPlayerReEnterWorld);
		// Fetched in Awake so that Start, which runs later, can read the animator's transform.
		SelfAnimatorControl = GetComponent<PlayerAnimatorControl>();

	}

	void Start()
	{
		ChildTransform = this.SelfAnimatorControl.SelfAnimator.transform;
	}
	private void OnTriggerEnter(Collider collider) {
        if(!isActiveAndEnabled)
        {
            return;
        }
        if (collider == lastCollider)
        {
            return;
        }
        lastCollider = collider;
        toGetBuilding = collider.transform.GetComponent<BuildingControl>();

		if (null != toGetBuilding) {
			// 摧毁一个建筑
			NormalSingleton<Messenger>.Instance.BroadCastEventMsg<BuildingControl> ("BuildingDestroyByPlayerHit",toGetBuilding);
			// The destruction broadcast above is sent even when no avatar is bound; only the
			// collision request needs one.
			if (SelfAvatar == null) {
				return;
			}

			// Only the owning client or a robot reports the collision, so a building is not
			// reported by every client that sees the hit.
			if (IsMine) {
                if(SelfEntityType.Equals(EnumDefine.EntityType.Car))
                {
                    // The counter only advances for cars. The 10th, 20th and later buildings
                    // trigger the warning, and the counter is reset to 0 each time.
                    if (++_destroyedBuildingCount % 10 == 0)
                    {
                        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("showCarDestroyedTooManyWarningMsg");
                        _destroyedBuildingCount = 0;
                    }
                }
				SelfAvatar.reqCheckCollision (SelfAvatar.id, toGetBuilding.SelfModel.SelfMapId,toGetBuilding.SelfModel.SelfBuildingIndex);
            } else if (SelfAvatar.isRobot) {
                SelfAvatar.reqCheckCollision (SelfAvatar.id, toGetBuilding.SelfModel.SelfMapId,toGetBuilding.SelfModel.SelfBuildingIndex);
            }
        }
		else if(collider.tag == "Mesh")
        {

            // A "Mesh" object without BuildingControl is destroyed only locally with effects.
            // Deactivating it stops it from triggering again.
            Vector3 position = collider.transform.position;
            ParticleManager.Instance.PlayBuildingDestroyEffect(0, 0, position);
            ParticleManager.Instance.PlayRuinEffect(position);
            ParticleManager.Instance.PlayExplosionEffect(EnumDefine.EntityType.Building, position);
            collider.gameObject.SetActive(false);

        }
    }

	private void OnTriggerStay(Collider collider) {
		// Touching a wall backs the player off and turns it around, then the ordinary hit handling
		// still runs.
		if (collider.tag.Equals ("Wall")) {
			Swivel ();
		}
        OnTriggerEnter(collider);
    }

	void OnDestroy(){
		NormalSingleton<Messenger>.Instance.RemoveEventListener<int>("PlayerSwerve", PlayerSwerve);
		NormalSingleton<Messenger>.Instance.RemoveEventListener("ReqAccelerate", ReqAccelerate);
		NormalSingleton<Messenger>.Instance.RemoveEventListener ("GAME_BEGIN",OnGameOn);
		NormalSingleton<Messenger>.Instance.RemoveEventListener ("BACK_TO_MAIN_SCENE",OnMainPlayerReEnterWorld);

		// Without a finished Init no HUD was created, so there is nothing to destroy.
		if (init == false) {
			return;
		}

        if (SelfPlayerHud) {
			GameObject.Destroy(SelfPlayerHud.gameObject);
		}
	}

	public void Init(Avatar avatar)
	{
		SelfModel = new PlayerModel ();
		SelfAvatar = avatar;
		// The dictionary indexer throws if the avatar's modelId has no PlayerData row.
		PlayerData playerData = GameDBConfig.Instance.m_playerDataDic[SelfAvatar.modelId];

        // InitProperty divides speed by 100; for example, an avatar speed of 500 becomes 5 units
        // per second.
        SelfModel.InitProperty(GetComponentInChildren<Renderer>().material, SelfAvatar.Speed, SelfAvatar.Hp, SelfAvatar.Score, playerData.accelerateCoolTime, playerData.accelerateContinueTime);
        // Captured only on the first Init, so a later re-init keeps the base speed that the
        // tutorial boost restores to.
        if (Mathf.Approximately(OrignalSpeed, 0))
        {
            OrignalSpeed = SelfModel.Speed;
        }

        CreatePlayerHud();

        // If the game has already begun, the move animation starts here; otherwise OnGameOn starts
        // it.
        if(SelfAnimatorControl && IsGameOn)
        {
            SelfAnimatorControl.PlayMoveAnimation(SelfEntityType);
        }

		init = true;
	}

    /// <summary>
    /// 玩家加速特效
    /// </summary>
    public void PlayerAccelerating()  
    {
        

    }

    public void SetPlayerNickName(string name)
    {
        SelfModel.Name = name;
        // The HUD must exist already, which means Init or CreatePlayerHud has to run first.
        SelfPlayerHud.PlayerNameText.Text = name;
    }

    public void CreatePlayerHud()
    {
        SelfPlayerHud = PlayerHudManager.Instance.CreateOrGetPlayerHUD(this);
    }

    private void RemovePlayerHud()
    {
        if (SelfPlayerHud && PlayerHudManager.Instance)
        {
            PlayerHudManager.Instance.DisposePlayerHUD(SelfPlayerHud);
        }

    }

    public void SetDesTransformInfo(Vector3 desPos, Vector3 desDirection)
    {
        // 主玩家不接受服务器矫正
        if (IsMine || IsAlive == false)
        {
            return;
        }
        // Server corrections are applied only to remote, living players.
        currentTime = Time.time;

        tempDeltaTime = currentTime - lastTime;
        // A correction less than 0.01 s after the last accepted one is dropped without moving
        // lastTime. For example, 1.000 after 0.995 gives 0.005 and is skipped.
        if (tempDeltaTime < 0.01f)
        {
            return;
        }
        deltaTimeFromLastReceive = tempDeltaTime;
        lastTime = currentTime;
        // Height is zeroed, so prediction works only on the ground plane.
        currentPos = new Vector3(desPos.x, 0, desPos.z);


        // A new rotation tween starts only when the heading actually changed.
        if (!desDirection.Equals(currentRot))
        {
            transform.DORotate(desDirection, 0.25f);
            currentRot = desDirection;
        }

        PredictPos();
    }

	private void ReqAccelerate()
	{
        // In the tutorial the boost is local: speed is set to 5 and then restored to OrignalSpeed
        // after AccelerateContinueTime seconds, with no server request.
        if (IsInTutorise)
        {
            if (IsSelfControl)
            {
                OnPlayerAccelerate();
                SelfModel.Speed = 5;
                DOVirtual.DelayedCall(SelfModel.AccelerateContinueTime, () => { SelfModel.Speed = OrignalSpeed; });
                
            }
            return;
        }
		
		if (IsMine == false || IsAlive == false)
		{
			return;
		}
		
		SelfAvatar.reqAccelerate ();
	}

    public void OnPlayerAccelerate()
    {
        if (SelfModel != null && IsAlive)
        {
            ParticleManager.Instance.PlayAccelerateEffect(SelfEntityType, transform, SelfModel.AccelerateContinueTime);
            if (IsMine)
            {
                // Only the local player broadcasts the cooldown and duration.
                NormalSingleton<Messenger>.Instance.BroadCastEventMsg<int, int>("PlayerAccelerating", SelfModel.AccelerateCoolTime, SelfModel.AccelerateContinueTime);
            }
        }
    }

    private Sequence _lastForceMovSeq;

    /// <summary>
    /// Knockback animation. Any previous sequence is killed, and height and child offset are reset
    /// so the hops start from the ground.
    /// </summary>
    private void PlayForceMovTween(Vector3 direction)
    {
        if (_lastForceMovSeq != null)
        {
            _lastForceMovSeq.Kill();
        }
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        ChildTransform.localPosition = Vector3.zero;
        Vector3 finalDirection = new Vector3(direction.x, 0, direction.z);

    
        // The path runs 1.16, 2.3, 2.6, 2.8, 2.9 and 3 units along the direction. It hops 0.6, 0.4
        // and 0.2 high between landings, so it bounces lower each time across 1.04 s of moves.
        Vector3 newPos = transform.position + finalDirection * 1.16f + new Vector3(0, 0.6f, 0);
        Vector3 newPos2 = transform.position + finalDirection * 2.3f;
        Vector3 newPos3 = transform.position + finalDirection * 2.6f + new Vector3(0, 0.4f, 0);
        Vector3 newPos4 = transform.position + finalDirection * 2.8f;
        Vector3 newPos5 = transform.position + finalDirection * 2.9f + new Vector3(0, 0.2f, 0);
        Vector3 newPos6 = transform.position + finalDirection * 3f;

        // The callbacks at 0.48 s and 0.80 s match the landings at 2.3 and 2.8 units, and the dust
        // scale shrinks from 1 to 0.5 to 0.3.
        _lastForceMovSeq = DOTween.Sequence().Append(transform.DOLocalMove(newPos, 0.24f)).Append(transform.DOLocalMove(newPos2, 0.24f))
            .Append(transform.DOLocalMove(newPos3, 0.14f)).Append(transform.DOLocalMove(newPos4, 0.18f)).Append(transform.DOLocalMove(newPos5, 0.14f))
            .Append(transform.DOLocalMove(newPos6, 0.1f)).InsertCallback(0.48f, () =>
            {
                ParticleManager.Instance.PlayMonsterFallEffect(SelfPosition,1f);
            }).InsertCallback(0.80f, () =>
            {
                ParticleManager.Instance.PlayMonsterFallEffect(SelfPosition,0.5f);

            }).InsertCallback(1.1f, () =>
            {
                ParticleManager.Instance.PlayMonsterFallEffect(SelfPosition,0.3f);

            })
            .OnComplete(() =>
        {
            // After the moves the player stays transparent for 0.5 s. Then hurt blinking stops
            // outside the tutorial, IsAlive returns, and the position is flattened again.
            SelfAnimatorControl.PlayAnimation(true);
            ShowTransParentState(true);
            DOVirtual.DelayedCall(0.5f, () =>
            {
                if (!CustomDefine.IsInTutorial)
                {
                    ShowHurtState(false);
                }
                ShowTransParentState(false);
                IsAlive = true;
                SelfPosition = new Vector3(SelfPosition.x, 0, SelfPosition.z);
                ChildTransform.localPosition = Vector3.zero;
            });
        });
    }

	/// <summary>
	/// 玩家被怪物击败后强制移动
	/// </summary>
	/// <param name="destPos">来源方向的坐标</param>
	public void ForceMov(Vector3 destPos)
	{
		// Clearing IsAlive stops Update movement, swerves, forced turns and server corrections
		// until the tween revives the player.
		IsAlive = false;
        if (!CustomDefine.IsInTutorial)
        {
            ShowHurtState(true);
        }
		SelfAnimatorControl.PlayAnimation (false);
        // A forced turn still running would revive the player mid-knockback.
        if (_lastRotateSeq != null)
        {
            _lastRotateSeq.Kill();
        }

		// This points from the player toward destPos. If the two coincide, Normalize yields zero,
		// and the player hops in place.
		Vector3 direction = Vector3.Normalize (destPos - SelfPosition);

		ParticleManager.Instance.PlayExplosionEffect(EnumDefine.EntityType.Monster,SelfPosition);

        if (SelfEntityType.Equals(EnumDefine.EntityType.Monster))
        {
            // The sound plays only when this entity is a monster type.
            HQAudioPlayer.Instance.PlaySoundById(10005,null);
        }

        PlayForceMovTween(direction);
	}

    /// <summary>
    /// 透明显示，在之前无敌状态下
    /// </summary>
    /// <param name="bIsShow"></param>
    public void ShowTransParentState(bool bIsShow)
    {
        SelfModel.Material.shader = MBSingleton<ShaderManager>.Instance.ChangeShader(
            bIsShow ? ShaderManager.ShaderType.PlayerTransparent : ShaderManager.ShaderType.Standard);
    }

    private bool bIsHurt;
    /// <summary>
    /// Setting the flag to true starts a blink loop; setting it to false lets the loop end at its
    /// next tick.
    /// </summary>
    public void ShowHurtState(bool bIsShow)
    {
        if(bIsShow)
        {
            bIsHurt = true;
            BeginShowHurt(true);
        }
        else
        {
            bIsHurt = false;
        }
        
    }

    /// <summary>
    /// Every 0.2 s the material alternates red and white while bIsHurt is set. Once the flag
    /// clears, the next tick paints white and the chain stops.
    /// </summary>
    private void BeginShowHurt(bool hurtState)
    {

        if (bIsHurt)
        {
            DOVirtual.DelayedCall(0.2f, () =>
            {
                BeginShowHurt(!hurtState);
            });
            SelfModel.Material.color = hurtState ? CustomDefine.Hurt_Red : CustomDefine.Game_White;
        }
        else
        {
            SelfModel.Material.color = CustomDefine.Game_White;
            return;
        }
    }
    /// <summary>
    /// 强制旋转
    /// </summary>
    /// <param name="direction">左 < 0,右 > 0</param>
    private float _curRot;
    private Sequence _lastRotateSeq;
    /// <summary>
    /// Turns 90° per unit of direction, so 2 gives 180°. For example, 270 + 90 = 360 and % 360
    /// gives 0. From 0 with −1 the result is −90, because C# % keeps the sign. IsAlive stays false
    /// for the 0.25 s turn and returns when the sequence completes.
    /// </summary>
    public void forceRotate(int direction)
	{
        if (!IsAlive)
        {
            return;
        }
        if (CustomDefine.IsInTutorial)
        {
            // In the tutorial the heading is re-read from the transform, truncated to whole
            // degrees, instead of being accumulated.
            _curRot = (int)transform.rotation.eulerAngles.y;
        }
        _curRot += (90 * direction);
		_curRot %= 360;
        //重新设置alive
        transform.DORotate(_curRot * Vector3.up, 0.25f);
        IsAlive = false;
        _lastRotateSeq = DOTween.Sequence().Append(transform.DORotate(_curRot * Vector3.up, 0.25f)).OnComplete(() =>
        {
            IsAlive = true;

        });
		
      
    }

	public void PlayerSwerve(int direction)
	{
		// Only a living, locally owned and self-controlled player swerves. Unlike forceRotate, it
		// does not lock IsAlive during the turn.
		if (IsMine == false || IsAlive == false || !IsSelfControl)
		{
			return;
		}
        if (CustomDefine.IsInTutorial)
        {
            _curRot = (int)transform.rotation.eulerAngles.y;
        }
        _curRot += (90 * direction);
	    _curRot %= 360;
		transform.DORotate(Vector3.up * _curRot, 0.25f);
    }
	/// <summary>
	/// 玩家重进世界
	/// </summary>
	private void OnMainPlayerReEnterWorld()
	{
		if (IsMine) {
			SelfAvatar.onBackToMain ();
		}
	}
	/// <summary>
	/// 游戏开始
	/// </summary>
	private void OnGameOn()
	{
		IsGameOn = true;
		
		if (IsAlive && SelfAnimatorControl)
		{
			 SelfAnimatorControl.PlayMoveAnimation (SelfEntityType);
		}
	}

	public float OrignalSpeed;

	/// <summary>
	/// 容错处理
	/// </summary>
	private void Swivel()
	{
		// Steps back 0.5 units along the facing direction before the 180° turn, so the player
		// leaves the wall.
		transform.position -= 0.5f*transform.forward;
        forceRotate (2);
	}

	public Vector3 SelfPosition
	{
		get
		{
			return this.transform.position;
		}
		set
		{
			transform.position = value;
		}
	}
	private float dist;
	private float predictSpeed;
    private float _distance;
    private Vector3 _direction;
    private Vector3 _targetPos;

    void Update()
	{
		if (init == false || IsGameOn ==false)
		{
			return;
		}

		if (IsAlive)
		{
			if (IsMine)
			{
				// The local player moves along its own forward at Speed units per second. A remote
				// player moves along the predicted direction instead.
				transform.Translate(Vector3.forward * SelfModel.Speed * Time.deltaTime);
                PreventSelfOutsideWall();
			}else
			{
				SelfPosition +=  predictDirection * predictSpeed * Time.deltaTime;
			}
		}
	}

    Vector3 targetPos;

    /// <summary>
    /// 玩家朝四个方向移动时,主控角色不自动移出地图
    /// </summary>
    private void PreventSelfOutsideWall()
    {

        if (IsInTutorise)
        {
            return;
        }
        // Any axis that passes 29 on x or 19 on z is pulled back to 28 or 18 with the same sign.
        // For example, x = 29.3 becomes 28.
        targetPos = transform.position;
        if (targetPos.x > 29f)
        {
            targetPos.x = 28;
        }
        else if (targetPos.x < -29f)
        {
            targetPos.x = -28;
        }

        if (targetPos.z > 19f)
        {
            targetPos.z = 18;
        }
        else if (targetPos.z < -19f)
        {
            targetPos.z = -18;
        }

        transform.position = targetPos;
    }

    public void OnRandomRotateOnHit()
    {
        // Values above 0.5 turn right, and all others turn left.
        forceRotate((UnityEngine.Random.Range(0f, 1f) > 0.5f ? 1 : -1));
    }
    private Vector3 _lastSendDirection = Vector3.zero;
    void FixedUpdate()
    {
        if (IsMine)
        {
            if (SelfAvatar != null)
            {
                // The reported position is 0.5 units ahead of the transform along its forward.
                SelfAvatar.position = transform.position + 0.5f * transform.forward;

                // The direction is written only when the Euler angles change, not on every physics
                // step.
                if(_lastSendDirection != transform.rotation.eulerAngles)
                {
                    SelfAvatar.direction = transform.rotation.eulerAngles;
                    _lastSendDirection = SelfAvatar.direction;
                }

            }

        }
    }

    void OnEnable()
	{
        // Enabling revives the entity, while disabling removes its HUD and clears IsMine. A
        // re-enabled object therefore acts as remote until IsMine is set again.
        IsAlive = true;
	}

    void OnDisable()
    {
        RemovePlayerHud();
        IsAlive = false;
        IsMine = false;
    }

    public void SetOriginalInfo(Vector3 orignalPos,Vector3 originalRot)
    {
        // Seeds the correction clock, so the first SetDesTransformInfo measures its gap from spawn
        // time.
        forePos = lastPos = orignalPos;
        foreRot = lastRot = originalRot;
        currentTime = lastTime = Time.time;
        transform.position = orignalPos;
        transform.rotation = Quaternion.Euler(originalRot);
        // Turns outside the tutorial add to _curRot, so it starts from the spawn heading.
        _curRot = originalRot.y;
        Debug.Log("originalrot is"+originalRot);
    }

    const float DelayTimeThreshold = 0.5f;
	/// <summary>
	/// This is compared with a squared distance, so it means a distance of about 0.71 units.
	/// </summary>
	const float DelayPosThreshold = 0.5f;

	public bool IsAlive = true;
    public bool IsSelfControl = true;
	/// <summary>
	/// 玩家是否初始化
	/// </summary>
	public bool init;
	/// <summary>
	/// 游戏是否开始
	/// </summary>
	public bool IsGameOn;
	
	public Vector3 lastPos = Vector3.zero;
	public Vector3 lastRot = Vector3.zero;
	public Vector3 currentPos = Vector3.zero;
	public Vector3 currentRot = Vector3.zero;

	public Vector3 forePos = Vector3.zero;
	public Vector3 foreRot = Vector3.zero;

    Vector3 predictDirection = Vector3.zero;
    List<MonsterPosInfo> monsterPosInfoList = new List<MonsterPosInfo>();
    List<Vector3> _toShowMonsterPosList = new List<Vector3>();
    private float deltaTimeFromLastReceive;
    private float tempDeltaTime;
	/// <summary>
	/// Points the remote player toward the latest server position. If the update arrived within 0.5
	/// s and the squared gap is above 0.5, it snaps; otherwise it keeps moving at model speed. For
	/// example, an offset of (0.6, 0, 0.5) gives 0.61 and snaps, while (0.5, 0, 0) gives 0.25 and
	/// keeps moving. An update older than 0.5 s always snaps.
	/// </summary>
	public void PredictPos()
	{
		lastPos = SelfPosition;

        _deltaDis = currentPos - lastPos;

        predictDirection = this._deltaDis.normalized;

        if (deltaTimeFromLastReceive < DelayTimeThreshold)
        {
            _deltaDisLenSqr = _deltaDis.sqrMagnitude;

            if (_deltaDisLenSqr > DelayPosThreshold)
            {

                PullPos();

            }
            else
            {
                predictSpeed = SelfModel.Speed;
            }
        }
        else
        {
            // 两次数据超出时限时,直接拉取
            PullPos();
        }
	}

	/// <summary>
	/// predictDirection was computed before the snap, so after snapping the player keeps drifting
	/// that way until the next correction.
	/// </summary>
	void PullPos()
	{
		SelfPosition = forePos = currentPos;
		predictSpeed = SelfModel.Speed;
	}


    private float _deltaDisLenSqr;
    private Vector3 _deltaDis = Vector3.zero;
    private void BroadCastDestroyProgressInfo(int areaId)
	{
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg<int>("showDestroyProgress", areaId);
	}
}
/// <summary>
/// One row of player configuration, filled from CSV columns named by CsvTitle. Init looks it up by
/// modelId for the boost timings.
/// </summary>
public class PlayerData : BaseData
{
    // 编号
    [CsvTitle("modelId")]
    public int modelId;
    // 模型名称
    [CsvTitle("modelName")]
    public string modelName;
    // 名称
    [CsvTitle("Name")]
    public string Name;
    // 可活动范围X
    [CsvTitle("rangeX")]
    public float rangeX;
    // 可活动范围Z
    [CsvTitle("rangeZ")]
    public float rangeZ;
    // 击杀得分
    [CsvTitle("score")]
    public float score;
    // 血量
    [CsvTitle("hp")]
    public int hp;
    // 移动速度
    [CsvTitle("speed")]
    public int speed;
    // 加速度
    [CsvTitle("acceleration")]
    public int acceleration;
    // 加速持续时间
    [CsvTitle("accelerateContinueTime")]
    public int accelerateContinueTime;
    // 加速冷却时间
    [CsvTitle("accelerateCoolTime")]
    public int accelerateCoolTime;
    // 价格
    [CsvTitle("price")]
    public int price;
    // 队伍类型
    [CsvTitle("teamType")]
    public int teamType;

    [CsvTitle("arrowIcon")]
    public string arrowIcon;

    public override DataType dataType
    {
        get { return DataType.PlayerData; }
    }

    public override void InitData()
    {
        base.InitData();
    }
}
/// <summary>
/// Runtime copy of a player's values. InitProperty stores speed divided by 100, so a value of 250
/// becomes 2.5.
/// </summary>
public class PlayerModel 
{
	public string Name;
	public float Speed;
	public Int32 Hp;
	public Int32 Score;
	public Material Material;
	public int AccelerateCoolTime;
	public int AccelerateContinueTime;

    public PlayerModel()
    {
		
    }

    public void InitProperty(Material material, float speed, Int32 hp, Int32 score, int accelerateCoolTime, int accelerateContinueTime)
    {
        Material = material;
        Score = score;
        Speed = speed / 100.0f;
        Hp = hp;
		AccelerateCoolTime = accelerateCoolTime;
		AccelerateContinueTime = accelerateContinueTime;
    }
}
