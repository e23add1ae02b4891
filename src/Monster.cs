/*
 * Sets up and tears down a Role-based enemy from a CSV row looked up by its ID. Init loads the
 * row, attaches FSM templates, runs Role's Init, then applies scale, tint, status immunities, hit
 * layers and a new nameplate, and registers with EnemyMgr. Dead runs the base death, then OnDeads
 * (rewards, the EnemKilled event, unregistering with EnemyMgr), then returns the object to the
 * Monster pool. Because instances are pooled, Init resets isShow, immueSign, the tint and the
 * nameplate each time it runs. OnDeads unregisters through the same wave, friendly or monster
 * branch that Init used to register.
 */
using CSV;
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 怪物状态流程: 在Role状态的基础上的设计的业务需求流程 
/// </summary>
public class Monster : Role
{
    public int ID = 100101;

    public Transform TagUipos;

    //怪物名称, 外观,已创建的名字 [[Prefab怪物名字,检查器名字]]
    public string monsterName;

    public string appearEffectAniName;      //刷新时 动画

    public MonsterType monsterType;         //怪物类型
    public bool isWaveSpawn = false;        // 是否是波数刷怪的怪物
    public EnemAttr.line monsterData;
    /// <summary>
    /// 怪物死亡后掉落的Id
    /// </summary>
    [NonSerialized]
    public int dropId;

    /// <summary>
    /// 怪物所免疫的异常状态Flag(用来认读,不要作为判定的依据)
    /// </summary>
    [NonSerialized]
    public BuffSignType immueSign;

    public EnemyTagUi Nameplate;
    public ColorfulSprite colorful;

    private bool isShow = true;
    /// <summary>
    /// Read from DebugUI.monster on every access, so the numbered debug.log steps in Init can be
    /// switched on or off at run time.
    /// </summary>
    public static bool isdebug
    {
        get
        {
            return DebugUI.monster;
        }
    }
    /// <summary>
    /// The order matters: monsterData is loaded first, FSM templates are attached before Role's
    /// parameterless Init runs, and avatar.skel is only touched after that call.
    /// </summary>
    public void Init(int _id, bool _waveSpawn = false) {

        isShow = true;
       

        debug.lin(isdebug);

        debug.log(isdebug, "怪物初始化 1,", _id);

        //捕获它
        vp_GlobalEvent<int>.Send("EnemCreate", _id);

        ID = _id;
        monsterData = EnemAttr.getline(_id);
        monsterName = monsterData.Name;
        dropId = monsterData.dropId;
        monsterType = monsterData.Type.toEnum<MonsterType>();
        isWaveSpawn = _waveSpawn;
        //属性赋值
        m_AttrBuilder = new MonsterAttrBuilder(this);
        m_AttrStrategy.role = this;

        debug.tryCatch(() =>
        {
            // Each FSM name in the row is applied in order through SetFsmTemplate; an empty list
            // attaches nothing.
            if (monsterData.Fsms.Count > 0)
            {
                for (int i = 0; i < monsterData.Fsms.Count; i++)
                {
                    gameObject.SetFsmTemplate(monsterData.Fsms[i]);
                }
            }
        }, null, null);

        debug.log(isdebug, "2,", _id, "动态加载状态机 完成");

        Init();

        avatar.skel.gameObject.SetActive(true);
        debug.log(isdebug, "3,", _id, "Role Init 完成");

        // A Scale of -1 keeps the prefab's scale; for example, Scale 1.5 gives (1.5, 1.5, 1),
        // leaving z at 1.
        if (monsterData.Scale != -1)
        {
            avatar.skel.transform.localScale = new Vector3((float)monsterData.Scale,(float)monsterData.Scale,1);
        }

        colorful = avatar.skel.gameObject.GetSafeComponent<ColorfulSprite>();
        // Only Princes_3 and Elite_2 rows with color values are tinted. Every other case calls
        // Restore, so a reused instance does not keep an earlier tint.
        if((monsterType == MonsterType.Princes_3 || monsterType == MonsterType.Elite_2)&& monsterData.Color.Count > 0)
        {
            float[] fls = new float[monsterData.Color.Count];
            for (int i = 0; i < monsterData.Color.Count;i ++)
            {
                fls[i] = monsterData.Color[i];
            }
            colorful.SetData(fls);
        }else
        {
            colorful.Restore();
        }
       
        debug.log(isdebug, "4,", _id, "改变颜色 完成");

        immueSign = (BuffSignType)0;
        if (GameUtils.CsvFieldNotEmpty(monsterData.immue_sign))
        {
            string[] immueSigns = monsterData.immue_sign.Split('|');
            for (int i = 0; i < immueSigns.Length; i++)
            {
                // Each entry is a bit index, so "0|3" sets bits 0 and 3; the result is OR-ed into
                // immueSign, which is cleared above so a reused pooled instance does not keep
                // the bits from an earlier Init.
                immueSign |= (BuffSignType)(1 << int.Parse(immueSigns[i]));
            }
        }

        battleObj.immueSign = immueSign;
        debug.log(isdebug, "5,", _id, "设置BUFF免疫 完成");

        // 设置层级
        avatar.SetHitBoxLayer(LayersMgr.HitLayer, TagMgr.Monsters);
        // The hit box is always layered and tagged; the attack box is tagged only when the avatar
        // has one.
        if (avatar.attackBox != null)
            avatar.attackBox.tag = TagMgr.Monsters;
        

        debug.log(isdebug, "6,", _id, "设置层级 完成");

        // An existing nameplate under TagUipos is destroyed immediately before a new one is
        // loaded, so a pooled monster never ends up with two.
        Nameplate = TagUipos.GetComponentInChildren<EnemyTagUi>();
        if (Nameplate)
        {
            DestroyImmediate(Nameplate.gameObject);
        }
        //添加敌方头顶Ui
        GameObject go = ObjLoadManager.LoadObj("Prefabs/UiPrefan/EnemyTagUi");
        TagUipos.localScale = Vector3.one * 0.8f;
        // The offset is set after parenting, so it is 0.6 to the left in TagUipos's local space,
        // which has just been scaled to 0.8.
        go.transform.SetParent(TagUipos);
        go.transform.localPosition = Vector3.left * 0.6f;
        Nameplate = go.GetComponent<EnemyTagUi>();
        Nameplate.Init(this);
        debug.log(isdebug, "7,", _id, "敌人铭牌/包涵掉血数字 完成");

        // Wave spawns are counted by their PrefabConfig wave, friendly units only by a counter,
        // and all others are added as monster objects; OnDeads removes them the same way.
        if (isWaveSpawn)
        {
            EnemyMgr.Instance.AddWaveMonster(GetComponent<PrefabConfig>().Wave);
        }else
        {
            if (roleCamp == CampType.FRIENDLYARMY)
            {
                EnemyMgr.Instance.AddFriend();
            }else
            {
                EnemyMgr.Instance.AddMonster(this);
            }
        }


        debug.log(isdebug, "8,", _id, "加入场景中的怪物队列 完成");

        debug.log(isdebug, "9,", _id, "完成");
        debug.lin(isdebug);

    }   
    // 怪物死亡特殊判断
    public override void DeadsMonitor()
    {
        if (monsterType == MonsterType.Princes_3)
        {
            isDeads = false;      //窥视命的死亡,在WhoIsYourDaddy类判定死亡
        }else
        {
            base.DeadsMonitor();
        }
    }

