/*
 * Wires each kind of role to its attribute container, attribute factory and attribute strategy;
 * each builder constructor creates all three and passes itself to the factory and the strategy.
 * PlayerAttrSave persists the player's current HP, MP and level bonuses and restores them onto the
 * player's strategy.
 */
using UnityEngine;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public abstract class RoleAttrBuilder
{
    /// <summary>
    /// 属性
    /// </summary>
    public BaseAttr m_RoleAttr;

    /// <summary>
    /// 应用到自己身上的差不行
    /// </summary>
    public AttrStrategy m_IAttrStrategy;

    /// <summary>
    /// 属性记录工厂
    /// </summary>
    protected AttrFactory m_IAttrFactory;
}

public class PlayerAttrBuilder : RoleAttrBuilder
{
    /// <summary>
    /// 武器属性
    /// </summary>
    public WeaponAttr m_WeaponAttr;

    public PlayerAttrBuilder(PlayerManager playerManager)
    {
        m_playerManager = playerManager;
        m_RoleAttr = new PlayerAttr();
        m_WeaponAttr = new WeaponAttr();
        m_IAttrFactory = new PlayerAttrFactory(this);

        m_IAttrStrategy = new PlayerAttrStrategy(this);

        // Must come after the strategy is created, because m_Strategy casts m_IAttrStrategy and
        // would be null before that.
        m_Strategy.SetFactory(m_IAttrFactory as PlayerAttrFactory);

    }

    public PlayerManager m_playerManager;

    public PlayerAttrStrategy m_Strategy
    {
        get { return m_IAttrStrategy as PlayerAttrStrategy; }
    }

}

public class MonsterAttrBuilder : RoleAttrBuilder
{
    public Monster m_gameManager;
    public MonsterAttrBuilder(Monster gameManager)
    {
        m_gameManager = gameManager;
        m_RoleAttr = new MonsterAttr();
        m_IAttrFactory = new MonsterAttrFactory(this);
        m_IAttrStrategy = new MonsterAttrStrategy(this);
    }
}

public class MinionAttrBuilder : RoleAttrBuilder
{
    public Minion m_gameManager;
    public MinionAttrBuilder(Minion gameManager)
    {
        m_gameManager = gameManager;
        m_RoleAttr = new MinionAttr();
        m_IAttrFactory = new MinionAttrFactory(this);
        m_IAttrStrategy = new MinionAttrStrategy(this);
    }
}

public class PlayerAttrSave : SaveManager.SaveDate
{
    public enum SaveKey
    {
        curHp,
        curMp,
        LevelAddAttr,
    }
    public static SaveManager.SaveKey key = SaveManager.SaveKey.PlayerAttrSave;
    /// <summary>
    /// Each key is the save key's numeric value followed by 0, 1 or 2, for HP, MP and level
    /// bonuses.
    /// </summary>
    private static string hk = string.Format("{0}{1}",(int)key,(int)SaveKey.curHp);
    private static  string mk= string.Format("{0}{1}",(int)key,(int)SaveKey.curMp);
    private static  string lk= string.Format("{0}{1}",(int)key,(int)SaveKey.LevelAddAttr);

    public static PlayerAttrSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<PlayerAttrSave>(key);
    }
    public float curHp;
    public float curMp;
    public LevelAddAttr levelAddAttr = new LevelAddAttr();

    /// <summary>
    /// The current field values are passed as the fallback argument of each Load.
    /// </summary>
    public override void Load()
    {
        curHp = BayatGames.SaveGamePro.SaveGame.Load(hk, curHp);
        curMp = BayatGames.SaveGamePro.SaveGame.Load(mk, curMp);
        levelAddAttr = BayatGames.SaveGamePro.SaveGame.Load(lk, levelAddAttr);
    }


    #region 保存角色数据

    public override void Save()
    {
        // Each step writes one value and hands its continuation bc to a one-shot 0.01 s timer
        // instead of calling it directly, so the three writes run in separate timer callbacks.
        Util.PerformQueue save = new Util.PerformQueue(null);
        save.Add((bc) =>
            {
                BayatGames.SaveGamePro.SaveGame.Save(hk, curHp);
                Timer.Instance.Add(0.01f, 1, bc);
            });

        save.Add((bc) =>
            {
                BayatGames.SaveGamePro.SaveGame.Save(mk, curMp);
                Timer.Instance.Add(0.01f, 1, bc);
            });
        save.Add((bc) =>
            {
                BayatGames.SaveGamePro.SaveGame.Save(lk, levelAddAttr);
                Timer.Instance.Add(0.01f, 1, bc);
            });

        save.Next();
    }
    #endregion 保存数据

    public override void Init()
    {
        Reset();
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void Reset()
    {
        // Resets to 1 HP and 1 MP with no level bonuses and writes them right away.
        curHp = 1;
        curMp = 1;
        levelAddAttr = new LevelAddAttr();

        Save();
    }

    /// <summary>
    /// 保存 Player 信息
    /// </summary>
    public void SavePlayerInfo()
    {
        Player player = GameUtils.Hero;
        // Copies the hero's current HP and MP from its attribute strategy before writing.
        curHp = player.m_PlayeAttrStrategy.GetCurAttr().CurHp;
        curMp = player.m_PlayeAttrStrategy.GetCurAttr().CurMp;
        Save();
    }

    /// <summary>
    /// 载入LevelAttr
    /// </summary>
    /// <param name="player"></param>
    public void TrySetPlayerCurrHp(Player player)
    {
        // Runs 0.2 s later on the captured player: level bonuses are set before HP and MP,
        // CountLevelAll recomputes after that, and MP recovery starts last.
        Timer.Instance.Add(0.2f, 1, () =>
        {
            player.m_PlayeAttrStrategy.SetLevelAttr(levelAddAttr);
            player.m_PlayeAttrStrategy.SetHp(curHp);
            player.m_PlayeAttrStrategy.SetMp(curMp);
            player.m_PlayeAttrStrategy.CountLevelAll();
            player.m_PlayeAttrStrategy.StartRecoverMp();
        });
    }

}
