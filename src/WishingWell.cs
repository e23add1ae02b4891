/*
 * Runs a wishing well that fills with coins and drops a reward chest for each wish. Start restores
 * the wish counts from saves, sets the mask offset, fill effect and counter text, and requests
 * network time. OnTime handles the reply: on a new day it empties a full well and grants one item.
 * While the player stands in the trigger, the wish button is linked to this well. DoCoinFly spends
 * an item and flies a coin into the well, then DoPray updates the visuals, DoDropChest throws the
 * chest for the current count and MaxAction releases the praying lock.
 */
using System;
using DG.Tweening;
using FairyGUI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// 许愿池
/// </summary>
public class WishingWell : MonoBehaviour
{
    private float m_offsetDiff;
    private float m_addDiff;

    private float m_curOffSet;
    private const float minRendOffset = 0.5f;
    private const float maxRendOffset = -0.5f;

    private const float minAddOffset = -0.95f;
    private const float maxAddOffset = 0.95f;

    [Header("最大许愿次数")]
    public int maxWishCount = 5;

    /// <summary>
    /// 许愿了几次
    /// </summary>
    private int m_wishedNum;

    /// <summary>
    /// 许愿池是否满的
    /// </summary>
    private bool m_isMax;

    /// <summary>
    /// 是否已经处于许愿中
    /// </summary>
    private bool m_isPraying;

    /// <summary>
    /// 历史累计使用许愿币次数
    /// </summary>
    private int m_wishTotalNum;

    protected virtual void Awake()
    {
        // Per-wish steps: with maxWishCount 5, m_offsetDiff is 0.2 and m_addDiff is 0.38. The mask
        // offset therefore runs from 0.5 when empty to -0.5 when full, and the fill effect from
        // -0.95 to 0.95.
        m_offsetDiff = 1f / maxWishCount;
        m_addDiff = 1.9f / maxWishCount;

        GameUtils.GetWishingWell(this);
    }

    [Header("硬币入池位置")]
    public Transform coinPos;

    [Header("硬币抛物线高度")]
    public float coinHeight;

    [Header("硬币投掷持续时间")]
    public float coinDuration;

    [Header("左宝箱点")]
    [SerializeField] private Transform chestPosLeft;
    [Header("右宝箱点")]
    [SerializeField] private Transform chestPosRight;


    [Space(10)]
    [Header("----------------下方这些不需要策划配置---------------------------")]
    [SerializeField]
    private GameObject m_addFx;
    [SerializeField] private Renderer m_render;
    [SerializeField] private GameObject m_pray;
    [SerializeField] private GameObject m_full;
    [SerializeField] private GameObject m_prayFx;
    [SerializeField] private GameObject m_fullFx;
    [SerializeField] private UIPanel m_ui;
    private GObject m_numTxt;

    public virtual void Start()
    {
        var ui = m_ui.ui;
        m_numTxt = ui.GetChild("title");

        GameUtils.SetAllUiObjSorting(m_ui.transform, "Particle", 100);

        // m_wishedNum is the current fill and m_wishTotalNum the lifetime count; both are saved on
        // every throw.
        m_wishedNum = Singleton<SaveManager>.Instance.GetData<int>(SaveManager.GenericSave.WishNum);
        m_wishTotalNum = Singleton<SaveManager>.Instance.GetData<int>(SaveManager.GenericSave.WishTotalNum);
        TimeTool.NetTime(OnTime);

        // Example with max 5 and 2 saved wishes: the offset is 0.5 - 0.4 = 0.1 and the fill effect
        // y is -0.95 + 0.76 = -0.19.
        m_isMax = m_wishedNum >= maxWishCount;
        m_pray.SetActive(!m_isMax);
        m_addFx.SetActive(m_wishedNum > 0 && !m_isMax);

        //setting sight line offset and addSource position
        m_curOffSet = 0.5f - (m_wishedNum * m_offsetDiff);
        // sharedMaterial is changed, so every renderer using this material gets the same mask
        // offset.
        m_render.sharedMaterial.SetTextureOffset("_mask", new Vector2(0, m_curOffSet));
        m_addFx.transform.localPosition = new Vector3(0, minAddOffset + (m_wishedNum * m_addDiff));

        m_numTxt.text = string.Format("{0}/{1}", m_wishedNum, maxWishCount);

        m_ui.gameObject.SetActive(false);

        // Only the player on the default layer opens the panel and binds the wish button to this
        // well; AddTo(gameObject) ends both subscriptions along with the object.
        transform.OnTriggerEnter2DAsObservable().Subscribe(co =>
        {
            if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer)
            {
                m_ui.gameObject.SetActive(true);

                //是否玩家自动打开，并显示打开按下效果
                GameUtils.BattleUi.UpdateWishBtn(true, this);
            }
        }).AddTo(gameObject);