    /// <summary>
    ///  怪物主动请求死亡桢
    /// </summary>
    public override void Dead()
    {
         // OnDeads must run before the object goes back to the pool, while its transform, ID and
         // nameplate still belong to this death.
         base.Dead();

        OnDeads();
        ObjLoadManager.DestroyObj(gameObject, PoolType.Monster);
    }

    /// <summary>
    /// 怪物死亡时做的操作
    /// </summary>
    void OnDeads()
    {
        // Outside battle, ID 70000 only gives an item drop and then removes its nameplate,
        // skipping statistics, experience, the EnemKilled event and unregistering from EnemyMgr
        // (whose last-monster check would clear the camp as a room).
        if (ID == 70000 && !GameUtils.InBattle)    //祈愿饰品祈愿人偶/只要不在冒险中,肯定是祈愿饰品ue
        {
            List<ItemInfo> listItem = new List<ItemInfo>();

            // While the DragonBoat activity is present and the save has dropnum above 0, a random
            // ActivityDropInfo row is chosen. Each item id is added listnum[i] times as a
            // single-count item, so ids {5,6} with nums {2,1} give 5, 5, 6.
            if(GameUtils.GetModule<ActivityManager>().GetActivityData(ActivitySpace.Activitys.DragonBoat) != null)
            { 
                var save = DragonBoatSave.Loads();
                if (save.dropnum > 0)
                {
                    int id = GameUtils.Range(0, ActivityDropInfo.Instance().num() - 1);
                    var dataLine = ActivityDropInfo.getline(ActivityDropInfo.Instance().getInt(id, "id"));
                    List<int> list = dataLine.activityItemId.toList();
                    List<int> listnum = dataLine.activitynum.toList();
                    
                    for(int i = 0;i < list.Count;i++)
                    {
                        for(int j = 0;j < listnum[i];j++)
                        {
                            listItem.Add(new ItemInfo(list[i], 1));
                        }
                    }
                    debug.log(dataLine.id);
                    DragonBoatSave.Loads().SetNum(1);
                    ItemCollect.CalcDropArea(listItem, transform.position,transform.position);
                    goto RemoveNameplate;
                }
            }
            // Random.Range with int bounds excludes 4, so the index is 0 to 3 and each of the four
            // ids is equally likely.
            List<int> list1 = new List<int>{ 111, 121, 131 ,70001};
            
            listItem.Add(new ItemInfo(list1[UnityEngine.Random.Range(0, 4)], 1));
            ItemCollect.CalcDropArea(listItem, transform.position, transform.position);
            goto RemoveNameplate;
        }
        try
        {
            // 怪物掉落材料
            if (!MonoSingleton<GameManager>.Instance.IsTest && !GameUtils.GetModule<GuideManager>().m_save.isGuidLevel && GameUtils.InBattle && ! GameUtils.InTower)
            {
                var curRm = GameUtils.GetModule<RoomManager>();
                StatisticsMgr.Instance.AddData(new StatisticsBase[] { new StatisticsMonster(this) });
                // 敌人死亡掉药品(有概率)
                LevelDrop.Instance.EnemyDropMaterials(ID, transform.position);

                //打死怪物获得经验
                var curChapter = curRm.CurChapterData;
                int distNum = curRm.RoomDistance;   //得到这是地图第几个房间
                // Room 1 gives the base experience. For example, expBaseMon 10, expProMon 0.2 and
                // RoomDistance 3 give 10 * (1 + 2 * 0.2) = 14.
                float getexp = curChapter.expBaseMon * (1f + (distNum - 1) * (float)curChapter.expProMon); //得到这个房间的基础经验
                GameUtils.Hero.AddExp(getexp);
                PlayerEquipMgr.Instance.CurWpn.MasterExp += curChapter.expBaseWpn;

                if (this.monsterType == MonsterType.Princes_3)
                {
                    GameUtils.ItemMgr.AddItemCount(10004, 1);
                    GameUtils.ShowUiTxt(string.Format("击杀首领，许愿币+{0}", GameUtils.uiToColor("1","#22CA2F")));
                    // The BossKill label is the saved Diff pair with the second value plus one, so
                    // (2, 0) is sent as "2_1".
                    var _data = SaveManager.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
                    
                    MonoSingleton<GameManager>.Instance.platformGateway
                        .SendEvent("BossKill", string.Format("{0}_{1}", _data.Item1, _data.Item2 + 1));
                }
            }
            // 通知UI怪物已死亡
            vp_GlobalEvent<int>.Send("EnemKilled",ID);
        }
        catch (Exception e)
        {
            // An exception is logged and swallowed, so unregistering and nameplate removal still
            // run; if it is thrown before the Send, EnemKilled is not sent.
            debug.log("怪物死亡报错",e);
        }


        if (isWaveSpawn)
        {
            EnemyMgr.Instance.DeleteWaveMonster(GetComponent<PrefabConfig>().Wave);
        }else
        {
            if (roleCamp == CampType.FRIENDLYARMY)
            {
                EnemyMgr.Instance.DeleteFriend();
            }else
            {
                debug.log("敌人死亡");
                EnemyMgr.Instance.DeleteMonster(transform.position,this);
            }
        }

        // Reached both by falling through and by the goto jumps from the ID 70000 branch. UnInit
        // runs before the plate's object is destroyed.
        RemoveNameplate:
        if (Nameplate && Nameplate.gameObject)
        {
            Nameplate.UnInit();
            DestroyImmediate(Nameplate.gameObject);
           
        }
    }

