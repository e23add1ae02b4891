/*
 * Drives the player character. Init wires the player to PlayerManager's attribute builder and
 * strategy, sets hit-box layers and tags, and hides the guide arrow. It also builds two hand-bone
 * helper transforms, which LateUpdate then moves to follow Spine weapon bones every frame. InLevel
 * and OutLevel reset the death flag, perk activation and battle record, and start or stop a
 * self-rearming timer for weapon trigger 7. The effect flows load portal effects asynchronously,
 * block input while they run and chain Timer callbacks; the outgoing flow shares eff and m_pos
 * with its animation-complete handler.
 */
using FairyGUI;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
/// <summary>
/// 玩家
/// </summary>
public class Player : Role
{
    #region member
    public Transform suckPoint;//吸东西的点
    
    [SerializeField]
    private Collider2D monsterDetectArea;//判断怪物区域

    /// <summary>
    /// Filled in Init by casting the inherited attribute strategy; experience, HP, MP and room
    /// entry all go through it.
    /// </summary>
    public PlayerAttrStrategy m_PlayeAttrStrategy;  // 玩家属性策略
    public PlayerTagUi Nameplate;                      // 昵称

    public SkeletonAnimation skel;                  // 骨骼动画
    public Transform SpriteTrans;                         // 层级用的子节点
    public Transform SpriteFollowPos;                     // 子节点关联的空物体
    private PlayerManager pm;


    public PerkManager perkM;
    public PlayerInteract m_Interact;
    public WeaponManager weaponManager;
    public GameObject Trail;                             //残影
    public Transform WalkEffHolder;                       // 走路特效的父物体
    [HeaderAttribute("引导方向的节点")]//引导目标特效
    public GameObject m_GuideDir;                   
    /// <summary>
    /// The point two units above the hero where OutLevelEffectsFlow placed the start portal;
    /// OnplayCompleteOut puts the end effect there, and the layer flows also overwrite it.
    /// </summary>
    private Vector3 m_pos;
    /// <summary>
    /// The current portal effect, kept so a later step can destroy it; InLevelEffectsFlow swaps it
    /// for the end effect, and OnplayCompleteOut destroys the one OutLevelEffectsFlow stored.
    /// </summary>
    private GameObject eff;                            //垂直进场景的特效
    public TilingEffect PathEffect;             //垂直进场景的控制节点
    [HideInInspector]
    public PlayMakerFSM m_skillFsm;
    private RoomManager roomMag;
    /// <summary>
    /// Handle of the pending trigger-7 countdown; it is removed before each new Add, so only one
    /// countdown is pending at a time.
    /// </summary>
    private Timer.TimerProc Trigger7Proc;
    /// <summary>
    /// The trigger with Id 7 found by DetectionTrigger7; its ConAgr text is parsed as the countdown
    /// length in seconds.
    /// </summary>
    private TrigData Trigger7data;
    private SkeletonAnimation Ani;
    public Transform BoneLeft;
    public Transform BoneRight;
    private Bone bonLeftdata;
    private Bone bonRightdata;
    /// <summary>
    /// Reused every frame by HandBoneUpdata; only x and y of BonePos and z of BoneDir are ever
    /// written, so the other parts stay zero.
    /// </summary>
    private Vector3 BonePos = default(Vector3);
    private Vector3 BoneDir = default(Vector3);
    /// <summary>
    /// Cleared on the first InitHandBone call, so the helper transforms are built only once.
    /// </summary>
    private bool IsInitHandBone = true;
    #endregion

    #region property
    /// <summary>
    /// Looked up on first use and cached in roomMag; only OnplayCompleteOut reads it, to quit a
    /// room outside the tower.
    /// </summary>
    private RoomManager RoomMag               // 房间管理
    {
        get
        {
            if(roomMag==null)
            {
                roomMag = GameUtils.GetModule<RoomManager>();
            }
            return roomMag;
        }
    }

