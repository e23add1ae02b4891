/*
 * Chest that opens on a hit, plays its Spine open animation, broadcasts OnChestOpened and drops
 * loot. Init must run first: it caches the animation and stores the ChestData. It then either
 * shows a looted chest as already open or subscribes to trigger hits. OnOpen marks the data
 * looted, sends the events, and then calls the overridable DoDrop and the optional callback.
 */
using System;
using UnityEngine;
using Spine.Unity;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 箱子类
/// </summary>
public class Chest : MonoBehaviour
{
    [Header("是否自我初始化")]
    public bool SelfInit;
    [Header("如果自我初始化，需要掉落ID")]
    public int DropId;
    [Header("掉落偏移值")]
    public Vector3 DropOffset = Vector3.zero;

    protected ChestData m_data;
    protected SkeletonAnimation m_skeletonAnimation;
    protected const string OpenAnim = "open";

    protected System.Action m_openCb;
    public bool isOpen;

    protected virtual void Start()
    {
        // Self-initialising chests build their data from the Inspector DropId; other chests wait
        // for an external Init call.
        if (SelfInit)
        {
            Init(new ChestData(DropId));
        }
    }

    public virtual void Init(ChestData _data, Action _openCb = null)
    {
        m_skeletonAnimation = GetComponent<SkeletonAnimation>();
        isOpen = false;
        m_data = _data;
        m_openCb = _openCb;
        DropId = m_data.DropId;
        if (m_data.Looted)
        {
            isOpen = true;
            if (m_skeletonAnimation != null)
            {
                // A looted chest is shown open: the open animation is set and then jumped to its
                // end, so it does not play again.
                Timer.Instance.Add(0.2f, 0, () =>
                  {
                      var track = m_skeletonAnimation.state.SetAnimation(0, OpenAnim, false);
                      track.TrackTime = track.TrackEnd;
                  });
            }
        }
        else
        {
            transform.OnTriggerEnter2DAsObservable().Subscribe(co =>
            {
                // && binds before ||, so this fires for a Player-tagged collider on the attack
                // layer, or for any PlayerRelease-tagged collider whatever its layer.
                if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.AttackLayer ||
                    co.CompareTag(TagMgr.PlayerRelease))
                {
                    OnOpen();
                }
            }).AddTo(gameObject);
        }
    }

    protected virtual void OnOpen()
    {
        // Guards against repeated hits, so only the first opening runs.
        if (m_data.Looted)
        {
            return;
        }
        if (m_skeletonAnimation != null)
        {
            m_skeletonAnimation.state.SetAnimation(0, OpenAnim, false);
        }
        // Looted is set before the events, the drop and the callback, so listeners and the
        // MapChest save see the chest as looted.
        m_data.Looted = true;
        GameUtils.SendObjFsmEvent(gameObject, "OnChestOpened");
        GameUtils.SendObjFsmEvent(GameUtils.Scene.gameObject, "OnChestOpened");
        vp_GlobalEvent<ChestData, GameObject>.Send("OnChestOpened", m_data, gameObject);
        isOpen = true;
        DoDrop();
        m_openCb?.Invoke();
    }

    protected virtual void DoDrop()
    {
        ItemCollect.AddDrop(m_data.DropId, transform.position, transform.position + DropOffset, true);
    }
}

public class ChestData
{
    /// <summary>
    /// 品质
    /// </summary>
    public ChestQuality Qua;
    /// <summary>
    /// 类型
    /// </summary>
    public ChestType Type;
    /// <summary>
    /// 是否已经获取
    /// </summary>
    public bool Looted;
    /// <summary>
    /// 地图x坐标
    /// </summary>
    public int X;
    /// <summary>
    /// 地图y坐标
    /// </summary>
    public int Y;
    /// <summary>
    /// 掉落ID
    /// </summary>
    public int DropId;

    public ChestData(int _dropId)
    {
        Looted = false;
        DropId = _dropId;
    }

    /// <summary>
    /// Room chests take their quality and map cell from the node; DropId stays at 0.
    /// </summary>
    public ChestData(NodeData _room)
    {
        Qua = Singleton<LevelDrop>.Instance.GetChestQuality(_room.NodeType);
        Looted = false;
        if (_room.NodeType == NodeEnum.Amuse)
        {
            Type = ChestType.Bonus;
        }
        else
        {
            Type = ChestType.Normal;
        }
        X = _room.X;
        Y = _room.Y;
    }
}
