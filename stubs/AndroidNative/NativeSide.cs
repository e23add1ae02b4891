// Stand-in for the game's Android native plug-in (com.zenbevik.natives.Pay: billing, rewarded video ads, redeem codes,
// repair of unfinished orders, the back-key quit dialog; Statistics: analytics, ignored). Own code written from the calls:
// it runs the posted runOnUiThread work and answers, one frame later as UnitySendMessage does, through the GameObject
// "zenbevik". Answers: unpaid, no reward (ad still "loading"), redeem code refused, no orders to repair, quit confirmed.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidNative
{
    public static class NativeSide
    {
        const string PayClass = "com.zenbevik.natives.Pay";

        /// <summary>Set only by tests: the billing side answers paid.</summary>
        public static bool Paid;
        /// <summary>Set only by tests: the ad plays to its end and rewards.</summary>
        public static bool Rewarded;

        static readonly List<KeyValuePair<string, string>> s_answers = new List<KeyValuePair<string, string>>();

        /// <summary>Hooks the Android bridge (done at launch by the start).</summary>
        public static void Install()
        {
            AndroidJavaObject.OnCall = OnCall;
            EngineLoop.OnUpdate -= Deliver;
            EngineLoop.OnUpdate += Deliver;
            EngineLoop.OnReset -= Clear;
            EngineLoop.OnReset += Clear;
        }

        static void Clear()
        {
            s_answers.Clear();
            Paid = false;
            Rewarded = false;
        }

        static void OnCall(string className, string method, object[] args)
        {
            if (method == "runOnUiThread")
            {
                ((AndroidJavaRunnable)args[0])();
                return;
            }
            if (className != PayClass)
            {
                return;
            }
            switch (method)
            {
                case "doPay":
                    Answer("onPayFinish", "{\"id\":" + args[0] + ",\"status\":" + (Paid ? "true" : "false") + "}");
                    break;
                case "showVideoAd":
                    if (Rewarded)
                    {
                        Answer("onVideoAdPlayStart", null);
                        Answer("onVideoAdPlayComplete", "reward");
                        Answer("onVideoAdClose", "");
                    }
                    else
                    {
                        Answer("onVideoAdClose", "loading");
                    }
                    break;
                case "onRewardCode":
                    Answer("onRewardCodeBack", "{\"status\":8}");
                    break;
                case "onBackPressed":
                    Answer("onQuitCallBack", "true");
                    break;
            }
        }

        static void Answer(string method, string arg)
        {
            s_answers.Add(new KeyValuePair<string, string>(method, arg));
        }

        static void Deliver()
        {
            if (s_answers.Count == 0)
            {
                return;
            }
            KeyValuePair<string, string>[] now = s_answers.ToArray();
            s_answers.Clear();
            GameObject receiver = GameObject.Find("zenbevik");
            foreach (KeyValuePair<string, string> a in now)
            {
                if (receiver != null)
                {
                    if (a.Value == null) receiver.SendMessage(a.Key);
                    else receiver.SendMessage(a.Key, a.Value);
                }
            }
        }
    }
}