        transform.OnTriggerExit2DAsObservable().Subscribe(co =>
        {
            if (co.CompareTag(TagMgr.Player) && co.gameObject.layer == LayersMgr.DefaultLayer)
            {
                m_ui.gameObject.SetActive(false);

                GameUtils.BattleUi.UpdateWishBtn(false, null);
            }
        }).AddTo(gameObject);
    }

    /// <summary>
    /// 重置
    /// </summary>
    public virtual void Reset()
    {
        // Only a full well is emptied; a partly filled one keeps its count across days.
        if (m_wishedNum != maxWishCount) return;
        m_wishedNum = 0;
        Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishNum, m_wishedNum);

        m_isMax = m_wishedNum >= maxWishCount;
        m_pray.SetActive(!m_isMax);
        m_addFx.SetActive(m_wishedNum > 0 && !m_isMax);

        //setting sight line offset and addSource position
        m_curOffSet = 0.5f - (m_wishedNum * m_offsetDiff);
        m_render.sharedMaterial.SetTextureOffset("_mask", new Vector2(0, m_curOffSet));
        m_addFx.transform.localPosition = new Vector3(0, minAddOffset + (m_wishedNum * m_addDiff));

        m_numTxt.text = string.Format("{0}/{1}", m_wishedNum, maxWishCount);
    }

    /// <summary>
    /// Runs the same daily check as OnTime, but against the device clock.
    /// </summary>
    private void NewDay()
    {
        var time = Singleton<SaveManager>.Instance.GetData<System.DateTime>(SaveManager.GenericSave.WishTime);
        if (TimeTool.isNewDay(System.DateTime.Now, time))
        {
            Reset();

            //每日增加1个许愿币,最大许愿5个
            GameUtils.ItemMgr.AddItemCount(10004, 1);
            debug.log("新的一天，增加1个许愿币，清空许愿池");
            //更新时间
            Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishTime, System.DateTime.Now);
        }
    }

    private void OnTime(NetTimeBag obj)
    {
        // A failed request only shows a tip with the numeric state, and no daily reset happens.
        if (obj._netState == NetState.Succeed)
        {
            System.DateTime time = obj._dateTime;
            var oldTime = Singleton<SaveManager>.Instance.GetData<System.DateTime>(SaveManager.GenericSave.WishTime);
            // The new day is judged by network time, and the time saved below is network time too.
            if (TimeTool.isNewDay(time, oldTime))
            {
                Reset();

                //每日增加1个许愿币,最大许愿5个
                GameUtils.ItemMgr.AddItemCount(10004, 1);
                debug.log("新的一天，增加1个许愿币，清空许愿池");
                //更新时间
                Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishTime, time);
            }
        }
        else
        {
            GameUtils.ShowTips("网络连接失败!" + (int)obj._netState);
        }
    }

    /// <summary>
    /// 玩家请求向许愿池投掷硬币
    /// </summary>
    public void DoCoinFly()
    {
        // m_isPraying blocks new throws until the previous coin's chest has dropped, and a full
        // well refuses coins.
        if (m_isPraying || m_isMax)
            return;
        // Counts are saved before the coin lands, so leaving mid-flight still counts the wish.
        Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishNum, ++m_wishedNum);
        //许愿池成就
        Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishTotalNum, ++m_wishTotalNum);
        // 成就 累计次数
        Singleton<AchievementSys>.Instance.ActivityAchieve(AchievementSys.ActivityTyp.Wish);

        GameUtils.ItemMgr.CostItem(10004, 1);

        // m_isMax is updated now so the button reflects a full well at once.
        m_isPraying = true;
        m_isMax = m_wishedNum >= maxWishCount;
        //UI按钮，设置按钮 表现
        GameUtils.BattleUi.UpdateWishBtn(true, this);

        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", "coin").Subscribe(go =>
        {
            go.transform.position = GameUtils.Hero.suckPoint.position;
            var com = new CompositeDisposable();
            var moveFunc = go.transform.ParabolicMove(coinPos.position,
             new ParabolaMotionArgs(coinHeight, coinDuration));
            // Each frame advances the parabola by deltaTime. When moveFunc reports arrival, the
            // coin is destroyed, DoPray starts and the per-frame subscription ends; the
            // subscription is also tied to the coin object.
            Observable.EveryUpdate().Subscribe(_ =>
            {
                if (moveFunc(Time.deltaTime))
                {
                    Destroy(go);
                    //刷新表现
                    DoPray();
                    com.Dispose();
                }
            }).AddTo(com, go);
        });
    }

    public bool IsMax()
    {
        return m_isMax;
    }

    /// <summary>
    /// 刷新表现
    /// </summary>
    private void DoPray()
    {
        if (!m_isMax)
        {
            //许愿池内还有空位
            if (!m_pray.activeSelf)
            {
                m_pray.SetActive(true);
            }
            GameUtils.ReplayUiEffect(m_prayFx);
        }
        else
        {
            //许愿池已经装满
            GameUtils.ReplayUiEffect(m_full);
            GameUtils.ReplayUiEffect(m_fullFx);
            m_addFx.SetActive(false);
        }
        m_numTxt.text = string.Format("{0}/{1}", m_wishedNum, maxWishCount); ;

        var dispose = new CompositeDisposable();


        // Target mask offset for the new count; for example, the third wish of five gives 0.5 -
        // 0.6 = -0.1.
        var toOffset = 0.5f - (m_wishedNum * m_offsetDiff);
        var offset = m_curOffSet;

        gameObject.UpdateAsObservable().Subscribe(_ =>
        {
            offset = Mathf.Lerp(offset, toOffset, Time.deltaTime * 0.01f);
            m_render.sharedMaterial.SetTextureOffset("_mask", new Vector2(0, offset));

            // Once the check passes, the offset is set exactly to the target, the fill effect
            // moves to its new height, the chest drops and the praying lock is handled. This
            // per-frame subscription then disposes itself.
            if (offset >= toOffset)
            {
                m_curOffSet = toOffset;
                m_render.sharedMaterial.SetTextureOffset("_mask", new Vector2(0, m_curOffSet));
                if (!m_isMax)
                {
                    m_addFx.transform.localPosition = new Vector3(0, minAddOffset + (m_wishedNum * m_addDiff));
                    if (!m_addFx.activeSelf)
                    {
                        m_addFx.SetActive(true);
                    }
                }

                DoDropChest();

                MaxAction();
                dispose.Dispose();
            }
        }).AddTo(dispose);
    }

    private void MaxAction()
    {
        if (m_isMax)
        {
            // A full well keeps m_isPraying set until a Timer callback added with 2 clears it.
            Timer.Instance.Add(2, 0, () => m_isPraying = false);
        }
        else
        {
            m_isPraying = false;
        }
    }

    private void DoDropChest()
    {
        // The chest lands on the side of the well where the hero stands; equal x counts as right.
        Vector3 pos = GameUtils.Hero.transform.position.x >= this.transform.position.x ?
            chestPosRight.position : chestPosLeft.position;

        // The reward row is the wish count capped at maxWishCount; for example, the fourth wish
        // reads WishingWellAward row 4.
        int id = m_wishedNum > maxWishCount ? maxWishCount : m_wishedNum;
        var csvData = CSV.WishingWellAward.getline(id);
        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", csvData.ChestName).Subscribe(go =>
        {
            go.transform.position = coinPos.position;
            // ChestID[0] is the chest config. The remaining ids are dropped from the chest once
            // its Init callback runs, and the chest object is then destroyed with 5.
            CSV.ArrayInt idbag = csvData.ChestID;
            int chestCfgID = idbag[0];
            ChestData chestData = new ChestData(chestCfgID);
            ItemCollect.DoDropAni(go, coinPos.position, pos,
                new ParabolaMotionArgs(2, 0.5f), () =>
                {
                    Chest chest = go.GetSafeComponent<Chest>();
                    chest.Init(chestData, () =>
                    {
                        DestroyAsset des = go.GetSafeComponent<DestroyAsset>();
                        des.Destroy(5);
                        for (int index = 1; index < idbag.Count; index++)
                        {
                            int sdata = idbag[index];
                            ItemCollect.AddDrop(sdata, chest.transform.position,
                                chest.transform.position + chest.DropOffset, true);
                        }
                    });
                    // The collider is enabled only after the throw animation lands.
                    go.GetComponent<Collider2D>().enabled = true;

                    debug.log("祈祷次数: ", m_wishedNum, ", 宝箱名称: ", csvData.ChestName, ", 宝箱ID: ", chestCfgID);
                });
        });
    }
}