    #endregion
    public override void Init()
    {
        DontDestroyOnLoad(this);//跳场景不被销毁

        // The component is added here, but its Init(this) runs only after base.Init below.
        m_Interact = this.gameObject.AddComponent<PlayerInteract>();
        pm = MonoSingleton<GameManager>.Instance.GetModule<PlayerManager>();
        weaponManager = GameUtils.GetModule<WeaponManager>();
        m_AttrBuilder = pm.PlayerAttr;
        // m_AttrStrategy reads PlayerManager's builder, whose constructor made the
        // PlayerAttrStrategy, so the cast works before base.Init.
        m_PlayeAttrStrategy = m_AttrStrategy as PlayerAttrStrategy;
        // The back-reference is set before base.Init, so the strategy already knows its role when
        // the base setup runs.
        m_PlayeAttrStrategy.role = this;
        base.Init();

        this.m_Interact.Init(this);
        m_skillFsm = PlayMakerFSM.FindFsmOnGameObject(this.gameObject, "skill");
        Singleton<PlayerEquipMgr>.Instance.Initialize();
        vp_GlobalEvent.Send("PlayerInit");
        // OnPlayerRelive handles this global event, so a revive goes through the effect and the
        // delayed restore below.
        vp_GlobalEvent.Register("OnPlayerRelive", OnPlayerRelive);
        perkM = GameUtils.GetModule<PerkManager>();
        //初始化角色层级
        avatar.SetHitBoxLayer(LayersMgr.HitLayer, TagMgr.Player);
        avatar.faceDirection = FaceDirection.RIGHT;
        //初始化Tag
        avatar.attackBox.tag = TagMgr.Player;
        // Used by ShowCurrencyLabel and Talk; both assume a PlayerTagUi exists among the children.
        Nameplate = transform.GetComponentInChildren<PlayerTagUi>();
        pm.AttrSave.TrySetPlayerCurrHp(this);
        battleObj.level = 1;
        // Found by node name and hidden at start until something activates it.
        m_GuideDir = UnGfx.FindNode(this.gameObject, "GuideDirection").gameObject;              //引导物体
        m_GuideDir.SetActive(false);
        battleRecord = new PlayerBattleRecord();//记录战斗数据，怪物初始化不在这里
        // Comes after PlayerEquipMgr.Initialize above, because it reads the equipped shoes from
        // that manager.
        DoWalkEffect();
        InitHandBone();





    }

