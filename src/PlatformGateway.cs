using UnityEngine;

/// <summary>
/// Default gateway: every operation does nothing, and subclasses such as AndroidPlatformGateway
/// override what their platform supports.
/// </summary>
public class PlatformGateway : MonoBehaviour {

    /// <summary>
    /// One shared event object is reused for every SendEvent(string, ...) call; each call
    /// overwrites name and args, so receivers must not keep it past the call.
    /// </summary>
    CommonEvent commonEvt = new CommonEvent(null, null);
    /// <summary>
    /// 发送事件
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="args"></param>
    public void SendEvent(string evt, params object[] args) {
        commonEvt.name = evt;
        commonEvt.args = args;
        // Resolves to the virtual SendEvent(Event), so the platform subclass handles it.
        SendEvent(commonEvt);
    }

    public abstract class Event {
        public string name;

        public Event(string name) {
            this.name = name;
        }
    }

    public sealed class CommonEvent : Event {
        public object[] args;

        public CommonEvent(string name, object[] args) : base(name) {
            this.args = args;
        }
    }

    public virtual bool hasMoreGame => false;

    public virtual bool hasQuit => false;

    public virtual void Init() { }


    /// <summary>
    /// 平台相关事件发送
    /// 用于统计
    /// </summary>
    /// <param name="evt"></param>
    public virtual void SendEvent(Event evt) { }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="id">物品编号</param>
    public virtual void Pay(int id) {
        
    }

    public virtual void ShowMoreGame() {

    }

    public virtual void Quit() {

    }

    /// <summary>
    /// banner
    /// </summary>
    /// <param name="id"></param>
    public virtual void ShowBannerAd(int id) {

    }

    /// <summary>
    /// 广告展示
    /// </summary>
    /// <param name="id"></param>
    public virtual void ShowAd(int id) {

    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    /// <param name="id"></param>
    public virtual void ShowInterstitialAd(int id) {

    }

	public virtual void ShowVideoAd(int id) {

	}

    /// <summary>
    /// 广告是否存在
    /// </summary>
    /// <param name="id"></param>
    public virtual void IsShowAd(int id)
    {

    }


    /// <summary>
    /// 奖励兑换
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="rewardCode"></param>
    public virtual void OnRewardCode(string uid, string rewardCode) {

    }

    public virtual void OnRewardCode(string rewardCode) {

    }

}
