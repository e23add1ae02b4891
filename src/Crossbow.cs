/*
 * Lets the player work a crossbow in the BonusCrossbow scene: the bow steps between the scene's
 * slots and fires arrows. SelfInit runs on "RoomLoadFinish" and binds the scene and start slot.
 * Click must come after it, because it opens CrossbowUI, starts the bonus map and pins the hero to
 * the bow. DoMove and MoveAnalyze share the slot index and the three permission flags, and each
 * pushes those flags to the UI through m_moveCb. The hero stays pinned to the bow until OnEnd
 * disposes the subscription.
 */
using FairyGUI;
using Spine.Unity;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class Crossbow : Villager
{
    [SerializeField] [Header("弓箭预制名称")]
    string ArrowName;

    [SerializeField] [Header("弓箭初始偏移")]
    Vector3 ArrowOffset;
    
    [SerializeField] [Header("角色坐标相对弩车偏移")]
    Vector3 HeroPosOffset;

    [Serializable] public struct CrossbowIcon
    {
        public int Pos;
        public int icon;
    }

    [Header("弓箭射击间隔")]
    public float ArrowCd;

    [Header("弩车移动速度")]
    public float MoveSpeed;

    [Header("图标位置")]
    public CrossbowIcon[] Icons;

    [SerializeField][Header("初始所在的格子")]
    int InitSlot = 1;

    /// <summary>
    /// Stays null until SelfInit runs, which is why Show checks it.
    /// </summary>
    BonusCrossbow m_map;
    Transform m_bow;

    /// <summary>
    /// Moving up lowers this index, so slot 0 is the top and m_maxSlot is the bottom.
    /// </summary>
    int m_curSlot;
    int m_maxSlot;

    bool m_canMoveUp;
    bool m_canMoveDown;
    bool m_canShoot;
    /// <summary>
    /// Returned by CrossbowUI.InitData; it receives (canMoveUp, canMoveDown, canShoot).
    /// </summary>
    Action<bool, bool, bool> m_moveCb;

    CompositeDisposable m_dispose;

    protected override void Awake()
    {
        base.Awake();
        m_bow = transform.Find("bow");
        vp_GlobalEvent.Register("RoomLoadFinish", SelfInit);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        vp_GlobalEvent.Unregister("RoomLoadFinish", SelfInit);
    }

    protected virtual void SelfInit()
    {
        m_map = GameUtils.Scene as BonusCrossbow;
        // With 4 slots m_maxSlot is 3, so the valid indices are 0..3 and InitSlot must fall inside
        // that range.
        m_maxSlot = m_map.Slots.Length - 1;
        m_curSlot = InitSlot;
        m_bow.transform.position = m_map.Slots[m_curSlot].transform.position;

        GameUtils.SetObjFsmVariable(gameObject, "MoveSpeed", MoveSpeed);
    }

    public override void Show()
    {
        if (m_map != null && m_map.Status == BonusStatus.None)
        {
            base.Show();
        }
    }

    protected override bool Click(Npc.NpcItem npcItem)
    {
        Close();

        GameUtils.UiMgr.LoadUI<CrossbowUI>(ui =>
        {
            m_moveCb = ui.InitData(this, () => 
            {
                m_map.BonusMapExit();
            });

            // InitData has already set m_moveCb at this point, so the MoveAnalyze call below sends
            // the first button states to the UI.
            m_map.BonusMapInit();
            m_map.SetUI<CrossbowUI>(ui);

            MoveAnalyze();
            UpdateHeroPos();
        });

        return false;
    }

    #region 射击
    /// <summary>
    /// 攻击
    /// </summary>
    public void DoShoot()
    {
        GameUtils.SendObjFsmEvent(gameObject, "DoShoot");
    }

    /// <summary>
    /// 由FSM调用
    /// </summary>
    public void OnShoot()
    {
        GameUtils.DoRelease(m_bow, GameUtils.Hero.avatar, ArrowName, ArrowOffset, "releaseobjs", FaceDirection.RIGHT);
    }
    #endregion

    #region 移动
    /// <summary>
    /// 上下移动
    /// </summary>
    /// <param name="_up"></param>
    public void DoMove(bool _up)
    {
        // If the matching flag is false, the slot stays the same but the FSM is still sent to the
        // current slot. For example, pressing up at slot 0 replays the move in place.
        if (m_canMoveUp && _up) { m_curSlot--; }
        else if (m_canMoveDown && !_up) { m_curSlot++; }
        Moving();

        GameUtils.SetObjFsmGameObject(gameObject, "MoveObj", m_map.Slots[m_curSlot]);
        GameUtils.SendObjFsmEvent(gameObject, "DoMove");
    }
    /// <summary>
    /// 移动时，给UI发送回调
    /// </summary>
    private void Moving()
    {
        // All flags stay false until MoveAnalyze runs, so presses made during a move do not change
        // m_curSlot.
        m_canMoveUp = false;
        m_canMoveDown = false;
        m_canShoot = false;
        if (m_moveCb != null)
        {
            m_moveCb(m_canMoveUp, m_canMoveDown, m_canShoot);
        }
    }
    /// <summary>
    /// 移动结束，给UI发送回调
    /// </summary>
    public void MoveAnalyze()
    {
        // Example: with m_maxSlot 3 at slot 0, up is false and down is true; at slot 3 it is the
        // reverse.
        m_canMoveUp = m_curSlot > 0;
        m_canMoveDown = m_curSlot < m_maxSlot;
        m_canShoot = true;
        if (m_moveCb != null)
        {
            m_moveCb(m_canMoveUp, m_canMoveDown, m_canShoot);
        }
    }
    #endregion

    public void OnEnd(bool _success)
    {
        if (m_dispose != null)
        {
            // Ends the per-frame hero pinning set up in UpdateHeroPos.
            m_dispose.Dispose();
        }
        GameUtils.Hero.transform.position = Vector3.zero;
    }

    /// <summary>
    /// 切换角色位置
    /// </summary>
    private void UpdateHeroPos()
    {
        // Turns off this NPC's own collider once the crossbow game begins.
        GetComponent<Collider2D>().enabled = false;

        m_dispose = new CompositeDisposable();

        // Every frame of the bow, this puts the hero at the bow position plus HeroPosOffset and
        // makes him face right.
        m_bow.transform.UpdateAsObservable()
            .Subscribe(_ =>
            {
                GameUtils.Hero.transform.position = m_bow.position + HeroPosOffset;
                GameUtils.Hero.avatar.faceDirection = FaceDirection.RIGHT;
            })
            .AddTo(m_dispose);
    }
    
}
