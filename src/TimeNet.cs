/*
 * Fetches a server time over HTTP in two ways. NetTime queues a callback in a static list, and
 * Request starts a single request at a time, guarded by inRequest and watched by a UniRx timer.
 * ComeBack then retries on timeout up to a limit, and afterwards hands m_NetTimeBag to every
 * queued callback. GetTimeData and SaveStartTime fetch the time on their own path, store the
 * response text on success and raise doneSaveTime. Analysis turns the response text into a local
 * DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BayatGames.SaveGamePro;
using UniRx;

public class NetTimeBag
{
    /// <summary>
    /// Outcome of the queued request. On timeout or error, the time is the local clock rather than
    /// server time.
    /// </summary>
    public NetState _netState;
    public DateTime _dateTime;
}

public class TimeNet : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one used.
    /// </summary>
    public static TimeNet ins;
    /// <summary>
    /// Raised after each successful time save, whether started by GetTimeData or by SaveStartTime.
    /// </summary>
    public Action doneSaveTime;

    /// <summary>
    /// 超时次数
    /// </summary>
    private int RangNum;

    //最大超时次数
    private int TimeoutNum;

    private CompositeDisposable disposable;

    private Coroutine m_RequestRoutine;

    //访问网页地址
    string url = "http://time.example:7079/GetTime.ashx";
    /// <summary>
    /// ComeBack retries while TimeoutNum is 3 or less. Timeouts at counts 0 to 3 each retry, and
    /// the timeout at count 4 gives up, making five attempts in all.
    /// </summary>
    int TimeoutMaxNum = 3;
    /// <summary>
    /// Seconds the timer waits before treating the request as timed out.
    /// </summary>
    float m_Timeout = 2;


    NetTimeBag m_NetTimeBag = new NetTimeBag();

    //使用是否成功获取网络时间
    static bool isOnNetTime = true;
    //如果成功则可以发送请求，失败则请求结束之前无法发送请求
    static bool inRequest = true;

    /// <summary>
    /// Static list shared by all instances. A callback is served by whichever request finishes
    /// next.
    /// </summary>
    static List<Action<NetTimeBag>> RequestList = new List<Action<NetTimeBag>>();             //请求队列

    void Awake()
    {
        ins = this;
    }

    void Start()
    {

    }

    //开始请求
    public void Request()
    {
        // While a request is in flight, further calls return at once, and their callbacks wait for
        // that request's result.
        if (inRequest)
        {
            inRequest = false;
            TimeoutMonitor();
            m_RequestRoutine = StartCoroutine(OnRequest());
        }
    }

    /// <summary>
    /// 超时监控
    /// </summary>
    void TimeoutMonitor()
    {
        disposable = new CompositeDisposable();
        // Fires once after m_Timeout. It records a timeout, stops the download coroutine and
        // reports through ComeBack.
        Observable.Timer(TimeSpan.FromSeconds(m_Timeout)).Subscribe(_ =>
        {
            m_NetTimeBag._netState = NetState.Timeout;
            m_NetTimeBag._dateTime = System.DateTime.Now;
            disposable.Dispose();                  //释放监视线程
            if (m_RequestRoutine != null)
            {
                StopCoroutine(m_RequestRoutine);   //停止上去的请求
                m_RequestRoutine = null;
            }
            ComeBack();                                      //开始回调
        }).AddTo(disposable);
    }

    IEnumerator OnRequest()
    {

        WWW www = new WWW(url);
        yield return www;

        // The state stays Null if the download neither reports an error nor completes.
        NetState state = NetState.Null;
        System.DateTime data = System.DateTime.Now;

        if (!string.IsNullOrEmpty(www.error))                   //错误回调
        {
            state = NetState.Mistake;
        }
        else if (www.isDone)
        {
            state = NetState.Succeed;
            data = Analysis(www.text);
        }
        m_NetTimeBag._netState = state;
        m_NetTimeBag._dateTime = data;
        ComeBack();
    }

    private void ComeBack()
    {
        // Only the first of the timer or the download to report gets past this check. Disposing
        // the timer here also cancels it once the download has won.
        if (!inRequest)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
            inRequest = true;

            if (m_NetTimeBag._netState == NetState.Timeout)
            {
                if (TimeoutNum <= TimeoutMaxNum)          //超时回调
                {
                    TimeoutNum++;
                    // Request immediately sets inRequest back to false, so the retry keeps the
                    // queue waiting.
                    Request();
                }
                else
                {
                    TimeoutNum = 0;
                    DisposeComeBackData();
                }
            }
            else
            {
                TimeoutNum = 0;
                DisposeComeBackData();
            }
        }
    }

    /// <summary>
    /// 处理请求队列中请求
    /// </summary>
    private void DisposeComeBackData()
    {
        // The queue is copied and cleared first, so a callback that calls NetTime again lands in
        // the fresh list and is not run in this pass.
        List<Action<NetTimeBag>> pending = new List<Action<NetTimeBag>>(RequestList);
        RequestList.Clear();
        for (int i = 0; i < pending.Count; i++)
        {
            if (pending[i] != null)
            {
                pending[i](m_NetTimeBag);
            }
        }
    }

    public void NetTime(Action<NetTimeBag> CallBack)
    {
        // A delegate already queued is not added twice, but Request is still attempted.
        if (!RequestList.Contains(CallBack))
        {
            RequestList.Add(CallBack);
        }

        Request();
    }


    /// <summary>
    /// 储存游戏开始的时间
    /// </summary>
    public void GetTimeData()
    {
        StartCoroutine(GetTime());
    }

    //获取时间
    IEnumerator GetTime()
    {
        WWW www = new WWW(url);
        yield return www;

        // On error nothing is saved and doneSaveTime is not raised.
        if (www.isDone && string.IsNullOrEmpty(www.error))                 //isDone判断是否请求完成
        {
            Compare(www);
        }
    }


    //接受回调
    public void Compare(WWW www)
    {
        Singleton<SaveManager>.Instance.SaveCurTime(www.text);
        if (doneSaveTime != null)
            doneSaveTime();
    }

    /// <summary>
    /// 保存关卡开始时间
    /// </summary>
    /// <param name="missionID"></param>
    public void SaveStartTime(int missionID)
    {
        StartCoroutine(GetCurTime(missionID));
    }

    IEnumerator GetCurTime(int missionID)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))                 //isDone判断是否请求完成
        {
            DoSave(www, missionID);

        }
    }

    public void DoSave(WWW www, int missionID)
    {
        // The key carries the mission id. For example, mission 5 is stored under "StartTime5", and
        // Compare then also stores the text and raises doneSaveTime.
        SaveGame.Save<string>(string.Format("StartTime{0}", missionID.ToString()), www.text);
        Compare(www);
    }



    /// <summary>
    /// The text is read as whole seconds since the Unix epoch. Appending seven zeros turns it into
    /// 100-ns ticks, so "60" becomes 600000000 ticks, one minute after the local epoch. Text that
    /// is not a number makes long.Parse throw.
    /// </summary>
    public DateTime Analysis(string time)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        long msTime = long.Parse(time + "0000000");
        TimeSpan toNow = new TimeSpan(msTime);
        return startTime.Add(toNow);
    }
}
