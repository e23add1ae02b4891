/*
 * Base for one statistic event: the constructor stores its arguments and runs DoData at once,
 * where subclasses set Id, update the saved count and set Changed.
 */
using System;
using BayatGames.SaveGamePro;

/// <summary>
/// 基类
/// </summary>
public class StatisticsBase
{
    #region Parameter

    protected object[] Args;    //参数
    public string Id { get; protected set; }

    /// <summary>
    /// 方便获取数据
    /// </summary>
    public int Num
    {
        get
        {
            // Every read and write goes straight to SaveGame under Id, so Id must be set before
            // Num is used; a missing key reads as 0.
            return SaveGame.Exists(Id) ? SaveGame.Load<int>(Id) : 0;
        }
        set
        {
            SaveGame.Save(Id, value);
        }
    }

    /// <summary>
    /// 数据被修改
    /// </summary>
    public bool Changed { get; protected set; }

    #endregion

    #region Unity Func

    public StatisticsBase(params object[] _args)
    {
        Args = _args;
        Changed = false;
        DoData();
    }
    #endregion
    
    public virtual void DoData() { }
    
}