    /// <summary>
    /// 开关 IAnimation 和状态机
    /// </summary>
    /// <param name="_active"></param>
    public virtual void SwitchFsmActive(bool _active)
    {
        // Only the Spine component is enabled or disabled, not its GameObject. Every PlayMakerFSM
        // on this object is then started or stopped to match.
        avatar.skel.enabled = _active;   //Spine动画
        //状态机自己有激活关闭
        var fsms = GetComponents<PlayMakerFSM>();
        for (int i = 0; i < fsms.Length; i++)
        {
            if (_active)
                fsms[i].Fsm.Start();
            else
                fsms[i].Fsm.Stop();
        }
    }

    // 显示怪物对话
    public override void Talk(string content, float duration, Vector2 Offset)
    {
        if (Nameplate)
        {
            // The exact text "!!" shows the vigilance marker for the given duration and ignores
            // Offset; any other text is shown as dialogue. Without a nameplate, talk is ignored.
            if (content.StringSame("!!"))
            {
                Nameplate.Vigilance(duration);
            }else
            {
                Nameplate.Dialogue(content, duration, Offset);
            }
        }
    }

    /// <summary>
    /// 是否可视
    /// </summary>
    /// <param name="isVisible"></param>
    public override void isLook(bool isVisible)
    {
        // Only Ordinary_1 monsters are hidden or shown, and SetActive is called only when the
        // visibility actually changes.
        if(monsterType == MonsterType.Ordinary_1 && avatar.skel.gameObject.activeSelf != isVisible)
        {
            avatar.skel.gameObject.SetActive(isVisible);
        }
    }

}
