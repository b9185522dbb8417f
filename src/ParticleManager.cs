/*
 * Caches the effect prefabs of the ParticalPool spawn pool in a list indexed by EffectType. It
 * offers one method per game event, which picks an effect, sometimes plays a sound by id, offsets
 * or scales it, and hands it to DoEffect. DoEffect places the spawned transform and, for a
 * positive delay, schedules its return to the pool with a DOTween delayed call. Awake must run
 * before any Play method, since every one of them reads the pool and the list it fills. Ruin
 * debris is passed a negative delay and so gets no timed despawn.
 */
using DG.Tweening;
using EnumDefine;
using DorvoTo;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MBSingleton<ParticleManager>
{
    private Camera _uiCamera;
    private Camera _worldCamera;

    /// <summary>
    /// Each value's ordinal is an index into _effectList, so the order here must match the order of
    /// the Add calls in Awake; inserting a value in the middle would shift every later effect.
    /// </summary>
    public enum EffectType
    {
        chebaoza,      //车爆炸
        guaishoubaoza,  //怪兽爆炸
        loubaoza,    //楼爆炸
        qichejiashu,   //汽车加速
        guaishoujiasu, //怪兽加速
        xiaoren_hong,//小人出来

        xiaoren_huang,//小人出来
        xiaoren_lan,//小人出来
        xiaoren_lv,//小人出来
        xiaoren_qing,//小人出来
        huo,    //飞火出来
        fragments01, //残骸1
        fragments02,   //残骸2
        fragments03,//残骸3

        baoza,//爆炸
        effect_chengtu,
    }

    private const string Pool_Name = "ParticalPool";
    private SpawnPool _particlePool;

    private const string chebaoza = "chebaoza";
    private const string guaishoubaoza = "guaishoubaoza";
    private const string loubaoza = "loubaoza";
    private const string qichejiashu = "qichejiashu";
    private const string guaishoujiasu = "guaishoujiasu";

    private const string effect_chengtu = "effect_chengtu";

    private const string xiaoren_hong = "xiaoren_hong";
    private const string xiaoren_huang = "xiaoren_huang";
    private const string xiaoren_lan = "xiaoren_lan";
    private const string xiaoren_lv = "xiaoren_lv";
    private const string xiaoren_qing = "xiaoren_qing";

    private const string huo = "huo";

    private const string fragments_1 = "fragments_1";
    private const string fragments_2 = "fragments_2";
    private const string fragments_3 = "fragments_3";

    private const string baoza = "baoza";

    private Transform _chebaoza;
    private Transform _guaishoubaoza;
    private Transform _loubaoza;
    private Transform _qichejiashu;
    private Transform _guaishoujiasu;

    private Transform _xiaoren_hong;
    private Transform _xiaoren_huang;
    private Transform _xiaoren_lan;
    private Transform _xiaoren_lv;
    private Transform _xiaoren_qing;

    private Transform _huo;

    private Transform _fragments_1;
    private Transform _fragments_2;
    private Transform _fragments_3;

    private Transform _baoza;

    private Transform _effect_chengtu;

    private List<Transform> _effectList = new List<Transform>();

    private ParticleManager()
    {
        singletonType = SingletonType.PerSceneInstance;
    }

    void Awake()
    {
        // When this lookup yields null, Awake stops and neither the cameras nor any prefab is
        // cached, so _effectList stays empty.
        _particlePool = PoolManager.Pools[Pool_Name];
        if (_particlePool == null)
            return;

        _uiCamera = UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle).Camera2d;
        _worldCamera = UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle).Camera3d;

        // Each prefab is fetched by the key it is registered under in the pool; the key strings
        // live in the constants above.
        _chebaoza = _particlePool.prefabs[chebaoza];
        _guaishoubaoza = _particlePool.prefabs[guaishoubaoza];
        _loubaoza = _particlePool.prefabs[loubaoza];
        _qichejiashu = _particlePool.prefabs[qichejiashu];
        _guaishoujiasu = _particlePool.prefabs[guaishoujiasu];

        _xiaoren_hong = _particlePool.prefabs[xiaoren_hong];
        _xiaoren_huang = _particlePool.prefabs[xiaoren_huang];
        _xiaoren_lan = _particlePool.prefabs[xiaoren_lan];
        _xiaoren_lv = _particlePool.prefabs[xiaoren_lv];
        _xiaoren_qing = _particlePool.prefabs[xiaoren_qing];

        _huo = _particlePool.prefabs[huo];

        _fragments_1 = _particlePool.prefabs[fragments_1];
        _fragments_2 = _particlePool.prefabs[fragments_2];
        _fragments_3 = _particlePool.prefabs[fragments_3];

        _baoza = _particlePool.prefabs[baoza];

        _effect_chengtu = _particlePool.prefabs[effect_chengtu];

        // Added in EffectType order, so (int)EffectType.huo, which is 10, picks _huo.
        _effectList.Add(_chebaoza);
        _effectList.Add(_guaishoubaoza);
        _effectList.Add(_loubaoza);
        _effectList.Add(_qichejiashu);
        _effectList.Add(_guaishoujiasu);
        _effectList.Add(_xiaoren_hong);
        _effectList.Add(_xiaoren_huang);
        _effectList.Add(_xiaoren_lan);
        _effectList.Add(_xiaoren_lv);
        _effectList.Add(_xiaoren_qing);
        _effectList.Add(_huo);
        _effectList.Add(_fragments_1);
        _effectList.Add(_fragments_2);
        _effectList.Add(_fragments_3);
        _effectList.Add(_baoza);
        _effectList.Add(_effect_chengtu);
    }

    #region 加速特效
    /// <summary>
    /// 加速特效
    /// </summary>
    public void PlayAccelerateEffect(EntityType entityType, Transform parenTransform, int continueTime)
    {
        Transform toPlayTran = null;
        Vector3 truePosition = Vector3.zero;
        // Only Car and Monster spawn an effect, parented to the given transform; only the car's is
        // placed one unit forward. continueTime becomes the despawn delay, so zero or less leaves
        // the effect spawned.
        switch (entityType)
        {
            case EntityType.Car:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.qichejiashu], parenTransform);
                HQAudioPlayer.Instance.PlaySoundById(10006, null);
                truePosition = Vector3.forward;
                break;
            case EntityType.Monster:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.guaishoujiasu], parenTransform);
                HQAudioPlayer.Instance.PlaySoundById(10007, null);
                break;
        }

        //计算贴图特效缩放值
        BoxCollider c = parenTransform.GetComponent<BoxCollider>();
        // Uses the collider's largest local size, so a 2 x 1 x 4 box scales the effect by 4 on
        // every axis; the parent must carry a BoxCollider.
        float scaleValue = Mathf.Max(c.size.x, c.size.y, c.size.z);
        toPlayTran.localScale = Vector3.one * scaleValue;

        // The position is local: the car's effect one unit ahead, the monster's at the parent's origin.
        DoEffect(toPlayTran, truePosition, Vector3.zero, continueTime);
    }
    #endregion

    #region 播放爆炸特效

    /// <summary>
    /// 额外播放爆炸看特效
    /// </summary>
    /// <param name="entityType"></param>
    /// <param name="position"></param>
    public void PlayExtraExplosionEffect(EntityType entityType, Vector3 position)
    {
        Transform toPlayTran = null;

        // Only buildings get this extra effect, raised half a unit. Car, Monster and
        // CenterBuilding return early, and any other type reaches DoEffect with null, which does
        // nothing.
        switch (entityType)
        {
            case EntityType.Car:
                return;
            case EntityType.Monster:
                return;
            case EntityType.Building:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.loubaoza]);
                position += Vector3.up * .5f;
                break;
            case EntityType.CenterBuilding:
                return;
        }

        DoEffect(toPlayTran, position, Vector3.zero, 1.5f);
    }

    /// <summary>
    /// 播放爆炸特效
    /// </summary>
    /// <param name="entityType"></param>
    /// <param name="position"></param>
    public void PlayExplosionEffect(EntityType entityType, Vector3 position)
    {
        Transform toPlayTran = null;

        // Cars and monsters are lifted one unit, while buildings and centre buildings play at the
        // given point. An unlisted type leaves toPlayTran null, so nothing shows.
        switch (entityType)
        {
            case EntityType.Car:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.chebaoza]);
                HQAudioPlayer.Instance.PlaySoundById(10004, null);
                position += Vector3.up;
                break;
            case EntityType.Monster:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.guaishoubaoza]);
                position += Vector3.up;
                break;
            case EntityType.Building:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.baoza]);
                HQAudioPlayer.Instance.PlaySoundById(10003, null);
                break;
            case EntityType.CenterBuilding:
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.loubaoza]);
                HQAudioPlayer.Instance.PlaySoundById(10003, null);
                break;
        }

        DoEffect(toPlayTran, position, Vector3.zero, 1.5f);
    }

    int getRandomXiaoRenType()
    {
        // Random.Range with ints excludes its maximum, hence the +1: this yields 5 to 9, one of
        // the five xiaoren entries.
        return UnityEngine.Random.Range((int)EffectType.xiaoren_hong, (int)EffectType.xiaoren_qing + 1);
    }

    int getRandomRuinType()
    {
        // Same rule, yielding 11 to 13, one of the three fragment entries.
        return UnityEngine.Random.Range((int)EffectType.fragments01, (int)EffectType.fragments03 + 1);
    }

    /// <summary>
    /// 播放行人和火的砸死表现
    /// </summary>
    /// <param name="peopleCount"></param>
    /// <param name="fireCount"></param>
    /// <param name="position"></param>
    public void PlayBuildingDestroyEffect(int peopleCount, int fireCount, Vector3 position)
    {
        Transform toPlayTran = null;

        // Zero or negative counts spawn nothing. Each person gets a random xiaoren effect turned
        // to a whole-degree yaw from 0 to 359.
        if (peopleCount > 0)
        {
            for (int i = 0; i < peopleCount; i++)
            {
                toPlayTran = _particlePool.Spawn(_effectList[getRandomXiaoRenType()]);
                DoEffect(toPlayTran, position, new Vector3(0, UnityEngine.Random.Range(0, 360), 0), 1.5f);
            }
        }
        if (fireCount > 0)
        {
            for (int i = 0; i < fireCount; i++)
            {
                toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.huo]);
                // Each fire is scattered up to one unit along x and z from the given point, all at
                // the same height.
                DoEffect(toPlayTran, position + new Vector3(UnityEngine.Random.Range(0f, 1f), 0, UnityEngine.Random.Range(0f, 1f)), Vector3.zero, 1.5f);
            }
        }
    }

    public void PlayMonsterFallEffect(Vector3 position,float scaleValue)
    {
        Transform toPlayTran = null;
        // Scaled uniformly by scaleValue and returned to the pool after 2 seconds.
        toPlayTran = _particlePool.Spawn(_effectList[(int)EffectType.effect_chengtu]);
        toPlayTran.localScale = Vector3.one * scaleValue;
        DoEffect(toPlayTran, position, Vector3.zero, 2f);
    }

    /// <summary>
    /// 清除车残骸
    /// </summary>
    /// <param name="position"></param>
    public void PlayRuinEffect(Vector3 position)
    {
        Transform toPlayTran = null;

       toPlayTran = _particlePool.Spawn(_effectList[getRandomRuinType()]);
       // A negative delay makes DoEffect skip the timed despawn, so the debris is not returned to
       // the pool here.
       DoEffect(toPlayTran, position, Vector3.zero, -1f);
    }

    #endregion

    /// <summary>
    /// 内部方法
    /// </summary>
    /// <param name="toPlayEffectTrans"></param>
    /// <param name="truePosition"></param>
    /// <param name="trueRotation"></param>
    public void DoEffect(Transform toPlayEffectTrans, Vector3 truePosition, Vector3 trueRotation, float despawnDelayTime)
    {
        // Null is ignored, which is how unhandled entity types end silently. Position and rotation
        // are set as local values, so they are relative to the effect's parent.
        if (null != toPlayEffectTrans)
        {
            toPlayEffectTrans.localPosition = truePosition;
            toPlayEffectTrans.localRotation = Quaternion.Euler(trueRotation);

            if (despawnDelayTime > 0)
            {
                // The final true makes DOTween ignore time scale, so the despawn fires after real
                // seconds even when the game is paused or slowed.
                DOVirtual.DelayedCall(despawnDelayTime, () => {

                    _particlePool.Despawn(toPlayEffectTrans);

                }, true);
            }
        }
    }
}
