/*
 * Drives a companion sprite object that survives scene loads. It listens on global events to
 * reappear beside the hero, to queue objects it may pick up, and to empty that queue on a room
 * change. It also sets its scale, stand animation and stage effect from the saved stage of the
 * sprite in fight slot 0, and shows a picked item's icon on a UI label. Start binds m_ShowUi, so
 * it must run before ShowItemUI.
 */
using UnityEngine;
using UniRx;
using Spine.Unity;
using System.Collections.Generic;
using CSV;

public class SpriteAssistant : MonoBehaviour
{
    [SerializeField] AttackSkill[] skills;
    [SerializeField] float m_CollectInterval;
    private CompositeDisposable _collectCom;
    public SkeletonAnimation skel;
    readonly List<AttackSkill> m_CurrSkills = new List<AttackSkill>();
    /// <summary>
    /// Queue of pickable objects in the order they arrive, and duplicates are allowed. Stale
    /// entries leave it only when GetCollectGo prunes them or when ClearList wipes it.
    /// </summary>
    public List<GameObject> itemObjlist = new List<GameObject>();
    public string Id { get; set; }
    public SpriteData SpriteData { get; set; }
    public GameObject _collectGameObject;
    public List<AttackSkill> CurrSkills { get { return m_CurrSkills; } }
    public float LastCollectTime { get; set; }
    public FairyGUI.UIPanel uiPanel;
    public FairyGUI.GComponent m_ShowUi;//显示精灵获得道具
    public void Awake()
    {
        // The object outlives scene loads, so the handlers are registered once here and removed
        // only in OnDestroy, using the same delegates.
        DontDestroyOnLoad(this);
        vp_GlobalEvent.Register("PlayerActivation", Activate);
        vp_GlobalEvent<GameObject>.Register("SpriteCanPick", SetCollectGameObject);//精灵可以拾取物品
        vp_GlobalEvent.Register("SwitchRoom", ClearList);//切换房间
    }
    public void OnDestroy()
    {
        vp_GlobalEvent.Unregister("PlayerActivation", Activate);
        vp_GlobalEvent<GameObject>.Unregister("SpriteCanPick", SetCollectGameObject);//精灵可以拾取物品
        vp_GlobalEvent.Unregister("SwitchRoom", ClearList);//切换房间
    }
    private void ClearList()
    {
        itemObjlist.Clear();
    }
    //玩家登场
    void Activate()
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<PlayMakerFSM>().Fsm.Event("Init");
        transform.position = GameUtils.Hero.transform.position;//精灵直接跳到主角身边
    }
    // 玩家退场
    void Silent()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        skel.Initialize(true);
        m_ShowUi = uiPanel.ui;
        GameUtils.SetUiObjSorting(m_ShowUi, "Foreground", 0);
        // The label stays hidden until ShowItemUI sets an icon and reveals it.
        m_ShowUi.visible = false;
    }
    /// <summary>
    /// 初始化精灵等级
    /// </summary>
    public void Init(int spriteNum)
    {
        SpriteData spd = new SpriteData();
        // The stage comes from the save for the sprite in fight slot 0. Its table row is looked up
        // by the SpriteID built from that number, stage and level.
        spd.SpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
        CSV.SpriteInfo.line m_Data = CSV.SpriteInfo.getline(spd.SpriteID);

        // Each stage picks a scale and a stand animation, and enables its effect child if one
        // exists. A stage outside 1–5 leaves the transform and animation as they were, and effects
        // enabled earlier are not turned off here.
        switch (spd.Stage)
        {
            case 1:
                transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                skel.AnimationName = "Lv1_stand";
                break;
            case 2:
                transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                skel.AnimationName = "Lv2_stand";
                if (transform.Find("lv2Effect") != null)
                {
                    transform.Find("lv2Effect").gameObject.SetActive(true);
                }
                break;
            case 3:
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                skel.AnimationName = "Lv3_stand";
                if (transform.Find("lv3Effect") != null)
                {
                    transform.Find("lv3Effect").gameObject.SetActive(true);
                }
                break;
            case 4:
                transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
                skel.AnimationName = "Lv4_stand";
                if (transform.Find("lv4Effect") != null)
                {
                    transform.Find("lv4Effect").gameObject.SetActive(true);
                }
                break;
            case 5:
                // At stage 5 the scale depends on the table row: SpriteNum 1 gives 0.35, 2 or 3
                // gives 0.4, and anything else gives 0.55.
                if (m_Data.SpriteNum == 1)
                {
                    transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
                }
                else if (m_Data.SpriteNum == 2 || m_Data.SpriteNum == 3)
                {
                    transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                }
                else
                {
                    transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                skel.AnimationName = "Lv5_stand";
                if (transform.Find("lv5Effect") != null)
                {
                    transform.Find("lv5Effect").gameObject.SetActive(true);
                }
                break;
        }
    }
    public void ShowItemUI(Items.line m_data)
    {
        var showItem = m_ShowUi.asLabel;
        showItem.icon = IconManager.GetUrlByFairyAtals(m_data.atlas, m_data.icon);
        m_ShowUi.visible = true;
    }
    public void Refresh()
    {
        m_CurrSkills.Clear();
    }
    /// <summary>
    /// 设置可拾取物
    /// </summary>
    /// <param name="go"></param>
    public void SetCollectGameObject(GameObject go)
    {
        itemObjlist.Add(go);
    }
    /// <summary>
    /// 获得当前激活的拾取物品
    /// </summary>
    public GameObject GetCollectGo()
    {
        GameObject go = null;
        // Scans from the front and returns the first object active in the hierarchy. Null,
        // destroyed (via Unity's overloaded null test) or inactive entries met before it are
        // removed, and i-- keeps the index on the element that shifted in. For [null, inactiveA,
        // activeB] it returns activeB and leaves [activeB]. Entries after the returned object are
        // not checked, and an empty or fully stale list returns null.
        for (int i = 0; i < itemObjlist.Count; i++)
        {
            if (itemObjlist[i] != null)
            {
                if (itemObjlist[i].activeInHierarchy)
                {
                    go = itemObjlist[i];
                    return go;
                }
                else
                {
                    itemObjlist.RemoveAt(i);
                    i--;
                }
            }
            else
            {
                itemObjlist.RemoveAt(i);
                i--;
            }
        }
        return null;
    }
}
