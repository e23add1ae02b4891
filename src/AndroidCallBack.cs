/*
 * Receives callbacks from the native Android side by method name and relays them into the game.
 * Most ad callbacks only log, and a few raise vp_GlobalEvent events; the video completion and
 * close events also pass the native string along. Payment, repair-payment and reward-code results
 * arrive as JSON text, are parsed with UltimateJson and handed to GameUtils, while the quit result
 * is passed on as raw text. The receiver lives on a persistent GameObject created by
 * InitAndroidCallBack.
 */
using UnityEngine;

public class AndroidCallBack : MonoBehaviour {

    private static AndroidCallBack _ins;
    /// <summary>
    /// Caches the receiver it creates on first call. InitAndroidCallBack leaves this cache
    /// untouched, so an object made by calling it directly is not the one Ins returns.
    /// </summary>
    public static AndroidCallBack Ins() {
        if (_ins == null) {
            _ins = InitAndroidCallBack();
        }
        return _ins;
    }

    /// <summary>
    /// Builds a new GameObject with this component each time it is called, and runs Init on it
    /// before returning.
    /// </summary>
    public static AndroidCallBack InitAndroidCallBack() {

        GameObject obj = new GameObject();
        AndroidCallBack acb = obj.AddComponent<AndroidCallBack>();
        acb.Init();
        // Keeps the receiver alive across scene loads, so callbacks that arrive after a scene
        // change still find it.
        DontDestroyOnLoad(obj);
        return acb;
    }


	void OnGUI() {

	}

	// Use this for initialization
	public void Init()
    {
        // Renames the GameObject. Messages addressed by GameObject name reach this receiver only
        // if the sender uses this same name.
        name = "zenbevik";

    }

    void Start()
    {
    }


    //广告回调

    //视频广告初始化是否成功
    public void onVideoAdReady()
    {
        Debug.Log("onVideoAdReady");
    }
    //视频广告初始化失败
    public void onVideoAdFailed(string errMsg)
    {
        Debug.Log("onVideoAdFailed");
    }

    //异步播放视频成功
    public void onVideoAdPlayStart()
    {
        vp_GlobalEvent.Send("OnVideoAdPlay");
        Debug.Log("onVideoAdPlayStart");
    }
    //异步播放视频完成
    public void onVideoAdPlayComplete(string reward)
    {
        // Forwards the native reward string, unparsed, as the OnVideoAdComplete payload.
        vp_GlobalEvent<string>.Send("OnVideoAdComplete", reward);
        Debug.Log("onVideoAdPlayComplete");
    }
    //异步播放视频出错
    public void onVideoAdPlayFailed(string msg)
    {
        Debug.Log("onVideoAdPlayFailed");
    }
    //视频广告关闭
    public void onVideoAdClose(string msg)
    {
        vp_GlobalEvent<string>.Send("OnVideoAdClose", msg);
        Debug.Log("onVideoAdClose");
    }

    //插屏广告展示成功回调
    void onInterstitialAdShow(string reward)//下发奖励
    {

        Debug.Log("onInterstitialAdShow");
        // The reward argument is not forwarded, so listeners get OnInterstitialAdComplete with no
        // payload.
        vp_GlobalEvent.Send("OnInterstitialAdComplete");
    }
    //插屏广告缓存更新成功回调
    void onInterstitialAdReady()
    {
        Debug.Log("onInterstitialAdReady");
    }
    //插屏广告缓存更新失败
    void onInterstitialAdFailed(string errMsg)
    {
        Debug.Log("onInterstitialAdFailed");
    }
    //插屏广告被点击
    void onInterstitialAdClick()
    {
        Debug.Log("onInterstitialAdClick");

    }
    //插屏展示关闭
    void onInterstitialAdClose()
    {
        Debug.Log("onInterstitialAdClose");
    }
    //激励广告播放成功回调(下发奖励)
    void onAdShow()
    {
        Debug.Log("onAdShow");
        vp_GlobalEvent.Send("OnAdComplete");
    }
    //信息流成功点击
    void onAdClick()
    {
        Debug.Log("onAdClick");
    }
    //信息流失败回调
    void onAdFailed(string errMsg)
    {
        Debug.Log("onAdFailed");
    }
    //Banner广告播放成功
    void onBannerAdShow()
    {
        vp_GlobalEvent.Send("OnBannerAdComplete");
        Debug.Log("onBannerAdShow");
    }

    //Banner广告被点击
    void onBannerAdClick()
    {
        Debug.Log("onBannerAdClick");
    }
    
    //Banner广告播放失败
    void onBannerAdFailed(string errMsg)
    {
        Debug.Log("onBannerAdFailed");
    }

    /// <summary>
    /// 广告是否存在
    /// </summary>
    /// <param name="status"></param>
    void isShowAd(bool status)
    {
        Debug.Log("isShowAd");

    }

    /// <summary>
    /// 支付成功
    /// </summary>
    /// <param name="status"></param>
    void onPayFinish(string status)
    {
		// status is JSON text, and the parsed object goes to GameUtils rather than the raw string.
		// onRepairPayFinish and onRewardCodeBack follow the same pattern.
		GameUtils.OnGetPayCode (UltimateJson.JsonObject.Deserialise (status));
    }

	void onRepairPayFinish(string pid) {
		GameUtils.OnGetRepairAward (UltimateJson.JsonObject.Deserialise (pid));
	}

    /// <summary>
    /// 退出游戏
    /// </summary>
    /// <param name="status"></param>
    void onQuitCallBack(string status)
    {

		// Unlike the payment callbacks, the quit status is passed on without JSON parsing.
		GameUtils.OnQuitCall (status);
	}

    /// <summary>
    /// 奖励兑换
    /// </summary>
    /// <param name="reward"></param>
    void onRewardCodeBack(string reward)
    {
		GameUtils.OnGetRewardCode(UltimateJson.JsonObject.Deserialise(reward));
    }
}