    /// <summary>
    /// 玩家死亡
    /// </summary>
    public override void Dead()
    {
        base.Dead();
        perkM.CloseActivation();
        Singleton<StatisticsMgr>.Instance.AddData(new StatisticsPlayer("Sta_Pla_De"));
        // data may be null, and then both halves format as empty text and the event value is "_".
        // For a saved pair (3, 2) the value is "3_3", since the second item is sent plus one.
        var data = Singleton<SaveManager>.Instance.GetMapData<Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("PlayerDead", string.Format("{0}_{1}", data?.Item1, data?.Item2 + 1));
        vp_GlobalEvent.Send("OnPlayerDie");
        // Inside a tower with a ReviveNum of exactly 4, the tower award panel opens in its lose
        // state; every other death opens DeadUI.
        if (GameUtils.InTower && Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.ReviveNum) == 4)
        {
            GameUtils.UiMgr.LoadUI<TowerLayerAward>(ui=> {
                ui.Lose();
            });
        }
        else
            GameUtils.UiMgr.LoadUI<DeadUI>();
    }

    /// <summary>
    /// 显示无敌
    /// </summary>
    /// <param name="_timer"></param>
    public override void ShowInvicible(float _timer = 2)
    {
        // A call made while already invincible returns at once, so it neither extends nor restarts
        // the running window.
        if (isInvicible)
            return;
        isInvicible = true;            //打盹：不响应破绽
        // Moving the hit box to NotDetected keeps hits from landing until the timer puts it back
        // on HitLayer.
        avatar.SetHitBoxLayer(LayersMgr.NotDetected);
        if (DoMatColor != null)
        {
            DoMatColor.enabled = true;
        }
        CompositeDisposable dispose = new CompositeDisposable();
        // With the default of 2, the timer fires once after two seconds: it restores the layer,
        // turns the material-colour effect off, clears the flag and disposes its own subscription.
        Observable.Timer(System.TimeSpan.FromSeconds(_timer)).Subscribe(_ =>
        {    
            avatar.SetHitBoxLayer(LayersMgr.HitLayer);
            if (DoMatColor != null)
            {
                DoMatColor.enabled = false;
            }
            isInvicible = false;                       //可以响应破绽技能
            dispose.Dispose();
        }).AddTo(dispose);

    }
    /// <summary>
    /// 获得经验
    /// </summary>
    /// <param name="_exp"></param>
    public void AddExp(float _exp)
    {
        if (_exp <= 0)
            return;
        this.m_PlayeAttrStrategy.AddExp(_exp);
    }
    /// <summary>
    /// 获得范围内的敌人
    /// </summary>
    /// <returns></returns>
    public GameObject GetEnemyInArea()
    {
        // One-slot buffer: Cast stores at most one hit, so only that hit is tested for the
        // Monsters tag, and null comes back when it is anything else or nothing is hit.
        RaycastHit2D[] result = new RaycastHit2D[1];
        int num = monsterDetectArea.Cast(Vector2.zero, result);      // 碰撞到的数量
        if (num > 0)
        {
            for (int i = 0; i < num; i++)
            {
                if (result[i].transform.CompareTag(TagMgr.Monsters))
                {
                    return result[i].transform.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 进入新房间
    /// </summary>
    public void OnEnterRoom()
    {
        // Fans the room change out; each step hands it to one subsystem or save.
        this.m_Interact.EnterRoom();
        StringTool.ClearTemporaryNumStringPool();
        EffectsMgr.ins.InRoom();
        this.m_PlayeAttrStrategy.InRoom();
        Singleton<LevelDrop>.Instance.InRoom();
        ItemSave.Loads().InRoot();
        PlayerSaveData.Loads().InRoot();
    }

    /// <summary>
    /// 死亡标记复位
    /// </summary>
    public override void DeadsMonitor()
    {
        isDeads = false;
    }

    private void OnPlayerRelive()
    {
        perkM.CloseActivation();
        // The revive effect is parented to the scene at the player's current position; the restore
        // below waits for the load to finish.
        AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "Revive").Subscribe(go =>
        {
            go.transform.position = transform.position;
            go.transform.SetParent(GameUtils.Scene.transform);
            // A one-second countdown on unscaled time, so it runs down at the same pace whatever
            // Time.timeScale is.
            var countDown = 1f;
            var dispose = new CompositeDisposable();
            Observable.EveryLateUpdate().Subscribe(_ =>
            {
                countDown -= Time.unscaledDeltaTime;
                if (countDown <= 0)
                {
                    // Disposed first so the restore runs exactly once: saved attributes are reset,
                    // HP is reapplied, both bars are refreshed, the death flag is cleared and the
                    // Revive event goes to the main FSM.
                    dispose.Dispose();
                    GameUtils.Times(1);
                    pm.AttrSave.Reset();
                    pm.AttrSave.TrySetPlayerCurrHp(this);
                    GameUtils.BattleUi.OnRefreshHp(m_PlayeAttrStrategy.GetCurAttr().Hp, m_PlayeAttrStrategy.GetCurAttr().MaxHp);
                    GameUtils.BattleUi.OnRefreshMp(m_PlayeAttrStrategy.GetCurAttr().Mp, m_PlayeAttrStrategy.GetCurAttr().MaxMp);
                    DeadsMonitor();
                    GameUtils.SendObjFsmEvent(this.gameObject, "Revive", "main");
                }
            }).AddTo(dispose);
        });

    }

    /// <summary>
    /// 玩家复活是属性值的复原
    /// </summary>
    public void ReliveAttr()
    {
        // Fills HP and MP to their current maxima, shows them on the bars and then restarts MP
        // regeneration.
        m_PlayeAttrStrategy.SetHp(m_PlayeAttrStrategy.GetCurAttr().MaxHp);
        m_PlayeAttrStrategy.SetMp(m_PlayeAttrStrategy.GetCurAttr().MaxMp);
        GameUtils.BattleUi.OnRefreshHp(m_PlayeAttrStrategy.GetCurAttr().Hp, m_PlayeAttrStrategy.GetCurAttr().MaxHp);
        GameUtils.BattleUi.OnRefreshMp(m_PlayeAttrStrategy.GetCurAttr().Mp, m_PlayeAttrStrategy.GetCurAttr().MaxMp);
        m_PlayeAttrStrategy.StartRecoverMp();
    }

    /// <summary>
    /// 进入关卡
    /// </summary>
    public void InLevel()
    {
        // Closes perk activation and starts the level's battle record before checking for trigger
        // 7.
        perkM.CloseActivation();
        battleRecord.Inlevel();
        DetectionTrigger7();        //每波怪打完清除桌子
        isDeads = false;//玩家死亡标记检测
    }

    /// <summary>
    /// 出关卡
    /// </summary>
    public void OutLevel()
    {
        // Clears the isDeads variable on the "beaten" FSM as well as the C# flag at the end, so
        // both agree when the next level starts.
        GameUtils.SetObjFsmVariable<bool>(this.gameObject, "isDeads", false, "beaten");
        perkM.CloseActivation();
        battleRecord.Outlevel();
        CloseTrigger7();
        isDeads = false;//玩家死亡标记还原
    }

    private void DetectionTrigger7()
    {
        // Walks every trigger list in CurTriggers; the break only leaves the inner list, so when
        // several lists hold Id 7 the last one seen is kept.
        var enumerator = weaponManager.CurTriggers.GetEnumerator();
        // Any countdown left from an earlier level is removed before the scan, even if no trigger
        // 7 is found.
        Timer.Instance.Remove(Trigger7Proc);
        bool b = false;
        while (enumerator.MoveNext())
        {
            var triger = enumerator.Current.Value;
            for (int i = 0; i < triger.Count; i++)
            {
                var data = triger[i];
                if (data.Id == 7)
                {
                    b = true;
                    Trigger7data = data;
                    break;
                }
            }
        }
        if (b)
        {
            MonitorTrigger7();
            // Registering on Beaten makes every hit call MonitorTrigger7, which removes the
            // running countdown and starts a fresh one.
            vp_GlobalEvent.Register("Beaten", MonitorTrigger7);
        }
    }

    public void MonitorTrigger7()
    {
        Timer.Instance.Remove(Trigger7Proc);
        // Example: ConAgr "5" gives a 5-second countdown. After five seconds without a Beaten
        // event, the NotHurt condition is fired and applied, and the next frame starts another
        // 5-second countdown.
        var time = StringTool.toFloat(Trigger7data.ConAgr);
        Trigger7Proc = Timer.Instance.Add(time, 1, () =>
                  {
                      Singleton<WpnTriggerMgr>.Instance.OnTrigger(new TrigArg[] { new TrigArg(WpnTrigCon.NotHurt) });
                      Singleton<WpnTriggerMgr>.Instance.DoActualEffect();
                      // Re-arming waits one frame, so the new countdown is added after the timer
                      // has finished running this callback.
                      Observable.NextFrame().Subscribe(_ =>
                      {
                          MonitorTrigger7();
                      });
                  });
    }

    public void CloseTrigger7()
    {
        // Removal and unregistering Beaten happen only when a handle is stored; if no countdown
        // was ever started, nothing is done.
        if (Trigger7Proc != null)
        {
            Timer.Instance.Remove(Trigger7Proc);
            vp_GlobalEvent.Unregister("Beaten", MonitorTrigger7);
        }
    }

    /// <summary>
    /// 出关卡的特效流程
    /// </summary>
    public void OutLevelEffectsFlow()
    {
        // Input stays blocked and the player stays invincible until OnplayCompleteOut's final
        // timer clears both.
        GameUtils.BlockInputSwitch(true);
        isInvicible = true;
        AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "vfx_TY_ChuanSongMen").Subscribe(go => {
            eff = go;
            Player _hero = GameUtils.Hero;
            go.SetActive(true);
            go.name = "vfx_TY_ChuanSongMen";
            go.transform.parent = GameUtils.Scene.transform;
            Vector3 pos = _hero.transform.position;
            // The portal sits two units above the hero, and m_pos keeps that point for the end
            // effect.
            pos.y += 2f;
            go.transform.position = pos;
            m_pos = pos;

            Timer.Instance.Add(1, 1, () =>
            {
                _hero.avatar.Play("jumpup", false);
                GameUtils.toMoveY(_hero.transform, 4, 0.3f);      // 上升 
                // OnplayCompleteOut is attached to the skeleton's Complete event, so it runs at
                // the first completion reported after this, such as the end of the non-looping
                // jumpup.
                _hero.avatar.skel.state.Complete += OnplayCompleteOut;
            });
        });
    }

    /// <summary>
    /// 完成上升
    /// </summary>
    private void OnplayCompleteOut(TrackEntry trackEntry)
    {
        // Detaching first keeps later animation completions from running this sequence again.
        GameUtils.Hero.avatar.skel.state.Complete -= OnplayCompleteOut;
        Destroy(eff);
        AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "vfx_TY_ChuanSongMen_end").Subscribe(go => {
            Player _hero = GameUtils.Hero;
            go.SetActive(true);
            go.transform.parent = GameUtils.Scene.transform;
            go.transform.position = m_pos;
            // The hero is hidden under the end effect. One second later, input and invincibility
            // are released and the player leaves the tower (closing TowerPanel) or leaves the
            // room.
            _hero.gameObject.SetActive(false);
            Timer.Instance.Add(1, 1, () =>
            {
                GameUtils.BlockInputSwitch(false);
                isInvicible = false;
                if (GameUtils.InTower)
                {
                    Singleton<TowerSys>.Instance.Quit();    // 出塔
                    GameUtils.UiMgr.CloseUI<TowerPanel>();
                }
                else
                {
                    RoomMag.Quit();
                }
            });
        });
    }

    /// <summary>
    /// 进场景的特效流程
    /// </summary>
    public void InLevelEffectsFlow()
    {
        // In battle the portal flow is skipped and the player is sent straight to Stand.
        if(GameUtils.InBattle)
        {
            GameUtils.SendPlayerFsmEvent("Stand");
            return;
        }

        GameUtils.BlockInputSwitch(true);
        Player role = this;
        gameObject.SetActive(false);
        bool isOver = false;
        // Fallback: if the normal path has not set isOver within three seconds, input is unblocked
        // and GameUtils.Times(1) is called anyway.
        Timer.Instance.Add(3, 1, () =>
        {
            if (!isOver)
            {
                GameUtils.BlockInputSwitch(false);
                GameUtils.Times(1);
            }
        });

        AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "vfx_TY_ChuanSongMen").Subscribe(go =>
        {
            eff = go;
            go.SetActive(true);
            go.name = "vfx_TY_ChuanSongMen";
            go.transform.parent = GameUtils.Scene.transform;
            // Uses the same two-unit lift as the outgoing flow; after one second the hidden player
            // is moved onto that point, shown and raised 4 units over 0.4 seconds.
            Vector3 pos = role.transform.position;
            pos.y += 2f;
            go.transform.position = pos;

            Timer.Instance.Add(1, 1, () =>
            {
                role.transform.position = pos;
                role.gameObject.SetActive(true);
                role.avatar.Play("jumpup", false);
                GameUtils.toMoveY(role.transform, 4, 0.4f, true);      // 上升 
                AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "vfx_TY_ChuanSongMen_end").Subscribe(gos =>
                {
                    // The end effect replaces the start portal in eff, so the later destroy
                    // removes whichever of the two eff holds at that moment.
                    GameObject.Destroy(eff);
                    eff = null;
                    eff = gos;
                    gos.SetActive(true);
                    gos.transform.parent = GameUtils.Scene.transform;
                    gos.transform.position = pos;
                });

                // Ends the flow 0.4 seconds after the rise starts: Stand is sent, the effect is
                // destroyed, input is unblocked, and isOver is set so the fallback timer does
                // nothing.
                Timer.Instance.Add(0.4f, 1, () =>
                {
                    GameUtils.SendPlayerFsmEvent("Stand");
                    GameObject.Destroy(eff);
                    GameUtils.BlockInputSwitch(false);
                    GameUtils.Times(1);

                    isOver = true;
                });

            });
        });
    }

    public void NextLayerEffectsFlow()
    {
        GameUtils.BlockInputSwitch(true);

        AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "VFX_MoTa_ChuanSong_A").Subscribe(go =>
        {
            Player _hero = GameUtils.Hero;
            go.SetActive(true);
            go.name = "VFX_MoTa_ChuanSong_A";
            go.transform.parent = GameUtils.Scene.transform;
            Vector3 pos = _hero.transform.position;
            go.transform.position = pos;
            m_pos = pos;

            // After 0.8 seconds the tower scene is updated and input is unblocked; the effect
            // itself is not destroyed here.
            Timer.Instance.Add(0.8f, 1, () =>
            {
                Singleton<TowerSys>.Instance.UpdateGameScene();
                GameUtils.BlockInputSwitch(false);
            });
        });
    }

    public void InLayerEffectsFlow()
    {
        // Waits 0.9 seconds before placing effect B wherever the hero stands at that moment.
        Timer.Instance.Add(0.9f, 1, () =>
        {
            AssetBundleMgr.LoadAssetBundleAsync("generaleffects", "VFX_MoTa_ChuanSong_B").Subscribe(go =>
            {
                Player _hero = GameUtils.Hero;
                go.SetActive(true);
                go.name = "VFX_MoTa_ChuanSong_B";
                go.transform.parent = GameUtils.Scene.transform;
                Vector3 pos = _hero.transform.position;
                go.transform.position = pos;
                m_pos = pos;
            });
        });


    }
    /// <summary>
    /// 设置朝向
    /// </summary>
    /// <param name="_pos"></param>
    public void SetFaceDirection(MapDir _pos)//控制面朝的方向
    {
        // Faces away from the given side: Left and Up give RIGHT, Right and Down give LEFT, and
        // any other value falls back to RIGHT. Example: MapDir.Right makes the avatar face left.
        switch (_pos)
        {
            case MapDir.Up:
            case MapDir.Left:
                this.avatar.faceDirection = FaceDirection.RIGHT;
                break;
            case MapDir.Down:
            case MapDir.Right:
                this.avatar.faceDirection = FaceDirection.LEFT;
                break;
            default:
                this.avatar.faceDirection = FaceDirection.RIGHT;
                break;
        }
    }

    /// <summary>
    /// 设置名字坐标
    /// </summary>
    public void SetSpriteTransPos()
    {
        if (SpriteTrans != null)
        {
            // Takes x and y from SpriteFollowPos and pins z to -1; SpriteFollowPos must be
            // assigned whenever SpriteTrans is.
            SpriteTrans.position = new Vector3(SpriteFollowPos.position.x, SpriteFollowPos.position.y, -1);
        }
    }

    /// <summary>
    /// 设置收集材料状态
    /// </summary>
    /// <param name="_id"></param>
    /// <param name="_count"></param>
    public void ShowCurrencyLabel(int _id, int _count)
    {
        Nameplate.ShowItemCollect(_id, _count);
    }
    /// <summary>
    /// 显示文字
    /// </summary>
    /// <param name="content"></param>
    /// <param name="duration"></param>
    /// <param name="Offset"></param>
    public override void Talk(string content, float duration, Vector2 Offset)
    {
        Nameplate.Dialogue(content, duration, Offset);
    }

    /// <summary>
    /// 播放走路特效
    /// </summary>
    public void DoWalkEffect()
    {
        ArmorData data = Singleton<PlayerEquipMgr>.Instance.BodyArmors[6].Data;                  // 六号位是鞋子
        // Example: quality 3 selects WalkEff1, and quality 4 or above selects WalkEff2. A missing
        // armor or a quality below 2 takes the else branch and removes the effect.
        if (data != null && data.Quality >= 2)          // 最小是二号位品质
        {
            string folder = data.Quality >= 4 ? "WalkEff2" : "WalkEff1";               // 只有紫色和金色的有特效
            // Only child 0 is compared; if its name without the clone suffix already matches the
            // chosen folder, the method returns without reloading.
            if (WalkEffHolder.childCount > 0)
            {
                Transform go = WalkEffHolder.GetChild(0);
                if (!go.name.RemoveCloneString().StringSame(folder))
                {
                    Destroy(go.gameObject);
                }
                else
                {                   
                    debug.log("当前鞋子特效相当，不进行替换！");
                    return;
                }
            }
            // Loaded asynchronously, so the new effect appears later at the holder's origin and is
            // handed this player.
            AssetBundleMgr.LoadAssetBundleAsync("generaleffects", folder).Subscribe(go =>
            {
                go.transform.SetParent(WalkEffHolder);

                go.transform.transform.localPosition = Vector3.zero;
                go.GetComponent<WalkEffect>().Init(this);
            });

        }
        else                        // 不是紫色的鞋
        {
            if (WalkEffHolder.childCount > 0)
            {
                Destroy(WalkEffHolder.GetChild(0).gameObject);
            }
        }

    }

    /// <summary>
    /// 初始化两个手部骨骼
    /// </summary>
    public void InitHandBone()
    {
        //武器飞行绑定骨骼ikName:xxx
        if (IsInitHandBone)
        {
            // Cleared before the work, so a second call returns at once.
            this.IsInitHandBone = false;
            Ani = this.avatar.skel;
            // Two empty helper transforms under the skeleton's transform; HandBoneUpdata drives
            // their local positions from bone world coordinates.
            BoneLeft = new GameObject().transform;
            BoneLeft.transform.parent = Ani.transform;
            BoneLeft.name = "handBoneLeft";
            BoneRight = new GameObject().transform;
            BoneRight.transform.parent = Ani.transform;
            BoneRight.name = "handBoneRight";
            // Scans the skeleton's update cache for bones named "Weapon_" and "Weapon_2"; the left
            // and right bone data stay unset when no name matches.
            for (int i = 0; i < Ani.skeleton.UpdateCacheList.Items.Length; i++)
            {
                var item = Ani.skeleton.UpdateCacheList.Items[i];
                if (item is Bone)
                {
                    Bone bon = Ani.skeleton.UpdateCacheList.Items[i] as Bone;
                    if (bon.Data.Name.StringSame("Weapon_"))
                    {
                        bonLeftdata = bon;
                    }
                    if (bon.Data.Name.StringSame("Weapon_2"))
                    {
                        bonRightdata = bon;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 骨骼位置
    /// </summary>
    public void HandBoneUpdata()
    {
      
        // Bone WorldX and WorldY are copied into the helpers' local positions. The z rotation is
        // the bone's WorldRotationX, plus 180 when the skeleton is not flipped; for example, 30
        // degrees unflipped gives 210.
        BonePos.x = bonLeftdata.WorldX;
        BonePos.y = bonLeftdata.WorldY;
        BoneDir.z = bonLeftdata.WorldRotationX;
        if (!Ani.Skeleton.FlipX)
        {
            BoneDir.z = BoneDir.z + 180;
        }
        BoneLeft.localPosition = BonePos;
        BoneLeft.eulerAngles = BoneDir;
        BonePos.x = bonRightdata.WorldX;
        BonePos.y = bonRightdata.WorldY;
        BoneDir.z = bonRightdata.WorldRotationX;
        if (!Ani.Skeleton.FlipX)
        {
            BoneDir.z = BoneDir.z + 180;
        }
        BoneRight.localPosition = BonePos;
        BoneRight.eulerAngles = BoneDir;

        // Facing LEFT sets every left and right skin effect to one fixed local rotation, and
        // facing RIGHT sets them to another; any other direction leaves them as they were.
        if (this.avatar.faceDirection == FaceDirection.LEFT)
        {
            for (int i = 0; i < Singleton<SkinManeger>.Instance.Lefteff.Count; i++)
            {
                Singleton<SkinManeger>.Instance.Lefteff[i].transform.localRotation = new Quaternion(0, 180, 0, 0);
            }
            for (int i = 0; i < Singleton<SkinManeger>.Instance.Righteff.Count; i++)
            {
                Singleton<SkinManeger>.Instance.Righteff[i].transform.localRotation = new Quaternion(0, 180, 0, 0);
            }


        }
        else
        {
            if (this.avatar.faceDirection == FaceDirection.RIGHT)
            {
                for (int i = 0; i < Singleton<SkinManeger>.Instance.Lefteff.Count; i++)
                {
                    Singleton<SkinManeger>.Instance.Lefteff[i].transform.localRotation = new Quaternion(0, 0, 0, 0);
                }
                for (int i = 0; i < Singleton<SkinManeger>.Instance.Righteff.Count; i++)
                {
                    Singleton<SkinManeger>.Instance.Righteff[i].transform.localRotation = new Quaternion(0, 0, 0, 0);
                }
            }

        }

    }

    /// <summary>
    /// 把骨骼位置同步到手部
    /// </summary>
    void LateUpdate()
    {
        // Runs once per frame, so the hand helpers and skin-effect rotations follow the animation
        // continuously; InitHandBone must have run first, which Init does.
        HandBoneUpdata();
    }
}
