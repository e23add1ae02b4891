/*
 * Android implementation of the platform gateway. Game requests such as payment, ads, quit and
 * reward codes go to static methods of one Java class, and analytics calls go to static methods of
 * a second Java class through the Td agent. Each static Java handle is created on first use and
 * then cached. Requests sent through SendMsgToAndroid are posted to the Android UI thread through
 * the current activity, so they return before the Java side runs. SendEvent turns named game
 * events with positional arguments into analytics calls built by OnEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidPlatformGateway : PlatformGateway {
    /// <summary>
    /// JAVA_CLASS receives the game requests and TD_CLASS the analytics calls. UNITY_CLASS is read
    /// only for its static currentActivity field.
    /// </summary>
    private static string JAVA_CLASS = "com.zenbevik.natives.Pay";
    private static string TD_CLASS = "com.zenbevik.natives.Statistics";
    private static string UNITY_CLASS = "com.unity3d.player.UnityPlayer";

    private static AndroidJavaClass _agent;
    private static AndroidJavaClass _agentTd;
    private static AndroidJavaObject _activity;

    /// <summary>
    /// Creates the Java class handle on the first call and reuses it afterwards. GetTdAgent does
    /// the same for the analytics class.
    /// </summary>
    static AndroidJavaClass GetAgent() {
        if (_agent == null) {
            _agent = new AndroidJavaClass(JAVA_CLASS);
        }
        return _agent;
    }

    static AndroidJavaClass GetTdAgent() {
        if (_agentTd == null) {
            _agentTd = new AndroidJavaClass(TD_CLASS);
        }
        return _agentTd;
    }

    /// <summary>
    /// Reads UnityPlayer.currentActivity once and caches it. Every later call, including the
    /// UI-thread posts, uses the activity that was current at first use.
    /// </summary>
    static AndroidJavaObject GetActivity() {
        if (_activity == null) {
			AndroidJavaClass jc = new AndroidJavaClass (UNITY_CLASS);
			_activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return _activity;
    }

	/// <summary>
	/// OnAccount runs first, synchronously on the calling thread. The callback receiver is created
	/// next, before androidInit is posted to the UI thread with the activity as its argument.
	/// </summary>
	public override void Init()
    {
		OnAccount();


		AndroidCallBack.InitAndroidCallBack();

		GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(()=>{
			GetAgent ().CallStatic ("androidInit", GetActivity());
    	}));

        Debug.Log("安卓初始化");
	}

    /// <summary>
    /// The Android build offers no more-games entry but does report a quit flow, which is handled
    /// through Quit.
    /// </summary>
    public override bool hasMoreGame {
        get { return false; }
    }

	public override bool hasQuit {
		get { return true; }
	}


	public override void Pay(int id) {
       SendMsgToAndroid("doPay",id);
    }

    public override void ShowMoreGame()
    {
        SendMsgToAndroid("onMoreGame");
    }

    public override void Quit()
    {
        
        SendMsgToAndroid("onBackPressed");
    }

    /// <summary>
    /// Static rather than an override, so callers can reach it without a gateway instance.
    /// </summary>
    public static void RepairPay()
    {
        SendMsgToAndroid("repairPay");
    }

    /// <summary>
    /// 广告展示
    /// </summary>
    /// <param name="id"></param>
    public override void ShowAd(int id)
    {
        SendMsgToAndroid("showAd", id);
       
    }

    /// <summary>
    /// banner
    /// </summary>
    /// <param name="id"></param>
    public override void ShowBannerAd(int id)
    {
        SendMsgToAndroid("showBannerAd", id);
    }

    /// <summary>
    /// 插屏广告
    /// </summary>
    /// <param name="id"></param>
    public override void ShowInterstitialAd(int id)
    {
        SendMsgToAndroid("showInterstitialAd", id);
    }

	public override void ShowVideoAd(int id) {
		SendMsgToAndroid("showVideoAd", id);
	}

    /// <summary>
    /// 广告是否存在判断
    /// </summary>
    /// <param name="id"></param>
    public override void IsShowAd(int id)
    {
        SendMsgToAndroid("isShowAd", id);
    }

    public override void OnRewardCode(string uid, string rewardCode)
    {
        SendMsgToAndroid("onRewardCode", uid, rewardCode);
    }

    public override void OnRewardCode(string rewardCode)
    {
        // Supplies Unity's device unique identifier as the uid and makes the same onRewardCode
        // call as the two-argument form.
        SendMsgToAndroid("onRewardCode", SystemInfo.deviceUniqueIdentifier, rewardCode);
    }

	/// <summary>
	/// Dispatches on evt.name. Each case casts evt to CommonEvent and reads args by position with
	/// fixed types, so a missing argument or a mismatched type throws IndexOutOfRangeException or
	/// InvalidCastException rather than being skipped. Names without a case are ignored.
	/// </summary>
	public override void SendEvent(PlatformGateway.Event evt) {
		switch (evt.name) {
			//关卡使用
			case "LevelUse":
			// LevelUse and Guide share one path, with args (status, level). For ("completed", "3")
			// it sends event "mission_3" with levelStatus "completed" and then calls
			// OnCompleted("3"). A status other than begin, completed or failed gets only the
			// generic event.
			case "Guide": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var startLevel = (string)wrapper.args[0];
					var level = (string)wrapper.args[1];

					var bag = new Dictionary<string, object> ();
					bag.Add ("levelStatus", startLevel);
					OnEvent ("mission_" + level, bag);
					switch(startLevel)
					{
						case "begin":
                            OnBegin(level);
                            break;
						case "completed":
                            OnCompleted(level);
                            break;
						case "failed":
                            // The failure cause is always the fixed text "_failed", not a value
                            // taken from the event.
                            OnFailed (level,"_failed");
							break;
					}

					debug.log("统计: " + evt.name+", 状态: "+startLevel+", 关卡: "+level);
					break;
				}

			//玩家死亡
			case "PlayerDead": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (string)wrapper.args[0];

					var bag = new Dictionary<string, object> ();
					bag.Add ("level", level);
					OnEvent (evt.name, bag);

					debug.log("统计: " + evt.name+", 关卡: "+level);
					break;
				}
			//玩家复活
			case "PlayerRevive": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (string)wrapper.args[0];

					var bag = new Dictionary<string, object> ();
					bag.Add ("level", level);
					OnEvent (evt.name, bag);

					debug.log("统计: " + evt.name+", 关卡: "+level);
					break;
				}

			//击杀boss
			case "BossKill": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (string)wrapper.args[0];

					var bag = new Dictionary<string, object> ();
					bag.Add ("level", level);
					OnEvent (evt.name, bag);

					debug.log("统计: " + evt.name+", 关卡: "+level);
					break;
				}

			//首次通过关卡
			case "LevelFirstPass": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (string)wrapper.args[0];
					var playerLevel = StringTool.toString((int)wrapper.args[1]);

					var bag = new Dictionary<string, object> ();
					bag.Add ("playerLevel", playerLevel);
					// The level goes into the event name rather than the bag: LevelFirstPass with
					// level "5" becomes "LevelFirstPass_5".
					var eventType = string.Format("{0}_{1}", evt.name, level);
					OnEvent (eventType, bag);

					debug.log("统计: " + eventType+", 玩家等级: "+playerLevel);
					break;
				}

			//武器通过关卡
			case "WeaponLevelPass": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var id = (int)wrapper.args[0];
					var weaponId = id.ToString();
					var level = (string)wrapper.args[1]; 
					var weaponLevel = ((int)wrapper.args[2]).ToString();

					var bag = new Dictionary<string, object> ();
					bag.Add ("level", level);
					bag.Add ("wpnLevel", weaponLevel);
					var eventType = string.Format("{0}_{1}", evt.name, weaponId);
					OnEvent (eventType, bag);

					debug.log("统计: " + eventType+", 关卡: "+level+", 武器等级: "+weaponLevel);
					break;
				}

			//武器升级
			case "WeaponUpdate": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var weaponId = ((int)wrapper.args[0]).ToString();
					var weaponLevel = ((int)wrapper.args[1]).ToString();

					var bag = new Dictionary<string, object> ();
					bag.Add ("wpnLevel", weaponLevel);
					var eventType = string.Format("{0}_{1}", evt.name, weaponId);
					OnEvent (eventType, bag);

					debug.log("统计: " + eventType+", 武器等级: "+weaponLevel);
					break;
				}

			//完成任务
			case "TaskFinish": {
					// The empty bag makes OnEvent take its branch that sends a null parameter map.
					var bag = new Dictionary<string, object> ();
					OnEvent (evt.name, bag);

					debug.log("统计: " + evt.name);
					break;
				}

			//通关的的某个精灵
			case "LevelPassSprite": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (string)wrapper.args[0];
					var spriteId = StringTool.toString((int)wrapper.args[1]);

					var bag = new Dictionary<string, object> ();
					bag.Add ("level", level);
					bag.Add ("spriteId", spriteId);

					OnEvent (evt.name, bag);

					debug.log("统计: " + evt.name+", 关卡: "+level+", 精灵编号: "+spriteId);
					break;
				}

			//击杀怪物
			case "MonsterKill": {
					//获取参数
					var wrapper = (PlatformGateway.CommonEvent)evt;
					//获取参数
					var level = (int)wrapper.args[0];
					var killId = (string)wrapper.args[1];
					var killNum = StringTool.toString((int)wrapper.args[2]);

					var bag = new Dictionary<string, object> ();
					bag.Add ("killNum", killNum);
					var eventType = string.Format("{0}_{1}_{2}", evt.name, level, killId);
					OnEvent (eventType, bag);

					debug.log("统计: " + eventType+", 击杀数量: "+killNum);
					break;
				}
		}
	}

    /// <summary>
    /// Builds the event name and key from the inputs. ("enter", "4", "1-2", "ok") sends "enter_1-2"
    /// with one parameter, map_4 = "ok".
    /// </summary>
    public void OnMissionEvent(string eventName, string mapId, string mapIndexInfo, string status)
    {
        var bag = new Dictionary<string, object>();
        bag.Add("map_" + mapId, status);
        OnEvent(eventName + "_" + mapIndexInfo, bag);
    }


    //账号登录
    public static void OnAccount() {
        // Passes the cached activity to the Java analytics method. Init calls this before anything
        // else.
        GetTdAgent().CallStatic("onAccount",GetActivity());
	}

	//订单请求
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) {
        GetTdAgent().CallStatic("onChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	}

	//订单成功
	public static void OnChargeSuccess(string orderId) {
        GetTdAgent().CallStatic("onChargeSuccess", orderId);
	}

	//派发奖励
	public static void OnReward(double virtualCurrencyAmount, string reason) {
        GetTdAgent().CallStatic("onReward", virtualCurrencyAmount, reason);
	}

	//购买物品
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) {
        GetTdAgent().CallStatic("onPurchase", item, itemNumber, priceInVirtualCurrency);
	}

	//物品使用
	public static void OnUse(string item, int itemNumber) {
        GetTdAgent().CallStatic("onUse", item, itemNumber);
	}

	//关卡进入/开始
	public static void OnBegin(string missionId) {
        GetTdAgent().CallStatic("onBegin", missionId);
	}

	//关卡完成
	public static void OnCompleted(string missionId) {
        GetTdAgent().CallStatic("onCompleted", missionId);
	}

	//关卡失败
	public static void OnFailed(string missionId, string cause) {
        GetTdAgent().CallStatic("onFailed", missionId, cause);
	}

	//通用
	public static void OnEvent(string actionId, Dictionary<string,object> parameters) {
        // Converts the C# dictionary to a java.util.HashMap through raw JNI before calling
        // onEvent. A null or empty dictionary sends a null map instead.
        if (parameters!=null && parameters.Count>0)
        {
			int size = parameters.Count;
			AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap", size);
			// The method ID for put is looked up once per call and reused for every entry. The
			// two-element args array is overwritten on each iteration, because CreateJNIArgArray
			// converts it immediately.
			System.IntPtr method_Put = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", 
				"(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2];
			foreach(KeyValuePair<string, object> kvp in parameters)
			{
				args[0] = new AndroidJavaObject("java.lang.String", kvp.Key);
				// Strings become java.lang.String. Any other value is turned into text and passed
				// to Double's String constructor, so it must print as a number; for example, the
				// int 3 becomes "3" and then 3.0.
				if (kvp.Value is string && kvp.Value != null)
				{
					args[1] = new AndroidJavaObject("java.lang.String", kvp.Value);
				}
				else
				{
					args[1] = new AndroidJavaObject("java.lang.Double", string.Empty + kvp.Value);
				}

				AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), method_Put, AndroidJNIHelper.CreateJNIArgArray(args));
			}
			GetTdAgent().CallStatic("onEvent", actionId, hashMap);
        }else{
            GetTdAgent().CallStatic("onEvent", actionId, null);
        }
        
	}


    //func 调用的安卓静态方法名
    //data 传给安卓的数据
    public static void SendMsgToAndroid(string func, int data)
    {
		// Posts the static call to the Android UI thread and returns at once. The lambda captures
		// func and data, and any failure in the Java call happens later on that thread, not in the
		// caller.
		GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(()=>{
			GetAgent ().CallStatic (func, data);
		}));
    }

    public static void SendMsgToAndroid(string func, string data)
    {
        GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(() => {
			GetAgent ().CallStatic (func, data);
        }));
    }

    public static void SendMsgToAndroid(string func, string uid, string data)
    {
        GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(() => {
			GetAgent ().CallStatic (func, uid, data);
        }));
    }

    /// <summary>
    /// Overload for Java methods that take no arguments, such as onMoreGame and onBackPressed.
    /// </summary>
    public static void SendMsgToAndroid(string func)
    {
        GetActivity().Call("runOnUiThread", new AndroidJavaRunnable(() => {
			GetAgent ().CallStatic (func);
        }));
    }
}
