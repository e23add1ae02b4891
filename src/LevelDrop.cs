/*
 * Rolls item drops for enemies and chests in a chapter and caps how many of each capped item a
 * chapter can give. InLevel loads the saved counters, reads the chapter's drop rows and builds
 * expected counts per key. Each drop then rolls its groups. Five-digit item ids starting with 6
 * are checked against those counts before they are added, and every other id drops. The obtained
 * counts live in a LevelDropSvae, which is saved on Uinit and on entering the home room and stores
 * its two dictionaries under string keys through SaveGamePro.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CSV;
using BayatGames.SaveGamePro;

public class LevelDrop : Singleton<LevelDrop>
{
    /// <summary>
    /// The values match the keys LevelDropSvae.Init seeds: 1 to 4 for level drops and 101 to 104
    /// for chest drops. level_max (5) and box_max (105) equal the exclusive loop bounds there.
    /// </summary>
    public enum ChapMat
    {
        #region 其他掉落

        level_1 = 1, // 关卡掉落1章
        level_2,     // 关卡掉落2章
        level_3,     // 关卡掉落3章
        level_4,     // 关卡掉落4章
        level_max,   // 最大值

        #endregion

        #region 宝箱掉落
        box_1 = 101, // 宝箱掉落1章
        box_2,       // 宝箱掉落2章
        box_3,       // 宝箱掉落3章
        box_4,       // 宝箱掉落4章
        box_max,     // 最大值
        #endregion
    }

    public DropEnemy.line dropLevel; //关卡怪物掉落
    public DropBox.line dropLevelBox; //关卡宝箱掉率
    /// <summary>
    /// InLevel or InRoom must load this before any drop, since obtainNum and prObtainNum read and
    /// write through it.
    /// </summary>
    private LevelDropSvae dropSvae = null; //保存的地方

    /// <summary>
    /// expect, obtain and expectNum are keyed by the loop index 1 to 4 in EnemyDropInit, with one
    /// entry for each probability in that chapter row; obtain holds how much of each expected
    /// probability has already been given.
    /// </summary>
    public Dictionary<int, List<float>> expect = new Dictionary<int, List<float>>(); //各章期望
    public Dictionary<int, List<float>> obtain = new Dictionary<int, List<float>>(); //各章期获得
    public Dictionary<int, List<int>> expectNum = new Dictionary<int, List<int>>(); //计算数量

    /// <summary>
    /// The rare-item cap for each key, taken from rareMax{i} of the chapter row.
    /// </summary>
    public Dictionary<int, int> prExpectMaxNum = new Dictionary<int, int>(); //各章期望

    /// <summary>
    /// Per key, how many of each material type have dropped; kept on dropSvae so it is written by
    /// Save.
    /// </summary>
    private Dictionary<int, List<int>> obtainNum  //真实的数据
    {
        get { return dropSvae.obtainNum; }
        set { dropSvae.obtainNum = value; }
    }

    /// <summary>
    /// Per key, how many items of the itemId 2 branch have dropped, capped by prExpectMaxNum.
    /// </summary>
    private Dictionary<int, int> prObtainNum  //真实的数据
    {
        get { return dropSvae.prObtainNum; }
        set { dropSvae.prObtainNum = value; }
    }

    /// <summary>
    /// The chapter whose rows are read; InLevel sets it.
    /// </summary>
    public int LevelId = 1;
    public static bool isdebug
    {
        get { return DebugUI.LevelDrop; }
    }

    public ActivityDrop m_ActivityDrop = new ActivityDrop();

    /// <summary> 进入关卡 </summary>
    /// <param name="chapter">大章</param>
    /// <param name="isReset"> </param>
    public void InLevel(int chapter, bool isReset)
    {
        // Counts always come from the save; isReset turns them back into zeroed slots and writes
        // that back before use.
        dropSvae = LevelDropSvae.Loads();
        if (isReset)
        {
            dropSvae.Init();
            dropSvae.Save();
        }

        LevelId = chapter;
        // EnemyDropInit fills its dictionaries with Add, which throws on a duplicate key, so they
        // must be empty, as Uinit leaves them, before a second InLevel.
        EnemyDropInit(); //敌人初始化掉落
        BoxDropInit(); //宝箱初始化掉落
        m_ActivityDrop.m_ActDropSvae.ClearLevel();
    }

    /// <summary> 结束&死亡 </summary>
    public void Uinit()
    {
        // Clearing these per-level tables lets the next InLevel fill them again.
        expect.Clear();
        obtain.Clear();
        expectNum.Clear();
        obtainNum.Clear();
        prExpectMaxNum.Clear();
        prObtainNum.Clear();
        // Init refills the counts that the two Clear calls above emptied on dropSvae, so the
        // seeded counts are what is saved, now and at the next room entry.
        dropSvae.Init();
        dropSvae.Save();
        // After the level, the battle UI's activity flag shows only when a grade reward is
        // waiting.
        GameUtils.BattleUi.m_activityflag.visible = GradeFlag();
    }

    /// <summary> 进家园 </summary>
    public void InRoom()
    {
        // Loads the counters only when no level has loaded them yet, then saves whatever is held.
        if (dropSvae == null)
        {
            dropSvae = LevelDropSvae.Loads();
        }

        dropSvae.Save();
    }

    /// <summary> 等级奖励可领取标志 </summary>
    public bool GradeFlag()
    {
        // Returns true as soon as one of the thresholds 5, 10, 15 or 20 is reached while its flag
        // is unset; level 12 with isFive set and isTen unset returns true at the 10 check.
        GradebagSave mySave = GradebagSave.Loads();
        int level = (GameUtils.Hero.m_AttrStrategy.m_AttrBuilder.m_RoleAttr as PlayerAttr).m_Level;
        //解锁5级/10级/15级/20级
        if (!mySave.isFive && ((level) >= 5))
        {
            return true;
        }

        if (!mySave.isTen && ((level) >= 10))
        {
            return true;
        }

        if (!mySave.isFifteen && ((level) >= 15))
        {
            return true;
        }

        if (!mySave.isTwenty && ((level) >= 20))
        {
            return true;
        }

        return false;
    }


    /// <summary>敌人掉落 </summary>
    private void EnemyDropInit()
    {
        // Reads the chapter row by LevelId, and for each i from 1 to 4 reads comMax{i},
        // comBeliel{i} and rareMax{i} from it.
        dropLevel = DropEnemy.getline(LevelId);

        CSVReader d = DropEnemyItem.Instance();
        //初始化所有概率数量 读表
        for (int i = 1; i < 5; i++)
        {
            //最大数
            int max = DropEnemy.Instance().getintById(LevelId.toString(), $"comMax{i}");

            //概率
            List<float> eb = DropEnemy.Instance().getArrayFloatById(LevelId.toString(), $"comBeliel{i}").toList();
            List<int> int1 = new List<int>();
            List<float> int2 = new List<float>();
            
            List<int> int3 = new List<int>();

            int rare = DropEnemy.Instance().getintById(LevelId.toString(), $"rareMax{i}");
            // The expected count is probability times max: a probability of 0.25 with comMax 8
            // gives 2 items, and obtain starts at 0 for each.
            for (var j = 0; j < eb.Count; j++)
            {
                //计算物品期望数量
                int1.Add((eb[j] * max).toInt());
                //物品实际数量
                int2.Add(0);
                int3.Add(0);
            }

            //添加期望清单
            expect.Add(i, eb);
            //计算物品期望数量
            expectNum.Add(i, int1);
            //物品实际数量
            obtain.Add(i, int2);
            //珍稀最大
            prExpectMaxNum.Add(i, rare);
        }
    }

    /// <summary> 宝箱掉落 </summary>
    private void BoxDropInit()
    {
        // Only the chest row for LevelId is kept; chest drops read its columns directly.
        dropLevelBox = DropBox.getline(LevelId);
        CSVReader d = DropBoxItem.Instance();
    }

    /// <summary>  注册掉落信息 </summary>
    public void ActivityDropInitData()
    {
        m_ActivityDrop.InitData();
    }

    /// <summary>  注册掉落信息 </summary>
    public void ActivityDropInit()
    {
        m_ActivityDrop.ActivityDropInit();
    }

    public void AddActivityDropId(int DropActivityId)
    {
        // Activity drop ids are kept without duplicates.
        if (!m_ActivityDrop.m_ActivityDropList.Contains(DropActivityId))
        {
            m_ActivityDrop.m_ActivityDropList.Add(DropActivityId);
        }
    }

    #region 敌人掉落掉落

    public void EnemyDropMaterials(int EnemyId, Vector3 pos)
    {
        // Nothing drops, not even activity items, until InLevel has read the chapter row.
        if (dropLevel == null)
        {
            return;
        }

        //根据怪物品质区分
        EnemAttr.line enemAtr = EnemAttr.getline(EnemyId);
        MonsterType monsterType = enemAtr.Type.toEnum<MonsterType>();
        // Ordinary_1 uses the common groups and Elite_2 the rare groups; other monster types get
        // no item drop here, only the activity drop below.
        switch (monsterType)
        {
            case MonsterType.Ordinary_1:
                EnemyDrop(dropLevel.comGroupId.toList(), dropLevel.comGroupWeight.toList(),
                    dropLevel.comGroupContentNum.toList(), dropLevel.comGroupNum.toList(), pos);
                break;
            case MonsterType.Elite_2:
                EnemyDrop(dropLevel.rareGroupId.toList(), dropLevel.rareGroupWeight.toList(),
                    dropLevel.rareGroupContentNum.toList(), dropLevel.rareGroupNum.toList(), pos);
                break;
        }

        // The activity drop gets the monster type as an int and uses the enemy position for both
        // positions.
        m_ActivityDrop.ActDrop((int) monsterType, ActivityDrop.ActDropType.EnemyDrop, pos, pos);
    }

    /// <summary> 是否存在 </summary>
    public bool IsID(Dictionary<int, List<int>> dic, int key, int id)
    {
        // True only when the key exists and id is a valid index into its list; id 5 fails on a
        // list of five entries.
        if (dic.ContainsKey(key) && dic[key].Count > id && id >= 0) return true;
        else return false;
    }

    /// <summary> 是否存在 </summary>
    public bool IsID(Dictionary<int, int> dic, int key)
    {
        if (dic.ContainsKey(key))
            return true;
        else
            return false;
    }


    private void EnemyDrop(List<int> id, List<float> weight, List<int> contentNum,
        List<List<int>> num, Vector3 pos)
    {
        debug.log(isdebug, "敌人掉落 id", id, "weight", weight, "contentNum", contentNum, "num", num);
        List<int> list = id;
        List<ItemInfo> drops = new List<ItemInfo>();
        for (int dropId = 0; dropId < id.Count; dropId++)
        {
            // Each group rolls against its own weight, so one enemy can drop from several groups.
            if (GameUtils.InRand(weight[dropId]))
            {
                int box = 1;
                // The number of picks comes from the group's two-element range, and
                // GetRandomIndexList picks that many indices among the group's contentNum entries.
                box = GameUtils.Range(num[dropId][0], num[dropId][1]);

                List<int> r = GameUtils.GetRandomIndexList(contentNum[dropId], box);
                for (int j = 0; j < r.Count; j++)
                {
                    // Rows of the item table are keyed as group id, an underscore, then the picked
                    // index.
                    var dropEnemyItemFiles = DropEnemyItem.getline(String.Format("{0}_{1}", id[dropId], r[j]));
                    debug.log(isdebug, "敌人掉落: " + dropEnemyItemFiles.id);
                    int dropItemId = (int) dropEnemyItemFiles.itemID;
                    int itemId = 0;
                    int classId = 0;
                    //判断获得物品的数量
                    int nums = 0;
                    //该物品是否受限制
                    string ss = dropItemId.toString();
                    // Only five-digit ids starting with 6 are capped. sub gives the values used as
                    // itemId and classId, and for materials a type index less one. Any other id
                    // drops one unit without a check.
                    if (ss.StartsWith("6") && (ss.Length == 5))
                    {
                        itemId = dropItemId.sub(1, 1);
                        classId = dropItemId.sub(4, 1);
                        //材料
                        if (itemId == 1)
                        {
                            int type = dropItemId.sub(2, 1) - 1;
                            if (IsID(obtainNum, classId, type) && IsID(expectNum, classId, type))
                            {
                                // This check is inclusive, so a counter already at its cap still
                                // enters, but the clamp below turns nums into 0 and nothing drops;
                                // obtained 2 of expected 2 gives nums 1, then 2 - 2 = 0.
                                if (obtainNum[classId][type] <= expectNum[classId][type])
                                {
                                    nums++;
                                    if ((nums + obtainNum[classId][type]) > expectNum[classId][type])
                                    {
                                        nums = expectNum[classId][type] - obtainNum[classId][type];
                                    }

                                    debug.log(isdebug, "怪物可以掉落数量1: " + nums);
                                    // After the add, obtain becomes the fraction given times its
                                    // probability: 1 of 2 expected at 0.25 gives 0.125.
                                    obtainNum[classId][type] += nums;

                                    //修改最终的概率
                                    obtain[classId][type] = (((obtainNum[classId][type].toFloat()) /
                                                              expectNum[classId][type])) * expect[classId][type];
                                }
                            }
                            else
                            {
                                // A class or type missing from the tables only logs, and nothing
                                // drops because nums stays 0.
                                debug.log(debug.Level.Error, "itemId 错误", dropItemId, "obtainNum", obtainNum,
                                    "expectNum", expectNum);
                            }
                        }
                        else if (itemId == 2)
                        {
                            if (IsID(prObtainNum, classId) && IsID(prExpectMaxNum, classId))
                            {
                                // Rare items use the same inclusive check and clamp against
                                // prExpectMaxNum[classId], which is the chapter's rareMax value.
                                if (prObtainNum[classId] <= prExpectMaxNum[classId])
                                {
                                    nums++;
                                    debug.log(isdebug, "怪物计算掉落数量2: " + nums);
                                    if ((nums + prObtainNum[classId]) > prExpectMaxNum[classId])
                                    {
                                        nums = prExpectMaxNum[classId] - prObtainNum[classId];
                                    }

                                    debug.log(isdebug, "怪物可以掉落数量2: " + nums);
                                    prObtainNum[classId] += nums;
                                }
                            }
                            else
                            {
                                debug.log(debug.Level.Error, "itemId 错误", dropItemId, "obtainNum", prObtainNum,
                                    "expectNum", prExpectMaxNum);
                            }
                        }
                    }
                    else
                    {
                        nums++;
                    }

                    if (nums > 0)
                    {
                        // Each counted unit becomes its own ItemInfo of count 1.
                        for (int need = 0; need < nums; need++)
                        {
                            drops.Add(new ItemInfo(dropItemId, 1));
                        }
                    }
                }
            }
        }

        debug.log(isdebug, "怪物实际掉落", drops);
        // Enemy drops use the enemy's position both for the effect and as the drop centre.
        ItemCollect.CalcDropArea(drops, pos, pos, 0);
    }

    #endregion

    #region 宝箱掉落

    /// <summary> 获得宝具 </summary>
    /// <param name="_roomType">房间类型</param>
    public ChestQuality GetChestQuality(NodeEnum _roomType)
    {
        // Starts as Null, which is also the result when a roll fails or the room type has no case.
        ChestQuality type = ChestQuality.Null;
        switch (_roomType)
        {
            case NodeEnum.Boss: //BOSS房只有 金箱子
                //只有品质 3
                if (GameUtils.InRand(dropLevelBox.room4ToBox3odds))
                {
                    type = ChestQuality.Qua_3;
                }

                break;
            // Amuse rooms always yield a chest: Qua_1 on a successful roll, otherwise Qua_2.
            case NodeEnum.Amuse: //传送房
                // 有 绿 银箱子
                if (GameUtils.InRand(dropLevelBox.room3ToBox1odds))
                {
                    type = ChestQuality.Qua_1;
                }
                else
                {
                    type = ChestQuality.Qua_2;
                }

                break;
            // Extra falls through to Battle and shares its Qua_1 roll.
            case NodeEnum.Extra:
            case NodeEnum.Battle: //战斗房
                // 只有绿箱子
                if (GameUtils.InRand(dropLevelBox.room1ToBox1odds))
                {
                    type = ChestQuality.Qua_1;
                }

                break;
            case NodeEnum.Elite: //wuzhenfang
                // 只有银箱子
                if (GameUtils.InRand(dropLevelBox.room2ToBox2odds))
                {
                    type = ChestQuality.Qua_2;
                }

                break;
        }

        return type;
    }

    /// <summary> 宝箱掉落</summary>
    /// <param name="type">品相</param>
    /// <param name="pos">箱子播放特效的位置</param>
    /// <param name="_dropCenterPos">掉落的中心点位置,一般为主角位置</param>
    public void BoxDropMaterials(ChestQuality type, Vector3 pos, Vector3 _dropCenterPos)
    {
        // Null and any other quality skip item drops, but the activity drop still runs with the
        // quality cast to int.
        switch (type)
        {
            case ChestQuality.Qua_1:
                BoxDrop(type, dropLevelBox.boxGroupId1.toList(), dropLevelBox.boxGroupWeight1.toList(),
                    dropLevelBox.boxGroupContentNum1.toList(), dropLevelBox.boxGroupNum1.toList(), pos,
                    _dropCenterPos);
                break;
            case ChestQuality.Qua_2:
                BoxDrop(type, dropLevelBox.boxGroupId2.toList(), dropLevelBox.boxGroupWeight2.toList(),
                    dropLevelBox.boxGroupContentNum2.toList(), dropLevelBox.boxGroupNum2.toList(), pos,
                    _dropCenterPos);
                break;
            case ChestQuality.Qua_3:
                BoxDrop(type, dropLevelBox.boxGroupId3.toList(), dropLevelBox.boxGroupWeight3.toList(),
                    dropLevelBox.boxGroupContentNum3.toList(), dropLevelBox.boxGroupNum3.toList(), pos,
                    _dropCenterPos);
                break;
        }

        m_ActivityDrop.ActDrop((int) type, ActivityDrop.ActDropType.BoxDrop, pos, _dropCenterPos);
    }

    /// <summary> 各宝箱概率不同，最好分开处理 </summary>
    /// <param name="id">掉落组ID</param>
    /// <param name="weight">掉落组概率</param>
    /// <param name="contentNum"> 掉落距离内容个数掉落组个数 </param>
    /// <param name="num">链接数</param>
    private void BoxDrop(ChestQuality boxType, List<int> id, List<float> weight, List<int> contentNum,
        List<List<int>> num, Vector3 pos, Vector3 _dropCenterPos)
    {
        debug.log(isdebug, "宝箱掉 品质", boxType, "id", id, "权重", weight, "contentNum", contentNum, "num", num);
        List<int> list = id;
        List<ItemInfo> drops = new List<ItemInfo>();
        // Groups roll the same way as in EnemyDrop, using the chest row's columns for this
        // quality.
        for (int dropId = 0; dropId < id.Count; dropId++)
        {
            if (GameUtils.InRand(weight[dropId]))
            {
                //获得掉落数
                int box = GameUtils.Range(num[dropId][0], num[dropId][1]);

                debug.log(isdebug, "掉落组", id[dropId], "掉落组数量", contentNum[dropId], "随机次数:", num[dropId][0],
                    num[dropId][1], "实际", box);
                //随机完数后 在这组随机到哪个
                List<int> r = GameUtils.GetRandomIndexList(contentNum[dropId], box);
                for (int j = 0; j < r.Count; j++)
                {
                    //在获得掉落物
                    var dropEnemyItemFiles = DropBoxItem.getline(String.Format("{0}_{1}", id[dropId], r[j]));
                    int dropItemId = (int) dropEnemyItemFiles.itemID;

                    int itemId = 0;
                    int classId = 0;
                    //判断获得物品的数量
                    int nums = 0;
                    //该物品是否受限制
                    string dropString = dropItemId.toString();
                    if (dropString.StartsWith("6") && (dropString.Length == 5))
                    {
                        itemId = dropItemId.sub(1, 1);
                        classId = dropItemId.sub(4, 1);
                        //材料
                        if (itemId == 1)
                        {
                            int type = dropItemId.sub(2, 1) - 1;
                            if (IsID(obtainNum, classId, type) && IsID(expectNum, classId, type))
                            {
                                // Both values are used only in the log for the capped case.
                                int obtainNumValue = (obtainNum[classId][type]);
                                int expectNumValue = (expectNum[classId][type]);
                                // Unlike EnemyDrop the test is strict: a counter at its cap logs
                                // the maximum and drops nothing, and one below the cap always adds
                                // exactly one.
                                if (obtainNum[classId][type] < expectNum[classId][type])
                                {
                                    nums++;
                                    obtainNum[classId][type] += nums;

                                    //修改最终的概率
                                    obtain[classId][type] = (((obtainNum[classId][type].toFloat()) /
                                                              expectNum[classId][type])) * expect[classId][type];
                                }
                                else
                                {
                                    debug.log(isdebug, "已经达到最大数量!", obtainNumValue, expectNumValue);
                                }
                            }
                            else
                            {
                                debug.log(debug.Level.Error, "itemId 错误", dropItemId, "obtainNum", obtainNum,
                                    "expectNum", expectNum);
                            }
                        }
                        else if (itemId == 2)
                        {
                            if (IsID(prObtainNum, classId) && IsID(prExpectMaxNum, classId))
                            {
                                int obtainNumValue = (prObtainNum[classId]);
                                int expectNumValue = (prExpectMaxNum[classId]);
                                // Rare items use the same strict test against
                                // prExpectMaxNum[classId].
                                if (obtainNumValue < expectNumValue)
                                {
                                    nums++;
                                    prObtainNum[classId] += nums;
                                }
                                else
                                {
                                    debug.log(isdebug, "已经达到最大数量!", obtainNumValue, expectNumValue);
                                }
                            }
                            else
                            {
                                debug.log(debug.Level.Error, "itemId 错误", dropItemId, "obtainNum", prObtainNum,
                                    "expectNum", prExpectMaxNum);
                            }
                        }
                    }
                    else
                    {
                        nums++;
                    }

                    if (nums > 0)
                    {
                        for (int need = 0; need < nums; need++)
                        {
                            // A negative id is never capped, so it reaches here with nums 1 and is
                            // skipped with an error log instead of being dropped.
                            if (dropItemId < 0)
                            {
                                debug.log(debug.Level.Error, "宝箱掉 ", boxType, "错误的道具", id[dropId], r[j]);
                                continue;
                            }

                            drops.Add(new ItemInfo(dropItemId, 1));
                        }
                    }
                }
            }
        }

        // The debug output totals the counts for each item id before logging.
        debug.logs(isdebug, () =>
        {
            Dictionary<int, int> dict = new Dictionary<int, int>();
            for (int i = 0; i < drops.Count; i++)
            {
                if (dict.ContainsKey(drops[i].itemId))
                {
                    dict[drops[i].itemId] += (int) drops[i].count;
                }
                else
                {
                    dict.Add(drops[i].itemId, (int) drops[i].count);
                }
            }

            debug.log(dict);
        });
        // Chest drops spread around _dropCenterPos, while pos is where the chest's effect plays.
        ItemCollect.CalcDropArea(drops, pos, _dropCenterPos, 0);
    }

    #endregion
}

/// <summary>
/// Holds the obtained counters and saves each dictionary under its own SaveGamePro key.
/// </summary>
public class LevelDropSvae : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.LevelDropSvae;


    public enum SaveKey
    {
        obtainNum = 0,
        prObtainNum=1,
    }

    /// <summary>
    /// Each key is the integer of the LevelDropSvae save key followed directly by the sub-key
    /// number, with no separator.
    /// </summary>
    private static string ok = $"{(((int) key))}{(((int) SaveKey.obtainNum))}";
    private static string pk = $"{(((int) key))}{(((int) SaveKey.prObtainNum))}";

    //本章的掉落物数量 <key nums>

    public Dictionary<int, List<int>> obtainNum = new Dictionary<int, List<int>>();

    public Dictionary<int, int> prObtainNum = new Dictionary<int, int>();


    public LevelDropSvae()
    {
    }

    /// <summary>
    /// Returns what SaveManager holds for key; InLevel and InRoom both get their counters through
    /// this.
    /// </summary>
    public static LevelDropSvae Loads()
    {
        LevelDropSvae save = Singleton<SaveManager>.Instance.GetSaveKey<LevelDropSvae>(key);

        return save;
    }


    public override void Save()
    {
        SaveGame.Save(ok, obtainNum);
        SaveGame.Save(pk, prObtainNum);
    }

    /// <summary>
    /// 读取
    /// </summary>
    public override void Load()
    {
        // The current dictionaries are passed as defaults, so a key that is not in the save keeps
        // them.
        obtainNum = SaveGame.Load(ok, obtainNum);
        prObtainNum = SaveGame.Load(pk, prObtainNum);
    }

    /// <summary>
    /// Seeds keys 1 to 4 and 101 to 104, matching ChapMat, each with five zeroed material slots and
    /// a zero rare count; material type indices above 4 fail IsID.
    /// </summary>
    public override void Init()
    {
        //重置
        obtainNum.Clear();
        prObtainNum.Clear();
        //量表都加进去
        //默认局外1-4 + 4个宝箱系列
        for (int i = 1; i < 5; i++)
        {
            List<int> all = new List<int>();
            for (int j = 0; j < 5; j++)
            {
                all.Add(0);
            }

            obtainNum.Add(i, all);
            prObtainNum.Add(i, 0);
        }

        for (int i = 101; i < 105; i++)
        {
            List<int> all = new List<int>();
            for (int j = 0; j < 5; j++)
            {
                all.Add(0);
            }

            obtainNum.Add(i, all);
            prObtainNum.Add(i, 0);
        }
    }
}
