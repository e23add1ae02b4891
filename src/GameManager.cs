/*
 * Sets up and drives the game's modules from one singleton MonoBehaviour. Awake sets new
 * anti-cheat keys and checks that the saved data belongs to this device. It then initializes
 * logging, the timer, audio volumes and every IGameModule, and outside test mode it also keeps the
 * object across scenes and starts the new-player flow, guide and first UI. Modules are created in
 * a fixed order, each running OnModuleInit, and then receive OnModulePrepared and
 * OnModuleInitComplete as whole-list passes. Each frame the timer and modules update and Escape
 * can request a quit, while InitPool fills the prefab pool one entry per frame.
 */
using CSV;
using FairyGUI;
using GuideSpace;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UniRx;
using Util;

public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Holds modules in creation order, which is the order every lifecycle and per-frame call uses.
    /// </summary>
    [HideInInspector]
    public List<IGameModule> moduleList;

    private MapConfig m_mapConfig;

    private PlatformGateway m_PlatformGateway;

    private AppleIAP m_AppleIAP;

    private AudioSource m_Audio;                        //声音播放器

    private float m_musicVol;                           // 音乐音量

    private float m_audioVol;                           // 音效音量

    public bool IsTest = true;

    public bool SkinTest = false;

    public bool SkipGuide = true;

    public VideoPlayer video;

    //------------------------------------------------------------

    public MapConfig mapConfig
    {
        get {
            if (m_mapConfig != null)
            {
                return m_mapConfig;
            }

            // Loaded from Resources once; when the asset is missing, an empty MapConfig is created
            // so callers never get null.
            m_mapConfig = (MapConfig)Resources.Load("MapConfig", typeof(MapConfig));
            if (m_mapConfig == null)
                m_mapConfig = ScriptableObject.CreateInstance<MapConfig>();

            return m_mapConfig;
        }
    }

    public Dictionary<string, MapConfig.MapInfo> GetMapDic()
    {
        return mapConfig.GetMapDic();
    }

    public PlatformGateway platformGateway
    {
        get { return m_PlatformGateway; }
    }

    public AppleIAP appleIAP
    {
        get { return m_AppleIAP; }
    }

    public AudioSource audioInstance
    {
        get { return m_Audio; }
    }

    public float musicVol
    {
        get { return m_musicVol; }
        set
        {
            m_musicVol = value;
            // Each set writes to the save at once; OnInit reads the value back with a default of
            // 1.
            BayatGames.SaveGamePro.SaveGame.Save("MusicVol", value);
        }
    }

    public float audioVol
    {
        get { return m_audioVol; }
        set
        {
            m_audioVol = value;
            BayatGames.SaveGamePro.SaveGame.Save("AudioVol", value);
        }
    }

    public bool isDebug
    {
        // Always false, so OnGUI never draws the console button.
        get { return false; }
    }
    //------------------------------------------------------------

    protected override void Awake()
    {
        base.Awake();
        // The new keys are set before any module is created.
        Encryption();
        // The first run stores this device's identifier. A later run on a device with a different
        // identifier returns before any setup, which skips OptionsDetail, OnInit and the
        // OnBackComplete registration.
        if (!BayatGames.SaveGamePro.SaveGame.Exists("phoneOnly"))
        {
            BayatGames.SaveGamePro.SaveGame.Save("phoneOnly", SystemInfo.deviceUniqueIdentifier);
        }
        else
        {
            string only = BayatGames.SaveGamePro.SaveGame.Load<string>("phoneOnly");
            if (only != SystemInfo.deviceUniqueIdentifier)
            {
                return;
            }
        }
        OptionsDetail();

        OnInit();

        vp_GlobalEvent<bool>.Register("OnBackComplete", BackComplete);
    }

    private void OnInit()
    {

        // Created before the modules, since Update and FixedUpdate call it every frame.
        m_Timer = new Timer();
        m_Audio = UnGfx.GetSafeComponent<AudioSource>(gameObject);
        m_musicVol = BayatGames.SaveGamePro.SaveGame.Load("MusicVol", 1f);
        m_audioVol = BayatGames.SaveGamePro.SaveGame.Load("AudioVol", 1f);
        GenericDataHolder.Instance.Init();
        InitModules();

        if (!IsTest)
        {
            // Only outside test mode does the manager persist across scene loads and start the
            // player flow.
            DontDestroyOnLoad(this);
            SaveManager.Instance.NewPlayerInit(video, () =>
            {
                var temp = new CompositeDisposable();
                // 初始化GUI引导检测
                Observable.NextFrame().Subscribe(_ =>
                {
                    // 初始化引导
                    GetModule<GuideManager>().StartGuide();
                    // The guide starts before the initial screen and input blocker are loaded, and
                    // input blocking is then switched off.
                    GetModule<UIManager>().LoadUI<InitialScreen>();
                    GetModule<UIManager>().LoadUI<BlockInput>();
                    GameUtils.BlockInputSwitch(false);


                    Timer.Instance.Add(3.5f, 0, delegate ()
                    {
                        GameUtils.PlayMusic("BGMlogin");
                    });
                    temp.Dispose();
                }).AddTo(temp);
            });
        }
    }

    void OnGUI()
    {
        if (isDebug)
        {
            if (GUI.Button(new Rect(20, 20, 150, 30), "控制台"))
            {
                SRDebug.Instance.ShowDebugPanel();
            }
        }
    }

    private void Encryption()
    {
        // Random.Range with int arguments excludes the upper bound, so the keys fall in 50000 to
        // 59999 and 70000 to 79999.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey(Random.Range(50000, 60000));
        CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.SetNewCryptoKey(Random.Range(70000, 80000));
    }

    public void OptionsDetail()
    {
        // Requires this GameObject to have at least three children; the third one is passed to
        // CaptureScreenshot.
        GameObject target = gameObject.transform.GetChild(2).gameObject;
        CaptureScreenshot.Init(target);
        CollectLogs.Initialize(true, true, false, true);
        LogsAuxiliary.Ins.Init();
    }

    void InitModules()
    {
        moduleList = new List<IGameModule>();

        // Each InitModule runs OnModuleInit at once, so this list sets the order in which modules
        // initialize.
        InitModule<AchievementManage>();
        InitModule<UIManager>();
        InitModule<PerkManager>();                      // 天赋融合效果
        InitModule<WeaponManager>();
        InitModule<ArmorManager>();
        InitModule<PlayerManager>();
        InitModule<ItemManager>();
        InitModule<RoomManager>();
        InitModule<TaskManager>();
        InitModule<MerchantManager>();
        InitModule<GuideManager>();
        InitModule<SpriteManager>();                    // 小精灵
        InitModule<ActivityManager>();                  // 活动管理器

        // AndroidPlatformGateway is used on every platform; AppleIAP is attached only on iPhone
        // and stays null elsewhere.
        m_PlatformGateway = UnGfx.GetSafeComponent<AndroidPlatformGateway>(gameObject);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            m_AppleIAP = UnGfx.GetSafeComponent<AppleIAP>(gameObject);
        m_PlatformGateway.Init();

        // Both passes run only after every module has run OnModuleInit, so a module may rely on
        // the others from OnModulePrepared onward.
        InvokeModulePreparation();
        InvokeModuleInitComplete();

    }

    private void InitSubSystems()
    {
        PlayerEquipMgr.Instance.Init();
        BagMgr.Instance.Init();
    }

    T InitModule<T>() where T : class, IGameModule, new()
    {
        T module = new T();
        module.OnModuleInit();
        moduleList.Add(module);
        return module;
    }

    public T GetModule<T>() where T : class, IGameModule, new()
    {
        // Matches the exact type, so a subclass of T is not found. A missing module is created and
        // receives OnModuleInit only, not OnModulePrepared or OnModuleInitComplete.
        IGameModule module = moduleList.Find(p => p.GetType() == typeof(T));
        if (module != null)
            return module as T;
        else
            return InitModule<T>();
    }

    public void ResetAllModules()
    {
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnModuleResetData();
        }
    }

    public void ResetModule<T>() where T : class, IGameModule, new()
    {
        // GetModule creates the module if it is absent, so resetting a missing module first
        // initializes it.
        GetModule<T>().OnModuleResetData();
    }

    void InvokeModulePreparation()
    {
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnModulePrepared();
        }
    }

    void InvokeModuleInitComplete()
    {
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnModuleInitComplete();
        }
    }

    void QuitAllModules()
    {
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnModuleQuit();
        }
        // Clearing the list stops every later per-frame and application call to modules.
        moduleList.Clear();
    }

    public void QuitModule<T>() where T : class, IGameModule, new()
    {
        // The module stays in moduleList after OnModuleQuit and still receives updates and
        // application events.
        GetModule<T>().OnModuleQuit();
    }

    void OnApplicationFocus(bool isFocus)
    {
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnApplicationFocus(isFocus);
        }

        if (isFocus)
        {
            debug.log("返回到游戏");
        }
        else
        {
            debug.log("离开游戏");
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Audio pauses before the modules hear of a pause and resumes before they hear of a
        // resume.
        if (pause)
        {
            audioInstance.Pause();
        }
        else
        {
            audioInstance.UnPause();
        }
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnApplicationPause(pause);
        }

        if (pause)
        {
            debug.log("游戏暂停 一切停止");
        }
        else
        {
            debug.log("游戏开始");
        }
    }
    
    private Timer m_Timer;
    void Update()
    {
        // The timer advances before the modules update, and the back key is checked last.
        m_Timer.Update();
        for (int i = 0; i < moduleList.Count; i++)
        {
            moduleList[i].OnModuleUpdate();
        }
        OnBack();
    }

    void FixedUpdate()
    {
        m_Timer.FixedUpdate();
    }

    #region 返回键监听
    GuideSpace.GuideSave guideSave;
    GuideSpace.GuideSave GuideSave
    {
        get
        {
            // Read once from GuideManager's m_save and cached for later frames.
            if (guideSave == null)
            {
                guideSave = GameUtils.GetModule<GuideManager>().m_save;
            }
            return guideSave;
        }
    }

    void OnBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 战斗中不得确认退游
            if (GameUtils.InBattle)
                return;
            // Escape does nothing during battle or a guide level; otherwise platformGateway.Quit
            // handles the request.
            if (GuideSave.isGuidLevel)
                return;//引导中，按返回键无效
            debug.log("监测是否点击手机返回键");
            
            platformGateway.Quit();
        }
    }

    private void BackComplete(bool state)
    {
        // Only a true result quits the application, and the handler is unregistered right after.
        if (state)
        {
            Application.Quit();
            vp_GlobalEvent<bool>.Unregister("OnBackComplete", BackComplete);
        } 
    }
    #endregion

    #region 对象池Api
    public void InitPool(System.Action _callBack)
    {
        GameUtils.CreatePool(GameUtils.GetPoolName(PoolType.Prefab), true);
        StartCoroutine(Initialize(_callBack));
    }

    private IEnumerator Initialize(System.Action _cb)
    {
        // Every data entry costs one frame because of WaitForEndOfFrame, including entries not
        // loaded here, and _cb runs after the last one.
        var e = PoolPrefabs.Instance().Datadic.GetEnumerator();
        while (e.MoveNext())
        {
            var data = PoolPrefabs.getline(e.Current.Key);
            // 寄存在Assets/Resources不能使用　Bundle读取方式
            if ((int)data.pool == 1)
            {
                // The path joins folder and model with a slash, so folder "Enemy" and model "Bat"
                // give "Enemy/Bat". preLoadNum, cullAbove and cullDelay are passed to the pool as
                // ints.
                GameObject g = Resources.Load<GameObject>(string.Format("{0}/{1}",data.folder, data.model));
                GameUtils.AddPrefabIntoPool(g.transform, GameUtils.GetPoolName(PoolType.Prefab), (int)data.preLoadNum, (int)data.cullAbove, (int)data.cullDelay);
            }
            yield return new WaitForEndOfFrame();
        }
        if (_cb != null)
            _cb();
        yield return null;
    }
    #endregion
}
