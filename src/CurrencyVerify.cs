/*
 * Keeps a ledger of currency gained and spent for each currency id and checks the current balance
 * against it. Init loads VerifySave and uses its two dictionaries directly as GetDic and OutDic.
 * SetGetData and SetOutData append entries and hand the dictionaries back to the save, which
 * schedules a write. About 600 seconds of frame time after Init, VerifyData runs once. If it
 * fails, an abnormal result is recorded through SaveManager, input is blocked and a confirm box is
 * shown.
 */
using System.Collections.Generic;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One gain entry: where the amount came from and the amount itself, held as an ObscuredInt.
/// </summary>
public struct CurrencyContent
{
    public Source _Sou;
    public ObscuredInt _Num;

    public CurrencyContent(Source s,ObscuredInt n)
    {
        _Sou = s;
        _Num = n;
    }
}


/// <summary>
/// 货币验证
/// </summary>
public class CurrencyVerify : Singleton<CurrencyVerify>
{
	#region 数据

	/// <summary>
	/// Gain entries per currency id. After Init this is the same dictionary instance as
	/// m_Save.getDic.
	/// </summary>
	Dictionary<int, List<CurrencyContent>> GetDic;

    Dictionary<int, List<ObscuredInt>> OutDic;

    VerifySave m_Save;    

    int m_GetTotalNum;//=> 用总量
    int m_OutTotalNum;//=> 支出总量

    #endregion

    #region 解决老存档问题


    public void Init()
    {
        m_Save = VerifySave.Loads();
        m_Save.Init();
        GetDic = m_Save.getDic;
        OutDic = m_Save.outDic;
        // Runs only for a save whose isOld flag is still set. It clears and saves the flag, then
        // records the current DIAMOND and ENEGY balances as gains under ids 2 and 3.
        if(m_Save.isOld)
        {
            m_Save.isOld = false;
            m_Save.Save();
            SetGetData(2, GameUtils.GetCurrency(AssetType.DIAMOND),Source.Output);
            SetGetData(3, GameUtils.GetCurrency(AssetType.ENEGY), Source.Output);
            // The gain was recorded before this cap is applied. The call passes the difference
            // between the cap and the balance. For example, a balance of 1,400,000 gives -92,336.
            if (GameUtils.GetCurrency(AssetType.DIAMOND) > 1307664)
                GameUtils.SetCurrency(AssetType.DIAMOND, -GameUtils.GetCurrency(AssetType.DIAMOND) + 1307664);
            if (GameUtils.GetCurrency(AssetType.ENEGY) > 527375)
                GameUtils.SetCurrency(AssetType.ENEGY, -GameUtils.GetCurrency(AssetType.ENEGY) + 527375);
        }

        // Counts down 600 seconds of frame time. After the single check, the subscription disposes
        // itself, so VerifyData runs once per Init.
        CompositeDisposable m_dispose = new CompositeDisposable();
        float surplus = 600f;
        Observable.EveryUpdate().Subscribe(
            _ =>
            {
                surplus -= UnityEngine.Time.deltaTime;
                if (surplus <= 0)
                {
                    if (!VerifyData())//=> 失败了
                    {
                        GameUtils.Times(0);
                        Singleton<SaveManager>.Instance.SaveAbnormalResults(true);
                        GameUtils.BlockInputSwitch(true);
                        GameUtils.ShowConfirmBox("786465",
                            string.Format("游戏数据异常,45616{0}265{1}",
                            GameUtils.GetCurrency(AssetType.DIAMOND),
                            GameUtils.GetCurrency(AssetType.ENEGY))
                            , () => { }, "确定");
                    }
                    m_dispose.Dispose();
                }
            }).AddTo(m_dispose);
        
    }
    #endregion

    #region 存储管理
    /// <summary>
    /// 设置得到道具数据
    /// </summary>
    /// <param name="_typ">类型Id</param>
    /// <param name="_num"></param>
    /// <param name="_sou"></param>
    public void SetGetData(int _typ, int _num, Source _sou = Source.Output)
    {
        // Init must run first, because GetDic stays null until then. A new id gets an empty list
        // before the entry is added.
        if (GetDic.ContainsKey(_typ))
        {
            GetDic[_typ].Add(new CurrencyContent(_sou,_num));
        }
        else
        {
            GetDic.Add(_typ, new List<CurrencyContent>());
            GetDic[_typ].Add(new CurrencyContent(_sou, _num));
        }

        // Hands back the dictionary, which is the save's own instance, mainly so the save
        // schedules its delayed write.
        m_Save.SetGetData(GetDic);
    }
    /// <summary>
    /// 设置怼出去道具数据
    /// </summary>
    /// <param name="_typ"></param>
    /// <param name="_num"></param>
    public void SetOutData(int _typ, int _num)
    {
        if (OutDic.ContainsKey(_typ))
        {
            OutDic[_typ].Add(_num);
        }
        else
        {
            OutDic.Add(_typ, new List<ObscuredInt>());
            OutDic[_typ].Add(_num);
        }

        // Like SetGetData, this mainly triggers the delayed save.
        m_Save.SetOutData(OutDic);
    }
    #endregion

    /// <summary>
    /// 数据验证
    /// </summary>
    /// <returns></returns>
    public bool VerifyData()
    {
        // For each id in GetDic, sums the spends and the gains. The check fails when gains minus
        // spends plus a margin of 2000 is less than or equal to the current balance. For example,
        // gained 10,000, spent 3,000 and balance 9,500 gives 9,000 <= 9,500, which returns false.
        m_GetTotalNum = 0;
        m_OutTotalNum = 0;
        foreach (var item in GetDic)
        {
            // Indexes OutDic with each GetDic key, so that key must exist in OutDic too.
            // VerifySave.Init seeds ids 2 and 3 in both dictionaries.
            for (int i = 0; i < OutDic[item.Key].Count; i++)
            {
                m_OutTotalNum += OutDic[item.Key][i];
            }
            for (int i = 0; i < item.Value.Count; i++)
            {
                m_GetTotalNum += item.Value[i]._Num;
            }
            debug.log("得到", m_GetTotalNum, "消费", m_OutTotalNum, "当前", GameUtils.GetCurrency(MathTool.toEnum<AssetType>(item.Key)));
            if (m_GetTotalNum - m_OutTotalNum + 2000 <= GameUtils.GetCurrency(MathTool.toEnum<AssetType>(item.Key)))
            {
                return false;
            }
            // Resets the totals so that each id is checked on its own. The method returns false at
            // the first id that fails.
            m_OutTotalNum = 0;
            m_GetTotalNum = 0;
        }
        return true;
    }
}
