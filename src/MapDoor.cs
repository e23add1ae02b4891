/*
 * Runs a room exit door on the map. Awake caches the door's child parts and sets the base trigger
 * to "EnterPos". Entering the trigger with no monsters left asks RoomManager to load the
 * neighbouring room in direction pos, at most once. The open and close animations chain through
 * Spine Complete events into stay states that switch the obstacle, trigger and arrow. Stay-open
 * also marks special rooms: it loads a sign asynchronously, with per-direction offsets that differ
 * in bonus scenes; other room types get the arrow instead.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using UniRx;
using UnityEngine;

public class MapDoor : BasicDoor
{
    /// <summary>
    /// Passed to UpdateGameScene and used to choose the sign offset.
    /// </summary>
    public MapDir pos;

    GameObject m_obstacle;
    GameObject m_item;
    Transform m_arrow;
    Vector3 m_arrivePos;

    SkeletonAnimation m_anim;

    NodeEnum m_roomType;

    enum DoorAnim
    {
        Open,
        Close,
        StayOpen,
        StayClose,
    }

    /// <summary>
    /// One-shot guard for the scene change; only Awake resets it.
    /// </summary>
    bool isUpDoor = true;

    protected override void Awake()
    {
        base.Awake();
        isUpDoor = true;
        m_obstacle = transform.Find("Obstacle").gameObject;
        m_item = transform.Find("Item").gameObject;
        m_arrow = transform.Find("jianTou");
        m_arrivePos = transform.Find("ArrivePos").position;
        m_anim = transform.Find("Anim").GetComponent<SkeletonAnimation>();
        triggerTrans = transform.Find("EnterPos");
    }


    protected override void TriggerEvent()
    {
        // The flag is cleared before the call, so further trigger events cannot request the scene
        // change again.
        if (Singleton<EnemyMgr>.Instance.GetMonsterNum() <= 0 && isUpDoor)
        {
            isUpDoor = false;
            GameUtils.GetModule<RoomManager>().UpdateGameScene(pos);
        }
    }

    public void SetRoomType(NodeEnum _type)
    {
        m_roomType = _type;
    }
    #region 关门动画
    public void PlayCloseAnim()
    {
        m_anim.state.SetAnimation(0, GetAnim(DoorAnim.Close), false);
        // The handler removes itself on the first Complete, so each PlayCloseAnim chains into
        // stay-close once.
        m_anim.state.Complete += OnplayCloseComplete;
    }
    private void OnplayCloseComplete(TrackEntry trackEntry)
    {
        m_anim.state.Complete -= OnplayCloseComplete;
        PlayStayCloseAnim();
    }
    public void PlayStayCloseAnim()
    {
        m_anim.state.SetAnimation(0, GetAnim(DoorAnim.StayClose), false);
        // Closed state: the obstacle blocks the way and both the trigger and the arrow are hidden.
        m_obstacle.SetActive(true);
        triggerTrans.gameObject.SetActive(false);
        m_arrow.gameObject.SetActive(false);
    }
    #endregion

    #region 开门动画
    public void PlayOpenAnim()
    {
        m_anim.state.SetAnimation(0, GetAnim(DoorAnim.Open), false);
        m_anim.state.Complete += OnplayOpenComplete;
    }
    private void OnplayOpenComplete(TrackEntry trackEntry)
    {
        m_anim.state.Complete -= OnplayOpenComplete;
        PlayStayOpenAnim();
    }
    public void PlayStayOpenAnim(bool _show = true)
    {
        // With _show false, no sign or arrow is added; only the animation, obstacle and trigger
        // change.
        if (_show)
        {
            switch (m_roomType)
            {
                // Only these four room types get a sign; every other type shows the arrow.
                case NodeEnum.Amuse:
                case NodeEnum.Boss:
                case NodeEnum.Elite: 
                case NodeEnum.Merchant:
                    bool isBonus = false;
                    if (GameUtils.Scene is BonusMap)
                        isBonus = true;
                    // The offset is computed before the async load, and it becomes the sign's
                    // local position under this door.
                    Vector3 pos = GetAnimPos(this.pos, isBonus);

                    string _iconName = "MapSign_Elite";
                    switch (m_roomType)
                    {
                        case NodeEnum.Boss:
                            _iconName = "MapSign_Boss";
                            break;
                        case NodeEnum.Elite:
                            _iconName = "MapSign_Elite";
                            break;
                        case NodeEnum.Merchant:
                            _iconName = "MapSign_Merchant";
                            break;
                        case NodeEnum.Amuse:
                            _iconName = "MapSign_Bonus";
                            break;
                    }

                    // The sign is parented when the bundle arrives, which can be after this method
                    // returns. Each qualifying call loads another sign.
                    AssetBundleMgr.LoadAssetBundleAsync("sceneitem", _iconName).Subscribe(go => {
                        go.transform.SetParent(transform);
                        go.transform.transform.localPosition = pos;
                    });
                    break;
                default:
                    m_arrow.gameObject.SetActive(true);
                    break;
            }
        }
        m_anim.state.SetAnimation(0, GetAnim(DoorAnim.StayOpen), false);
        m_obstacle.SetActive(false);
        // Open state: the obstacle is removed and the trigger is shown. The arrow keeps whatever
        // state it had.
        triggerTrans.gameObject.SetActive(true);
    }
    #endregion

    public void SwitchColliderStatus(bool _enable)
    {
        triggerTrans.GetComponent<Collider2D>().enabled = _enable;
    }

    public Vector3 GetEnterPos()
    {
        return m_arrivePos;
    }

    public void SetVisibleStatus(bool _visible)
    {
        // The door's animation and trigger are the inverse of m_item: one side is shown while the
        // other is hidden.
        m_anim.gameObject.SetActive(_visible);
        m_item.SetActive(!_visible);
        triggerTrans.gameObject.SetActive(_visible);
    }

    public void HideAll()
    {
        // Hides the animation, item and obstacle, but leaves the trigger as it was.
        m_anim.gameObject.SetActive(false);
        m_item.SetActive(false);
        m_obstacle.SetActive(false);
    }

    /// <summary>
    /// Open plays "hit_down" and Close plays "hit_up"; the stay states loop to their "stand_"
    /// variants. An unlisted value falls back to "stand_up".
    /// </summary>
    private string GetAnim(DoorAnim _anim)
    {
        switch (_anim)
        {
            case DoorAnim.Open:
                return "hit_down";
            case DoorAnim.Close:
                return "hit_up";
            case DoorAnim.StayOpen:
                return "stand_down";
            case DoorAnim.StayClose:
                return "stand_up";
        }
        return "stand_up";
    }
    /// <summary>
    /// Example: Up in a bonus scene gives (0.07, 6.84, 0). A direction with no case falls back to
    /// the arrow's local position.
    /// </summary>
    private Vector3 GetAnimPos(MapDir _dir, bool isBonus)
    {
        if (isBonus)
        {
            switch (_dir)
            {
                case MapDir.Up:
                    return new Vector3(0.07f, 6.84f, 0f);
                case MapDir.Down:
                    return new Vector3(0.24f, 1.20f, 0f);
                case MapDir.Left:
                    return new Vector3(-1.52f, 3.49f, 0f);
                case MapDir.Right:
                    return new Vector3(-2.64f, 3.34f, 0f);
            }
            return m_arrow.transform.localPosition;
        }
        switch (_dir)
        {
            case MapDir.Up:
                return new Vector3(-0.28f, 3.27f, 0f);
            case MapDir.Down:
                return new Vector3(-0.07f, 1.90f, 0f);
            case MapDir.Left:
                return new Vector3(-0.61f, 2.92f, 0f);
            case MapDir.Right:
                return new Vector3(1.42f, 3.12f, 0f);
        }
        return m_arrow.transform.localPosition;
    }
}
