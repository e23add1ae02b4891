using System.Collections.Generic;
using UniRx;

/// <summary>
/// 同一位置的飘字队列 (GameUtils.ListShowUiTxt): 正在显示时后来的文字排队, 每 0.8 秒出一条。
/// </summary>
public class TxtShow
{
    public List<string> list = new List<string>();      // 待显示的文字
    public bool showing;                                 // 是否正在显示
    public float timer;                                  // 距上一条的时间
    public CompositeDisposable dispose = new CompositeDisposable();   // 逐帧计时的订阅
}
