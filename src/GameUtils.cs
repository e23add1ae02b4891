/*
 * A static toolbox of extension and helper methods used across the game. It reaches game modules
 * through the GameManager singleton and opens UI panels through UIManager. It also drives
 * PlayMaker FSMs on spawned "release" objects, manages PathologicalGames spawn pools, FairyGUI
 * packages and effects, audio, PolyNav2D movement, random selection and tower-layer defence setup.
 * Most methods are stateless wrappers, but a few share static state: sb is used by both
 * ShowTips(params) and the AddText/GetText pair, shaderPool caches shader lookups, m_txtDic queues
 * floating texts per screen position, and curDef/uplay hold the layout computed by RangDef.
 * Release helpers load an object under Scene and fill its "main" FSM variables before sending
 * "DoRelease", and that order matters.
 */
using UniRx;
using UniRx.Triggers;

public static class GameUtils {
    #region Public

    /// <summary>
    /// mini and max bound the range isLook accepts; a coordinate below -0.1 or above 1.1 on either
    /// axis makes isLook return true.
    /// </summary>
    public const float mini = -0.1f;
    public const float max = 1.1f;
    /// <summary>
    /// Written only by GetWishingWell in this class, so it holds whichever well was passed in last.
    /// </summary>
    public static WishingWell m_well;
    /// <summary>
    /// Backing store for CurDef. RangDef replaces it with a new dictionary or with the one saved
    /// for a layer, so a caller holding an older reference does not see later layouts.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, int> curDef;
    /// <summary>
    /// Set by RangDef to the first layer of the defence group the current layer belongs to; RangDef
    /// shows a worked example.
    /// </summary>
    public static int uplay;

    /// <summary>
    /// Shared buffer. ShowTips(params) clears it before appending, so any text gathered by AddText
    /// and not yet taken with GetText is lost when ShowTips(params) runs.
    /// </summary>
    private static readonly System.Text.StringBuilder sb = new System.Text.StringBuilder();

    /// <summary>
    /// UI管理器
    /// </summary>
    public static UIManager UiMgr => GetModule<UIManager>();

    /// <summary>
    /// 道具管理器
    /// </summary>
    public static ItemManager ItemMgr => GetModule<ItemManager>();

    /// <summary>
    /// 玩家管理器
    /// </summary>
    public static PlayerManager PlayerMgr => GetModule<PlayerManager>();

    /// <summary>
    /// 角色管理器
    /// </summary>
    public static RoomManager RoomMgr => GetModule<RoomManager>();

    /// <summary>
    /// 战斗界面的主Ui
    /// </summary>
    public static BattleUI BattleUi => UiMgr.GetUI<BattleUI>();

    /// <summary>
    /// 战斗界面的精灵Ui
    /// </summary>
    public static SpriteUI SpriteUi => UiMgr.GetUI<SpriteUI>();

    /// <summary>
    /// 角色实例
    /// </summary>
    public static Player Hero => GetModule<RoomManager>().Player;

    /// <summary>
    /// Like the other module shortcuts here, each read calls GetModule again rather than caching
    /// the RoomManager.
    /// </summary>
    public static BattleObject HeroObj => GetModule<RoomManager>().PlayerObj;

    /// <summary>
    /// 战斗场景管理实例
    /// </summary>
    public static MapScene Scene => GetModule<RoomManager>().GameScene;

    public static ArmorManager ArmorMag => GetModule<ArmorManager>();

    /// <summary>
    /// InBattle and InTower are read from the SaveManager singleton on every access, so they
    /// reflect its current answer rather than a stored value.
    /// </summary>
    public static bool InBattle => Singleton<SaveManager>.Instance.IsInBattle();

    public static bool InTower => Singleton<SaveManager>.Instance.IsInTower();

    /// <summary>
    /// 获取游戏模块
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T GetModule<T>() where T : class, IGameModule, new() {
        // Every module shortcut above funnels through here. T must be a class implementing
        // IGameModule with a parameterless constructor, and the lookup itself is done by
        // GameManager.
        var _instance = MonoSingleton<GameManager>.Instance.GetModule<T>();
        return _instance;
    }

    /// <summary>
    /// 一般的quiterror弹出框
    /// </summary>
    /// <param name="tips"></param>
    public static void ShowTips(string tips) {
        // An empty string opens no panel; only a non-empty message loads TipsUI.
        if (tips.Length < 1)
            return;
        UiMgr.LoadUI<TipsUI>(ui => { ui.ShowTips(tips); });
    }

    /// <summary>
    /// 传入能多次使用的quierror弹出框
    /// </summary>
    /// <param name="tips"></param>
    public static void ShowTips(params string[] tips) {
        // Clears the shared builder, then joins all parts with no separator, so ("Gold ", "+",
        // "10") becomes "Gold +10". The callback reads sb at the time LoadUI invokes it.
        sb.Remove(0, sb.Length);
        for (var i = 0; i < tips.Length; i++) {
            sb.Append(tips[i]);
        }

        UiMgr.LoadUI<TipsUI>(ui => { ui.ShowTips(sb.ToString()); });
    }

    public static void ShowActUI(ActivitySpace.Activitys _actType) {
        UiMgr.LoadUI<ActBaseUI>(ui => { ui.Show(_actType); });
    }

    /// <summary>
    /// Appends to the shared builder without clearing it. Pair it with GetText, which returns
    /// everything appended since the last clear.
    /// </summary>
    public static void AddText(string s) {
        sb.Append(s);
    }

    /// <summary>
    /// 搜集字符串后显示
    /// </summary>
    /// <returns></returns>
    public static string GetText() {
        // Returns the gathered text and then empties the builder. For example, AddText("a"),
        // AddText("b") and then GetText give "ab", and a second GetText gives an empty string.
        var _text = sb.ToString();
        sb.Remove(0, sb.Length);
        return _text;
    }

    public static void ShowRewardPanel(System.Collections.Generic.List<ItemInfo> _rewards) {
        UiMgr.LoadUI<RewardPanel>(ui => { ui.Show(_rewards); });
    }

    public static void ShowRewardPanel(CommodityBag commodityBag) {
        UiMgr.LoadUI<RewardPanel>(ui => { ui.Show(commodityBag); });
    }

    /// <summary>
    /// The three text overloads differ by callback shape: one Action&lt;bool&gt;, one Action with a
    /// content line, or two separate Actions. The option labels have the defaults shown.
    /// </summary>
    public static void ShowConfirmBox(string _title, System.Action<bool> _cb, string _option1Txt = "确定",
        string _option2Txt = "取消") {
        UiMgr.LoadUI<ConfirmBox>(ui => { ui.Show(_title, _cb, _option1Txt, _option2Txt); });
    }

    public static void ShowConfirmBox(string _title, string _content, System.Action _cb,
        string _optionTxt = "确定") {
        UiMgr.LoadUI<ConfirmBox>(ui => { ui.Show(_title, _content, _cb, _optionTxt); });
    }

    public static void ShowConfirmBox(string _title, System.Action _cb1, System.Action _cb2,
        string _option1Txt = "确定", string _option2Txt = "取消") {
        UiMgr.LoadUI<ConfirmBox>(ui => { ui.Show(_title, _cb1, _cb2, _option1Txt, _option2Txt); });
    }

    public static void ShowConfirmBox(bool isOn) {
        UiMgr.LoadUI<ConfirmBox>(ui => { ui.Show(isOn); });
    }

    public static void ShowItemInfo(CSV.Items.line _data) {
        UiMgr.LoadUI<ItemInfoPanel>(ui => { ui.Show(_data); });
    }

    public static void ShowAdPanel() {
        UiMgr.LoadUI<AdPanel>();
    }

    public static void ShowFullScreenSkip(System.Action _cb = null) {
        UiMgr.LoadUI<FullScreenSkip>(ui => { ui.Show(_cb); });
    }

    /// <summary>
    /// Only toggles a BlockInput UI that GetUI already returns; when it is null nothing is loaded
    /// and the call does nothing.
    /// </summary>
    public static void BlockInputSwitch(bool _active) {
        var _block = UiMgr.GetUI<BlockInput>();
        if (_block != null) {
            _block.SwitchActive(_active);
        }
    }

    /// <summary>
    /// 设置货币
    /// </summary>
    /// <param name="_type">货币类型</param>
    /// <param name="_change">改变值</param>
    public static void SetCurrency(AssetType _type, int _change) {
        // The item id is the numeric value of the AssetType, so currencies are stored as inventory
        // items. "CurrencyChange" is sent after the change so listeners read the updated count.
        ItemMgr.AddItem((int)_type, _change);
        vp_GlobalEvent.Send("CurrencyChange");
    }

    public static int GetCurrency(AssetType _type) {
        // Reads the same item slot SetCurrency writes, using the AssetType value as the item id.
        return ItemMgr.GetItemCount((int)_type);
    }

    public static string GetItemTypeName(ItemType type) {
        var _name = string.Empty;
        // Any ItemType not listed leaves _name as string.Empty.
        switch (type) {
            case ItemType.Currency:
                _name = "货币";
                break;
            case ItemType.Consumables:
                _name = "消耗品";
                break;
            case ItemType.Normal:
                _name = "普通道具";
                break;
            case ItemType.AssetHeap:
                _name = "资源堆";
                break;
            case ItemType.Weapon:
                _name = "武器";
                break;
            case ItemType.Skill:
                _name = "元素技能";
                break;
            case ItemType.Sprite:
                _name = "精灵";
                break;
            case ItemType.Magic:
                _name = "魔能药剂";
                break;
            case ItemType.Special:
                _name = "特殊道具";
                break;
            case ItemType.Skin:
                _name = "皮肤";
                break;
        }

        return _name;
    }

    public static string GetWpnTypeName(this int _type) {
        // The int is cast to WeaponType; None and any value outside the five named weapons both
        // return an empty string.
        switch ((WeaponType)_type) {
            case WeaponType.None:
                return string.Empty;
            case WeaponType.OneHandSword:
                return "单手剑";
            case WeaponType.TwoHandSword:
                return "双手剑";
            case WeaponType.Dagger:
                return "匕首";
            case WeaponType.Hammer:
                return "巨锤";
            case WeaponType.Bow:
                return "弓";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 帧数匹配
    /// </summary>
    /// <param name="num"></param>
    /// <param name="upf"></param>
    /// <returns></returns>
    public static UniRx.CompositeDisposable LateUpdate(int num, System.Action upf) {
        // The caller owns the returned CompositeDisposable and must dispose it to stop the
        // callback.
        var _disposable = new UniRx.CompositeDisposable();
        UniRx.Observable.EveryLateUpdate().Subscribe(l => {
            // num must be non-zero, since l % 0 throws. With num = 3 the action runs when the
            // counter is 0, 3, 6 and so on, so on every third late update.
            if (l % num != 0) return;
            upf();
        }).AddTo(_disposable);
        return _disposable;
    }

    public static int GetMaxSuccessLv() {
        // Item1 and Item2 from GetMaxSuccess are combined into one running level, counting three
        // entries per step of Item1.
        var _tuple = Singleton<SaveManager>.Instance.GetMaxSuccess();
        if (_tuple.Item1 == 0 || _tuple.Item2 == -1) {
            return 0;
        }
        else {
            // Example: Item1 = 2 and Item2 = 1 give (2 - 1) * 3 + 1 + 1 = 5; Item1 = 1 and Item2 =
            // 0 give 1. Item1 of 0 or Item2 of -1 already returned 0 above.
            var _num = (_tuple.Item1 - 1) * 3 + _tuple.Item2 + 1;
            debug.log("最大通过关卡: " + _num);
            return _num;
        }
    }

    public static void setActive(this UnityEngine.GameObject go, bool isactive) {
        // The Unity bool check lets null or destroyed objects pass silently, and SetActive is
        // called only when the state actually changes.
        if (go && go.activeSelf != isactive) {
            go.SetActive(isactive);
        }
    }

    /// <summary>
    /// Delegates to the GameObject overload, which repeats the same checks.
    /// </summary>
    public static void setActive(this UnityEngine.Transform go, bool isactive) {
        if (go && go.gameObject.activeSelf != isactive)
            setActive(go.gameObject, isactive);
    }

    public static int GetEnumCount<T>() where T : struct {
        // Counts the entries Enum.GetValues returns for T.
        return System.Enum.GetValues(typeof(T)).Length;
    }

    public static void LogDuration(System.Action action) {
        var _now = System.DateTime.Now;
        // Start and end are taken from the Second and Millisecond fields of DateTime.Now, giving a
        // millisecond value within the current minute; the difference is logged after action
        // returns.
        var _start = _now.Second * 1000 + _now.Millisecond;

        action();

        var _end = System.DateTime.Now;

        var _ms = _end.Second * 1000 + _end.Millisecond;

        UnityEngine.Debug.Log(_ms - _start);
    }

    public static void AddOrSet<K, V>(this System.Collections.Generic.Dictionary<K, V> dic, K k, V v) {
        // Overwrites the value of an existing key and adds a new one otherwise, so a repeated key
        // never throws as Dictionary.Add would.
        if (dic.ContainsKey(k)) {
            dic[k] = v;
        }
        else {
            dic.Add(k, v);
        }
    }

    public static string uiToColor(this string v1, string GameColors) {
        // Wraps the text in a [color=…]…[/color] tag; the color string fills {1} and the text
        // fills {0}.
        return string.Format("[color={1}]{0}[/color]", v1, GameColors);
    }

    public static string uiToQuaColor(this string v1, int _qua) {
        // Quality 0 or below gets white. Any other quality q indexes GameColors.QuaColor[q - 1],
        // so quality 1 uses the first entry.
        if (_qua <= 0)
            return v1.uiToColor("#ffffff");
        return string.Format("[color={1}]{0}[/color]", v1, GameColors.QuaColor[_qua - 1]);
    }

    public static string armorQualityTxt(this int _qua, bool _includeColor = true) {
        // Qualities 1 to 5 map to five tier names. Any other value falls back to the tier-1 name,
        // colored through uiToQuaColor with the original value when _includeColor is true.
        switch (_qua) {
            case 1:
                return _includeColor ? "一般".uiToQuaColor(_qua) : "一般";
            case 2:
                return _includeColor ? "良好".uiToQuaColor(_qua) : "良好";
            case 3:
                return _includeColor ? "精良".uiToQuaColor(_qua) : "精良";
            case 4:
                return _includeColor ? "史诗".uiToQuaColor(_qua) : "史诗";
            case 5:
                return _includeColor ? "传说".uiToQuaColor(_qua) : "传说";
            default:
                return _includeColor ? "一般".uiToQuaColor(_qua) : "一般";
        }
    }

    public static string armorTypeTxt(this int _type) {
        // None and any unlisted ArmorType both return an empty string, the latter through the
        // trailing return.
        switch ((ArmorType)_type) {
            case ArmorType.None:
                return string.Empty;
            case ArmorType.Necklace:
                return "项链";
            case ArmorType.Shoulder:
                return "护肩";
            case ArmorType.Body:
                return "胸甲";
            case ArmorType.Wrist:
                return "护腕";
            case ArmorType.Pants:
                return "裤子";
            case ArmorType.Shoe:
                return "鞋子";
            case ArmorType.Ring:
                return "戒指";
        }

        return string.Empty;
    }

    public static string talentInfoTxt(this string _txt, int _id) {
        // Only the first <…> tag is expanded. Text with "<" but no ">" comes back unchanged, as
        // does text with no "<".
        if (_txt.Contains("<")) {
            if (!_txt.Contains(">")) return _txt;
            var _frontInt = _txt.IndexOf("<");
            var _behindInt = _txt.IndexOf(">");
            var _frontTxt = _txt.Substring(0, _frontInt);
            var _behindTxt = _txt.Substring(_behindInt + 1, _txt.Length - _behindInt - 1);
            var _unLockTxt = string.Empty;
            // The tag holds '/'-separated parts and needs at least four, since indexes 0 to 3 are
            // read. For example, "Deal <2/1/3/f> more" gives the parts 2, 1, 3 and f.
            var _tags = _txt.Substring(_frontInt + 1, _behindInt - _frontInt - 1).Split('/');
            var _csvExplain = string.Empty;
            // Part 0 picks the column pattern, so "2" with part 1 equal to "1" gives the column
            // name "Con1_Rate". Any other part 0 leaves the pattern empty.
            switch (_tags[0]) {
                case "1":
                    _csvExplain = "Con{0}_Arg";
                    break;
                case "2":
                    _csvExplain = "Con{0}_Rate";
                    break;
                case "3": //Eff{3}_Arg格式
                    _csvExplain = "Eff{0}_Arg";
                    break;
            }

            // Reads the cell for this talent id and column from WpnTalent, then splits it on '|'
            // into one value per unlock step.
            var _conditionInfo = CSV.WpnTalent.Instance().getstringById(_id.ToString(), string.Format(_csvExplain, _tags[1]))
                .Split('|');
            // Part 2 is a one-based step, so "3" selects index 2 of the split cell. If the cell
            // has fewer values, the tag is replaced by an empty string.
            var _unlockLayer = StringTool.toInt(_tags[2]) - 1;
            if (_unlockLayer < _conditionInfo.Length) {
                _unLockTxt = _conditionInfo[_unlockLayer];
                // When part 3 is "f", the chosen value is parsed as a float and formatted by
                // StringTool.toPercentage with 2.
                if (StringTool.StringSame(_tags[3], "f"))
                    _unLockTxt = StringTool.toPercentage(StringTool.toFloat(_unLockTxt), 2);
            }

            // Text before "<" and after ">" is kept, so "Deal <…> more" becomes "Deal " + value +
            // " more".
            return string.Format("{0}{1}{2}", _frontTxt, _unLockTxt, _behindTxt);
        }

        return _txt;
    }

    public static void setActivest(this System.Collections.Generic.List<UnityEngine.Transform> listGo, bool Activest) {
        // Applies the Transform overload to each list entry in order.
        for (var i = 0; i < listGo.Count; i++) listGo[i].setActivest(Activest);
    }

    public static void setActivest(this UnityEngine.Transform go, bool act) {
        if (go && go.gameObject.activeSelf != act)
            go.gameObject.SetActive(act);
    }

    public static void setActivest(this UnityEngine.GameObject go, bool act) {
        if (go && go.activeSelf != act)
            go.SetActive(act);
    }

    /// <summary>
    /// 播放视频
    /// </summary>
    /// <param name="_video"></param>
    /// <param name="_cb"></param>
    public static void PlayVideo(this UnityEngine.Video.VideoPlayer _video, System.Action _cb = null, bool _includeSkip = true) {
        // The prepareCompleted handler is attached before Prepare is called, so Play runs as soon
        // as preparation finishes.
        _video.prepareCompleted += v => _video.Play();
        _video.Prepare();

        // When playback starts and _includeSkip is true, a Timer entry opens the full-screen skip
        // overlay. The overlay's callback sets the frame to the clip's frameCount, moving playback
        // to the end.
        _video.started += v => {
            if (_includeSkip) {
                Timer.Instance.Add(1f, 0, () => { ShowFullScreenSkip(() => { _video.frame = (long)_video.clip.frameCount; }); });
            }
        };

        // When the end is reached, the skip overlay is closed if it was used, playback stops and
        // the optional callback runs.
        _video.loopPointReached += v => {
            if (_includeSkip) {
                UiMgr.CloseUI<FullScreenSkip>(10);
            }

            _video.Stop();
            if (_cb != null) _cb();
        };
    }

    public static float ParticleSystemLength(UnityEngine.Transform transform) {
        // Collects the active ParticleSystem components on the transform and its descendants, the
        // root included.
        var _list = transform.GetComponentsInChildren<UnityEngine.ParticleSystem>();
        float _length = 0;
        foreach (var _partical in _list) {
            if (_partical.emission.enabled) {
                // One enabled looping emitter makes the whole effect endless, reported by
                // returning -1 at once.
                if (_partical.main.loop) {
                    return -1;
                }

                float _tempLength = 0;
                // With a positive rate over time the effect lasts the delay plus the larger of
                // duration and lifetime; otherwise it lasts the delay plus lifetime. For example,
                // delay 0.5, duration 2 and lifetime 1 give 2.5, and with rate 0 they give 1.5.
                if (_partical.emission.rateOverTimeMultiplier > 0)
                    _tempLength = _partical.main.startDelayMultiplier + UnityEngine.Mathf.Max(_partical.main.duration, _partical.main.startLifetimeMultiplier);
                else
                    _tempLength = _partical.main.startDelayMultiplier + _partical.main.startLifetimeMultiplier;
                if (_tempLength > _length)
                    _length = _tempLength;
            }
        }

        // Returns 0 when no system exists or none has emission enabled; otherwise it returns the
        // longest length found.
        return _length;
    }

    public static void ParticleSystemSetLayer(this UnityEngine.Transform transform, string _layerName, int _order = 0) {
        // Each ParticleSystem's Renderer gets the same sorting layer and order, so the whole
        // effect draws at one depth.
        var _tmp = transform.GetComponentsInChildren<UnityEngine.ParticleSystem>();
        if (_tmp.Length > 0) {
            for (var j = 0; j < _tmp.Length; j++) {
                _tmp[j].GetComponent<UnityEngine.Renderer>().sortingLayerName = _layerName;
                _tmp[j].GetComponent<UnityEngine.Renderer>().sortingOrder = _order;
            }
        }
    }

    public static string GetPoolName(this PoolType _type) {
        // The pool name is the PoolType member name as text.
        return _type.ToString();
    }

    /// <summary>
    /// 把物体放入对象池
    /// </summary>
    /// <param name="_trans"></param>
    /// <param name="_pool"></param>
    /// <param name="_preloadAmount"></param>
    /// <param name="_cullAbove"></param>
    /// <param name="_cullDelay"></param>
    public static void AddPrefabIntoPool(this UnityEngine.Transform _trans, string _pool, int _preloadAmount = 0,
        int _cullAbove = 1, int _cullDelay = 5) {
        // Looks the pool up by name. A prefab is registered at most once per name, so a second
        // call with the same transform name does nothing.
        var _go = PathologicalGames.PoolManager.Pools[_pool];
        if (_go != null && !_go.prefabs.ContainsKey(_trans.name)) {
            // Instance count is not limited. Despawned instances above _cullAbove are culled after
            // _cullDelay, at most two per pass.
            var _prefabPool = new PathologicalGames.PrefabPool(_trans) {
                preloadAmount = _preloadAmount,
                limitInstances = false,
                limitFIFO = false,
                //启用 自动清除 (preloaded 对象从未缓存使用)
                cullDespawned = true,
                cullAbove = _cullAbove,
                cullDelay = _cullDelay,
                cullMaxPerPass = 2
            };

            _go._perPrefabPoolOptions.Add(_prefabPool); //设置poolOption,用以保存Instances
            _go.CreatePrefabPool(_prefabPool); //创建prefabPool
        }
    }

    /// <summary>
    /// 创建对象池
    /// </summary>
    /// <param name="_poolName"></param>
    /// <param name="_dontDestroyOnLoad"></param>
    /// <returns></returns>
    public static PathologicalGames.SpawnPool CreatePool(string _poolName, bool _dontDestroyOnLoad = true) {
        PathologicalGames.SpawnPool _pool;
        // Get-or-create. An existing pool is returned untouched, so _dontDestroyOnLoad only
        // applies when the pool is first created.
        if (!PathologicalGames.PoolManager.Pools.TryGetValue(_poolName, out _pool)) {
            _pool = PathologicalGames.PoolManager.Pools.Create(_poolName);
            _pool.dontDestroyOnLoad = _dontDestroyOnLoad;
        }

        return _pool;
    }

    /// <summary>
    /// 删除对象池
    /// </summary>
    /// <param name="_poolName"></param>
    public static void DestroyPool(string _poolName) {
        PathologicalGames.SpawnPool _pool;
        // Unknown names are ignored. A found pool has all its instances despawned before the pool
        // itself is destroyed.
        if (PathologicalGames.PoolManager.Pools.TryGetValue(_poolName, out _pool)) {
            _pool.DespawnAll();
            PathologicalGames.PoolManager.Pools.Destroy(_poolName);
        }
    }

    /// <summary>
    /// 清除对象池
    /// </summary>
    /// <param name="_poolName"></param>
    public static void ClearPool(string _poolName) {
        PathologicalGames.SpawnPool _pool;
        // Unlike DestroyPool, the pool stays registered and only its instances are despawned.
        if (PathologicalGames.PoolManager.Pools.TryGetValue(_poolName, out _pool)) {
            _pool.DespawnAll();
        }
    }

    public static void Times(float v) {
        // Sets the global Time.timeScale; 0 freezes scaled time and 1 is normal speed.
        UnityEngine.Time.timeScale = v;
    }

    public static void ClearAllPools() {
        var _em = PathologicalGames.PoolManager.Pools.GetEnumerator();
        // Despawns every registered pool, each inside its own debug.tryCatch call.
        while (_em.MoveNext()) {
            debug.tryCatch(() => { _em.Current.Value.DespawnAll(); });
        }
    }

    /// <summary>
    /// Holds Shader.Find results keyed by shader name, shared by all SetObjShader calls.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, UnityEngine.Shader> shaderPool =
        new System.Collections.Generic.Dictionary<string, UnityEngine.Shader>();

    public static void SetObjShader(UnityEngine.GameObject go, string shiaderName, int Num = 0) {
        var renderer = go.GetComponent<UnityEngine.Renderer>();
        if (renderer == null) return;

        System.Action<UnityEngine.Material, string> act = (_mat, _shiaderName) => {
            // A cached name with a non-null shader is reused. A cached entry that has become null
            // is looked up again and refreshed, and an unknown name is looked up and added. In
            // every case the material's shader is replaced only when its name differs.
            if (shaderPool.ContainsKey(_shiaderName)) {
                if (shaderPool[_shiaderName] != null) {
                    if (_mat.shader.name != shaderPool[_shiaderName].name) {
                        _mat.shader = shaderPool[_shiaderName];
                    }
                }
                else {
                    var f = UnityEngine.Shader.Find(_shiaderName);
                    if (_mat.shader.name != f.name) {
                        _mat.shader = f;
                    }

                    shaderPool[_shiaderName] = f;
                }
            }
            else {
                var f = UnityEngine.Shader.Find(_shiaderName);
                if (_mat.shader.name != f.name) {
                    _mat.shader = f;
                }

                shaderPool.Add(_shiaderName, f);
            }
        };

        // Num = 0 changes only renderer.material. A positive Num changes the first Num entries of
        // renderer.materials, clamped to the array length, so Num = 5 on a two-material renderer
        // changes two. A negative Num changes none.
        if (Num == 0) {
            act(renderer.material, shiaderName);
        }
        else {
            var materials = renderer.materials;
            if (Num > materials.Length) {
                Num = materials.Length;
            }

            for (var i = 0; i < Num; i++) {
                var mat = materials[i];
                act(mat, shiaderName);
            }
        }
    }

    public static void ScaleParticleSystem(UnityEngine.GameObject gameObj, float scale) {
        var scaleSet = false;
        // The true argument includes inactive children. Each system's start size, start speed,
        // start rotation and local scale are multiplied by scale.
        var psList = gameObj.GetComponentsInChildren<UnityEngine.ParticleSystem>(true);
        for (int i = 0, count = psList.Length; i < count; ++i) {
            var ps = psList[i];
            if (ps == null) continue;

            scaleSet = true;
            ps.startSize *= scale;
            ps.startSpeed *= scale;
            ps.startRotation *= scale;
            ps.transform.localScale *= scale;
        }

        // The root scale is set only when at least one system was found, and it is set to (scale,
        // scale, 1) outright rather than multiplied.
        if (scaleSet) {
            gameObj.transform.localScale = new UnityEngine.Vector3(scale, scale, 1);
        }
    }

    public static UnityEngine.GameObject DoRelease(this Avatar _avtar, string _name, UnityEngine.Vector3 _offset,
         string _assetBundle = "releaseobjs", int releaseNum = 0, float intervalTime = 0.2f) {
        // Returns null when there is no scene or the named object fails to load from the asset
        // bundle. A loaded object is parented under the scene transform.
        if (!Scene) return null;
        var _gameObject = ObjLoadManager.LoadObj(_name, UnityEngine.Vector3.zero, Scene.transform, _assetBundle, PoolType.Null);
        if (_gameObject == null) {
            debug.log("释放物为空");
            return null;
        }

        var _fsm = PlayMakerFSM.FindFsmOnGameObject(_gameObject, "main");
        UnityEngine.Vector3 _releasePos;
        _releasePos = new UnityEngine.Vector3();
        // Facing LEFT mirrors the offset on x only, so offset (1, 2, 0) becomes (-1, 2, 0).
        if (_avtar.faceDirection == FaceDirection.LEFT) {
            _releasePos = new UnityEngine.Vector3(-_offset.x, _offset.y, _offset.z);
        }
        else {
            _releasePos = _offset;
        }

        // An object with a "main" FSM gets its start data through FSM variables. All four are set
        // before "DoRelease" is sent, so the FSM already has them when it handles the event.
        if (_fsm != null) {
            var _pos = _avtar.transform.position + _releasePos;
            _fsm.Fsm.GetFsmVector3("initPos").Value = _pos;
            _fsm.Fsm.GetFsmEnum("direction").Value = _avtar.faceDirection;
            _fsm.Fsm.GetFsmFloat("groundY").Value = _avtar.transform.position.y;
            _fsm.Fsm.GetFsmObject("battleObj").Value = _avtar.GetComponent<BattleObject>();
            _fsm.SendEvent("DoRelease");
        }
        else {
            // Without a "main" FSM, the TriggerRelease component, if any, receives the same four
            // values. An object with neither is returned without being started.
            var _trigger = _gameObject.GetComponent<TriggerRelease>();
            if (_trigger) {
                var _pos = _avtar.transform.position + _releasePos;
                _trigger.initPos = _pos;
                _trigger.direction = _avtar.faceDirection;
                _trigger.groundY = _avtar.transform.position.y;
                _trigger.battleObj = _avtar.GetComponent<BattleObject>();

                // A skill_Trace trigger also receives the repeat count and interval, but only when
                // releaseNum is positive.
                if (releaseNum > 0 && _trigger is skill_Trace) {
                    var _trace = _trigger as skill_Trace;
                    _trace.SetNum(releaseNum);
                    _trace.SetTime(intervalTime);
                }

                _trigger.DoRelease();
            }
        }

        // TrailRenderer.Clear drops the trail points already recorded, so trails begin from the
        // object's current position.
        ClearTrailRenderPoint(_gameObject);

        return _gameObject;
    }

    /// <summary>
    /// Unlike the Avatar overload, direction is passed in, position and ground height come from
    /// _trans, and only objects with a "main" FSM are started. No trail clearing is done.
    /// </summary>
    public static void DoRelease(this UnityEngine.Transform _trans, Avatar _avtar, string _name, UnityEngine.Vector3 _offset,
        string _assetBundle = "releaseobjs", FaceDirection _dir = FaceDirection.RIGHT) {
        if (Scene == null) {
            debug.log("场景不存在");
            return;
        }

        var _gameObject = ObjLoadManager.LoadObj(_name, UnityEngine.Vector3.zero, Scene.transform, _assetBundle, PoolType.Null);
        if (_gameObject == null) {
            debug.log("释放物为空");
            return;
        }

        var _fsms = _gameObject.GetComponents<PlayMakerFSM>();

        var _fsm = PlayMakerFSM.FindFsmOnGameObject(_gameObject, "main");
        if (_fsm != null) {
            UnityEngine.Vector3 _releasePos;
            _releasePos = new UnityEngine.Vector3();
            if (_dir == FaceDirection.LEFT) {
                _releasePos = new UnityEngine.Vector3(-_offset.x, _offset.y, _offset.z);
            }
            else {
                _releasePos = _offset;
            }

            UnityEngine.Vector3 _pos = _trans.position + _releasePos;
            _fsm.Fsm.GetFsmVector3("initPos").Value = _pos;
            _fsm.Fsm.GetFsmEnum("direction").Value = _dir;
            _fsm.Fsm.GetFsmFloat("groundY").Value = _trans.transform.position.y;
            _fsm.Fsm.GetFsmObject("battleObj").Value = _avtar.GetComponent<BattleObject>();
            _fsm.SendEvent("DoRelease");
        }
    }

    /// <summary>
    /// pos is used as the exact start position, with no offset or mirroring. The battle object
    /// comes from the role's battleObj.
    /// </summary>
    public static void DoRelease(this Role _trans, string _name, UnityEngine.Vector3 pos, string _assetBundle = "releaseobjs",
        FaceDirection _dir = FaceDirection.RIGHT) {
        if (Scene == null) {
            debug.log("场景不存在");
            return;
        }

        var _gameObject = ObjLoadManager.LoadObj(_name, UnityEngine.Vector3.zero, Scene.transform, _assetBundle, PoolType.Null);
        if (_gameObject == null) {
            debug.log("释放物为空");
            return;
        }

        var _fsms = _gameObject.GetComponents<PlayMakerFSM>();
        var _fsm = PlayMakerFSM.FindFsmOnGameObject(_gameObject, "main");
        if (_fsm != null) {
            _fsm.Fsm.GetFsmVector3("initPos").Value = pos;
            _fsm.Fsm.GetFsmEnum("direction").Value = _dir;
            _fsm.Fsm.GetFsmFloat("groundY").Value = _trans.transform.position.y;
            _fsm.Fsm.GetFsmObject("battleObj").Value = _trans.battleObj;
            _fsm.SendEvent("DoRelease");
        }
    }

    /// <summary>
    /// SetFsm runs on the loaded object before the "main" FSM variables are filled and "DoRelease"
    /// is sent, so it can set extra values that must be in place when the event fires. Direction
    /// comes from the role's avatar.
    /// </summary>
    public static void DoRelease(this Role _trans, string _name, UnityEngine.Vector3 pos, System.Action<UnityEngine.GameObject> SetFsm,
        string _assetBundle = "releaseobjs") {
        if (Scene == null) {
            debug.log("场景不存在");
            return;
        }

        var _dir = _trans.avatar.faceDirection;
        var _gameObject = ObjLoadManager.LoadObj(_name, UnityEngine.Vector3.zero, Scene.transform, _assetBundle, PoolType.Null);
        if (_gameObject == null) {
            debug.log("释放物为空");
            return;
        }

        SetFsm(_gameObject);
        var _fsms = _gameObject.GetComponents<PlayMakerFSM>();
        var _fsm = PlayMakerFSM.FindFsmOnGameObject(_gameObject, "main");
        if (_fsm != null) {
            _fsm.Fsm.GetFsmVector3("initPos").Value = pos;
            _fsm.Fsm.GetFsmEnum("direction").Value = _dir;
            _fsm.Fsm.GetFsmFloat("groundY").Value = _trans.transform.position.y;
            _fsm.Fsm.GetFsmObject("battleObj").Value = _trans.battleObj;
            _fsm.SendEvent("DoRelease");
        }

        ClearTrailRenderPoint(_gameObject);
    }

    public static void SetFsmValuation(this UnityEngine.GameObject go, string FsmName, System.Collections.Generic.List<FsmValueBag> Valuebags) {
        var _fsms = go.GetComponents<PlayMakerFSM>();
        var _fsm = PlayMakerFSM.FindFsmOnGameObject(go, FsmName);
        if (_fsm != null) {
            for (int i = 0; i < Valuebags.Count; i++) {
                FsmValueBag fvb = Valuebags[i];
                // Type 1 parses v as int, type 2 as float and type 3 keeps it as a string; any
                // other type code is skipped. Nothing happens when no FSM named FsmName exists.
                switch (fvb.type) {
                    case 1:
                        _fsm.Fsm.GetFsmInt(fvb.name).Value = StringTool.toInt(fvb.v);
                        break;
                    case 2:
                        _fsm.Fsm.GetFsmFloat(fvb.name).Value = StringTool.toFloat(fvb.v);
                        break;
                    case 3:
                        _fsm.Fsm.GetFsmString(fvb.name).Value = fvb.v;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same as the Role overloads but for an Avatar: Pos is absolute, and direction and ground
    /// height come from the avatar.
    /// </summary>
    public static void DoReleases(this Avatar _avtar, string _name, UnityEngine.Vector3 Pos, string _assetBundle = "releaseobjs") {
        var _gameObject = ObjLoadManager.LoadObj(_name, UnityEngine.Vector3.zero, Scene.transform, _assetBundle, PoolType.Null);
        if (_gameObject == null) {
            debug.log("释放物为空");
            return;
        }

        var _fsms = _gameObject.GetComponents<PlayMakerFSM>();
        var _fsm = PlayMakerFSM.FindFsmOnGameObject(_gameObject, "main");
        if (_fsm != null) {
            _fsm.Fsm.GetFsmVector3("initPos").Value = Pos;
            _fsm.Fsm.GetFsmEnum("direction").Value = _avtar.faceDirection;
            _fsm.Fsm.GetFsmFloat("groundY").Value = _avtar.transform.position.y;
            _fsm.Fsm.GetFsmObject("battleObj").Value = _avtar.GetComponent<BattleObject>();
            _fsm.SendEvent("DoRelease");
        }
    }

    public static void ClearTrailRenderPoint(this UnityEngine.GameObject gameObject) {
        // A null object is ignored. Every TrailRenderer on the object and its children is cleared.
        if (gameObject != null) {
            var trailRenders = gameObject.GetComponentsInChildren<UnityEngine.TrailRenderer>();
            var trailCount = trailRenders.Length;
            if (trailCount > 0) {
                for (var j = 0; j < trailCount; j++) {
                    trailRenders[j].Clear();
                }
            }
        }
    }

    public static void ParticleSystemPlay(UnityEngine.GameObject go) {
        // Plays every active ParticleSystem on the object and its children; a null object is
        // ignored.
        if (go) {
            var _effect = go.GetComponentsInChildren<UnityEngine.ParticleSystem>();
            for (var i = 0; i < _effect.Length; i++) {
                if (_effect[i])
                    _effect[i].Play();
            }
        }
    }

    /// <summary>
    /// 由父节点开始往下遍历找组件
    /// </summary>
    public static T FindCompInSelfAndChildern<T>(this UnityEngine.Transform parent) where T : UnityEngine.Component {
        // Search order is the parent itself, then each child in index order followed by that
        // child's whole subtree. The first hit is returned, and null when nothing matches.
        var a = parent.GetComponent<T>();
        if (a)
            return a;
        for (var i = 0; i < parent.childCount; i++) {
            var c = parent.GetChild(i);
            a = c.GetComponent<T>();
            if (a) {
                return a;
            }

            a = FindCompInSelfAndChildern<T>(c);
            if (a) {
                return a;
            }
        }

        return null;
    }

    #region 列表复制

    /// <summary>
    /// Copies element references, or values for value types, into a new list in the same order; the
    /// elements themselves are not cloned.
    /// </summary>
    public static System.Collections.Generic.List<T> CopyList<T>(this System.Collections.Generic.List<T> _list) {
        System.Collections.Generic.List<T> _newList = new System.Collections.Generic.List<T>();
        for (var i = 0; i < _list.Count; i++) {
            _newList.Add(_list[i]);
        }

        return _newList;
    }

    public static System.Collections.Generic.List<T> DeepCopy<T>(this System.Collections.Generic.List<T> _list) {
        // Built from ToArray, so it holds the same element references as CopyList would; the
        // elements are not cloned.
        System.Collections.Generic.List<T> _newList = new System.Collections.Generic.List<T>(_list.ToArray());
        return _newList;
    }

    public static System.Collections.Generic.List<T> CopyList<T>(this System.Collections.Generic.List<T> _list, int _count) {
        // Takes the first _count items, capped at the list length, so _count 10 on four items
        // copies four.
        var _num = _count > _list.Count ? _list.Count : _count;
        System.Collections.Generic.List<T> _newList = new System.Collections.Generic.List<T>();
        for (var i = 0; i < _num; i++) {
            _newList.Add(_list[i]);
        }

        return _newList;
    }

    public static object CopyOjbect(object obj) {
        // Value types come back as the same boxed object. Reference types are rebuilt member by
        // member.
        if (obj == null)
            return null;
        object targetDeepCopyObj;
        var targetType = obj.GetType();
        if (targetType.IsValueType == true) {
            targetDeepCopyObj = obj;
        }
        else {
            // The runtime type needs a public parameterless constructor; Activator.CreateInstance
            // throws otherwise.
            targetDeepCopyObj = System.Activator.CreateInstance(targetType);
            // GetMembers with no flags returns public members only, so non-public fields keep the
            // values the constructor gave them.
            var memberCollection = obj.GetType().GetMembers();
            foreach (var member in memberCollection) {
                if (member.MemberType == System.Reflection.MemberTypes.Field) {
                    var field = (System.Reflection.FieldInfo)member;
                    var fieldValue = field.GetValue(obj);
                    // ICloneable values are copied with their own Clone; everything else is copied
                    // recursively through this method.
                    if (fieldValue is System.ICloneable) {
                        field.SetValue(targetDeepCopyObj, (fieldValue as System.ICloneable).Clone());
                    }
                    else {
                        field.SetValue(targetDeepCopyObj, CopyOjbect(fieldValue));
                    }
                }
                else if (member.MemberType == System.Reflection.MemberTypes.Property) {
                    var myProperty = (System.Reflection.PropertyInfo)member;
                    // Only properties with a public setter are copied. Any exception while reading
                    // or writing one is swallowed, so the remaining members are still copied.
                    var info = myProperty.GetSetMethod(false);
                    if (info != null) {
                        try {
                            var propertyValue = myProperty.GetValue(obj, null);
                            if (propertyValue is System.ICloneable) {
                                myProperty.SetValue(targetDeepCopyObj, (propertyValue as System.ICloneable).Clone(), null);
                            }
                            else {
                                myProperty.SetValue(targetDeepCopyObj, CopyOjbect(propertyValue), null);
                            }
                        }
                        catch (System.Exception) {
                        }
                    }
                }
            }
        }

        return targetDeepCopyObj;
    }

    #endregion

    public static bool CsvFieldNotEmpty<T>(this T _field) {
        // -1 marks an empty obscured number and "-1" an empty obscured string. CSV array and
        // matrix types count as empty when toList returns no entries, and any other type counts as
        // filled.
        var _t = _field.GetType();
        if (_t == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)) {
            return !((float)(CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)System.Convert.ChangeType(_field, _t) == -1);
        }
        else if (_t == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)) {
            return !((int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)System.Convert.ChangeType(_field, _t) == -1);
        }
        else if (_t == typeof(CodeStage.AntiCheat.ObscuredTypes.ObscuredString))
            return !((CodeStage.AntiCheat.ObscuredTypes.ObscuredString)System.Convert.ChangeType(_field, _t)).StringSame("-1");
        else if (_t == typeof(CSV.MatrixInt))
            return ((CSV.MatrixInt)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else if (_t == typeof(CSV.MatrixFloat))
            return ((CSV.MatrixFloat)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else if (_t == typeof(CSV.MatrixString))
            return ((CSV.MatrixString)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else if (_t == typeof(CSV.ArrayInt))
            return ((CSV.ArrayInt)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else if (_t == typeof(CSV.ArrayFloat))
            return ((CSV.ArrayFloat)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else if (_t == typeof(CSV.ArrayString))
            return ((CSV.ArrayString)(System.Convert.ChangeType(_field, _t))).toList().Count > 0;
        else
            return true;
    }

    /// <summary>
    /// 行数转换
    /// </summary>
    /// <param name="_row"></param>
    /// <returns></returns>
    public static int RowTranslate(int _row) {
        // Rows 0 and 1, and lower values, pass through unchanged. Larger rows map with integer
        // division: 9 gives (9 - 6) / 3 + 3 = 4, and 6, 7 and 8 all give 3.
        var _num = _row;
        if (_row > 1) {
            _num = (_row - 6) / 3 + 3;
        }

        return _num;
    }

    /// <summary>
    /// 行数逆向转换
    /// </summary>
    /// <param name="_row"></param>
    /// <returns></returns>
    public static int RowTranslateInverse(int _row) {
        // Reverses the mapping for rows above 1: 4 gives (4 - 3) * 3 + 6 = 9 and 3 gives 6, so
        // rows 6, 9 and 12 round-trip exactly.
        var _num = _row;
        if (_row > 1) {
            _num = (_row - 3) * 3 + 6;
        }

        return _num;
    }

    #endregion

    /// <summary>
    /// 操作对象的fsm
    /// </summary>
    /// <param name="_EventName"></param>
    /// <param name="_fsm"></param>
    public static void SendPlayerFsmEvent(string _EventName, string _fsm = "main") {
        // "main" and "beaten" use the FSM references stored on Hero; any other name is searched on
        // the hero's GameObject. If no FSM is found, the call does nothing.
        PlayMakerFSM _playFsm;
        if (_fsm == "main") {
            _playFsm = Hero.m_mainfsm;
        }
        else if (_fsm == "beaten") {
            _playFsm = Hero.m_beatenfsm;
        }
        else {
            _playFsm = PlayMakerFSM.FindFsmOnGameObject(Hero.gameObject, _fsm);
        }

        if (_playFsm != null) {
            _playFsm.Fsm.Event(_EventName);
        }
    }

    /// <summary>
    /// 发fsm事件,传入GameObject
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_EventName"></param>
    /// <param name="_fsm"></param>
    public static void SendObjFsmEvent(this UnityEngine.GameObject _go, string _EventName, string _fsm = "main") {
        // Tries the named FSM first and falls back to one named "FSM"; the event goes to at most
        // one of them.
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) {
            _playFsm.Fsm.Event(_EventName);
            return;
        }

        _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, "FSM");
        if (_playFsm != null) _playFsm.Fsm.Event(_EventName);
    }

    /// <summary>
    /// 找到gamobject挂载的fsm
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static PlayMakerFSM FindFsm(this UnityEngine.GameObject go, string name) {
        return PlayMakerFSM.FindFsmOnGameObject(go, name);
    }

    public static void SendFsmEvent(this HutongGames.PlayMaker.Fsm _fsm, string _EventName) {
        // Lets an Fsm send an event by name as an extension call.
        _fsm.Event(_EventName);
    }

    /// <summary>
    /// 用于Get的方式修改fsm中对应的变量
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_variable"></param>
    /// <param name="_num"></param>
    /// <param name="_fsm"></param>
    public static void SetObjFsmVariable<T>(this UnityEngine.GameObject _go, string _variable, T _num, string _fsm = "main") {
        // Same fallback as SendObjFsmEvent: the named FSM first, then one named "FSM".
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) {
            _playFsm.Fsm.SetFsmVariable(_variable, _num);
            return;
        }

        _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, "FSM");
        if (_playFsm == null) return;
        _playFsm.Fsm.SetFsmVariable(_variable, _num);
    }

    public static void SetFsmVariable<T>(this HutongGames.PlayMaker.Fsm _fsm, string _variable, T _num) {
        // Dispatches on the runtime type of _num. float, int, bool, string, Vector2 and Vector3
        // are handled and any other type is ignored. A variable whose lookup reports IsNone is
        // left unset.
        var type = _num.GetType();
        if (type == typeof(float)) {
            var _tmp = _fsm.GetFsmFloat(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (float)System.Convert.ChangeType(_num, type);
            }
        }
        else if (type == typeof(int)) {
            var _tmp = _fsm.GetFsmInt(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (int)System.Convert.ChangeType(_num, type);
            }
        }
        else if (type == typeof(bool)) {
            var _tmp = _fsm.GetFsmBool(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (bool)System.Convert.ChangeType(_num, type);
            }
        }
        else if (type == typeof(string)) {
            var _tmp = _fsm.GetFsmString(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (string)System.Convert.ChangeType(_num, type);
            }
        }
        else if (type == typeof(UnityEngine.Vector2)) {
            var _tmp = _fsm.GetFsmVector2(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (UnityEngine.Vector2)System.Convert.ChangeType(_num, type);
            }
        }
        else if (type == typeof(UnityEngine.Vector3)) {
            var _tmp = _fsm.GetFsmVector3(_variable);
            if (!_tmp.IsNone) {
                _tmp.Value = (UnityEngine.Vector3)System.Convert.ChangeType(_num, type);
            }
        }
    }

    /// <summary>
    /// 用于Get的方式获取fsm中对应的变量
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_variable"></param>
    /// <param name="_num"></param>
    /// <param name="_fsm"></param>
    public static T GetObjFsmVariable<T>(this UnityEngine.GameObject _go, string _variable, string _fsm = "main") {
        // There is no "FSM" fallback here; a missing FSM yields default(T).
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) {
            return _playFsm.Fsm.GetFsmVariable<T>(_variable);
        }

        return default(T);
    }

    public static T GetFsmVariable<T>(this HutongGames.PlayMaker.Fsm _fsm, string _variable) {
        // Dispatches on T rather than on a value. default(T) comes back when the variable IsNone
        // or T is not one of the six handled types, so GetFsmVariable<double> returns 0.
        if (typeof(T) == typeof(float)) {
            var _tmp = _fsm.GetFsmFloat(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }
        else if (typeof(T) == typeof(int)) {
            var _tmp = _fsm.GetFsmInt(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }
        else if (typeof(T) == typeof(bool)) {
            var _tmp = _fsm.GetFsmBool(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }
        else if (typeof(T) == typeof(string)) {
            var _tmp = _fsm.GetFsmString(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }
        else if (typeof(T) == typeof(UnityEngine.Vector2)) {
            var _tmp = _fsm.GetFsmVector2(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }
        else if (typeof(T) == typeof(UnityEngine.Vector3)) {
            var _tmp = _fsm.GetFsmVector3(_variable);
            if (!_tmp.IsNone) {
                return (T)System.Convert.ChangeType(_tmp.Value, typeof(T));
            }
        }

        return default(T);
    }

    /// <summary>
    /// 传入gameobject
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_variable"></param>
    /// <param name="_dir"></param>
    /// <param name="_fsm"></param>
    public static void SetObjFsmGameObject(this UnityEngine.GameObject _go, string _variable, UnityEngine.GameObject _obj,
        string _fsm = "main") {
        // Sets the GameObject variable directly when the named FSM exists, without an IsNone
        // check.
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) _playFsm.Fsm.GetFsmGameObject(_variable).Value = _obj;
    }

    /// <summary>
    /// 对象操作fsm,传入GameObjectName,执行Fsm函数
    /// </summary>
    /// <param name="_objName"></param>
    /// <param name="_fsm"></param>
    /// <param name="_EventName"></param>
    public static void SendObjFsmEvent(string _objName, string _fsm, string _EventName) {
        // GameObject.Find matches active objects by name. When none is found, null is passed to
        // FindFsmOnGameObject.
        UnityEngine.GameObject _go = UnityEngine.GameObject.Find(_objName);
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) _playFsm.Fsm.Event(_EventName);
    }

    /// <summary>
    /// 停止fsm方法
    /// </summary>
    /// <param name="fsm"></param>
    /// <param name="name"></param>
    public static void StopFsmAction(this PlayMakerFSM fsm, ref string name) {
        // Pair with ContinueFsmAction. This method records the active state name into name and
        // then stops the FSM; ContinueFsmAction later re-enters that state and restarts.
        if (fsm == null) return;
        name = fsm.Fsm.ActiveStateName;
        fsm.Fsm.Stop();
    }

    public static void StopFsmAction(this UnityEngine.GameObject _go, string _fsm = "main") {
        var _playFsm = PlayMakerFSM.FindFsmOnGameObject(_go, _fsm);
        if (_playFsm != null) _playFsm.Fsm.Stop();
    }

    public static void DisableFsm(this UnityEngine.GameObject _go, string _fsm = "main") {
        // Disables the PlayMakerFSM component whose FsmName matches, instead of stopping its state
        // machine. No match does nothing.
        var _fsmComponents = _go.GetComponents<PlayMakerFSM>();
        if (_fsmComponents.Length == 0) return;
        var _t = System.Array.Find(_fsmComponents, makerFsm => makerFsm.FsmName == _fsm);
        if (_t == null) return;
        _t.enabled = false;
    }

    /// <summary>
    /// 继续fsm方法
    /// </summary>
    /// <param name="fsm"></param>
    /// <param name="name"></param>
    public static void ContinueFsmAction(this PlayMakerFSM fsm, string name) {
        // The state is set before Start so the FSM resumes at the saved state. A null FSM is
        // ignored.
        if (fsm == null) return;
        fsm.Fsm.SetState(name);
        fsm.Fsm.Start();
    }

    /// <summary>
    /// 替换FSM模板
    /// </summary>
    /// <param name="_go"></param>
    /// <param name="_template"></param>
    public static void SetFsmTemplate(this UnityEngine.GameObject _go, string _template) {
        // The FSM name is the part after the first '^', so "enemy^main" gives "main". With no '^',
        // IndexOf returns -1 and the whole string is used.
        var index = _template.IndexOf("^");
        var FsmName = _template.Substring(index + 1);
        var _play = PlayMakerFSM.FindFsmOnGameObject(_go, FsmName);
        // An FSM already using a template of exactly this name is kept as is. One using a
        // different template is destroyed immediately so the new component can take its name. An
        // FSM with this name that uses no template is left in place.
        if (_play != null && _play.UsesTemplate) {
            if (StringTool.StringSame(_play.FsmTemplate.name, _template))
                return;
            UnityEngine.Object.DestroyImmediate(_play);
        }

        // The new component is added before the template is loaded from the "templates" bundle.
        // The template and FSM name are applied only when loading succeeds.
        _play = _go.AddComponent<PlayMakerFSM>();
        var _fsmT = AssetBundleMgr.LoadAssetBundleObj<FsmTemplate>("templates", _template);
        if (_fsmT != null) {
            _play.SetFsmTemplate(_fsmT);
            _play.FsmName = FsmName;
        }
    }

    /// <summary>
    /// 获取触发器Bounds上最近的点
    /// </summary>
    /// <param name="bounds"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    public static UnityEngine.Vector3 BoundsPos(this UnityEngine.Bounds bounds, UnityEngine.Transform go) {
        // Takes the point of the bounds closest to go, then lifts y to the larger of min.y and
        // max.y, which is the top edge.
        UnityEngine.Vector3 pos = bounds.ClosestPoint(go.position);
        pos.y = UnityEngine.Mathf.Max(bounds.min.y, bounds.max.y);
        return pos;
    }

    public static string toString(this WpnTrigEff t) {
        var _str = string.Empty;
        // Maps each trigger effect to a readable description; an unlisted value returns an empty
        // string.
        switch (t) {
            case WpnTrigEff.Null:
                _str = "完全不用做判断，不用生效";
                break;
            case WpnTrigEff.DelSkill:
                _str = "***永久-删除某项技能***";
                break;
            case WpnTrigEff.GetSkill:
                _str = "***永久-获得某项技能***";
                break;
            case WpnTrigEff.SkillCurCod:
                _str = "修正某个技能当前冷却时间（不管有多少CD时间，立刻减少X";
                break;
            case WpnTrigEff.SkillMax:
                _str = "***永久-修正某个技能的最大使用次数***";
                break;
            case WpnTrigEff.SkillCod:
                _str = "***永久-修正某个技能的基础冷却时间***";
                break;
            case WpnTrigEff.Buff:
                _str = "获得某项BUFF";
                break;
            case WpnTrigEff.HealDamRatio:
                _str = "按照一定比例将本次伤害的数值立刻回复自身生命值";
                break;
            case WpnTrigEff.HealAttRatio:
                _str = "按照自身A属性一定比例，恢复血量";
                break;
            case WpnTrigEff.InheritAttr:
                _str = "***永久-A属性按照比例继承B属性***";
                break;
            case WpnTrigEff.ExtDamRatio:
                _str = "根据当前伤害值一定比例，额外进行一次伤害(无需动画，需";
                break;
            case WpnTrigEff.ExtAttRatio:
                _str = "根据A属性一定比例，对敌人进行一次伤害";
                break;
            case WpnTrigEff.AttrOnce:
                _str = "本次伤害计算的A属性临时修正（只影响本次伤害，如临时增";
                break;
            case WpnTrigEff.AttrEternal:
                _str = "***永久-修正属性值（系数）***";
                break;
            case WpnTrigEff.ExtDamMaxHp:
                _str = "额外对敌人造成敌人最大生命值一定系数比例的伤害";
                break;
            case WpnTrigEff.CastSkill:
                _str = "立刻释放某个技能(释放地点为自身位置，释放方向为当前默";
                break;
            case WpnTrigEff.AttrTemp:
                _str = "临时修正属性值（系数）";
                break;
            case WpnTrigEff.Release:
                _str = "立刻释放某个预设（释放地点为自身位置，释放方向为当前默";
                break;
            case WpnTrigEff.ExtDam:
                _str = "根据配置指定参数,对敌人进行一次伤害,可能是物理伤害,也";
                break;
            case WpnTrigEff.FsmNotify:
                _str = "给主角actions状态机发消息，并带一个参数（1敌人位置）";
                break;
        }

        return _str;
    }

    public static string toString(this WpnTrigCon t) {
        var _str = string.Empty;
        // Maps each trigger condition to a readable description; an unlisted value returns an
        // empty string.
        switch (t) {
            case WpnTrigCon.Null:
                _str = "完全不用做判断，不用生效";
                break;
            case WpnTrigCon.Wear:
                _str = "默认触发";
                break;
            case WpnTrigCon.Crit:
                _str = "战中暴击触发";
                break;
            case WpnTrigCon.Dodge:
                _str = "战中闪避触发";
                break;
            case WpnTrigCon.Kill:
                _str = "战中击杀触发";
                break;
            case WpnTrigCon.UseSkill:
                _str = "战中使用对应得技能时";
                break;
            case WpnTrigCon.Dead:
                _str = "战中死亡触发";
                break;
            case WpnTrigCon.NotHurt:
                _str = "战中不受伤害，且持续X秒后触发";
                break;
            case WpnTrigCon.SkillLowHp:
                _str = "战中使用技能攻击XX%血量以下得敌人时触发";
                break;
            case WpnTrigCon.AttLowHp:
                _str = "战中攻击XX%血量以下的敌人触发";
                break;
            case WpnTrigCon.SkillKill:
                _str = "战中，使用对应技能击杀敌人时触发";
                break;
            case WpnTrigCon.HurtHpRatio:
                _str = "战中，少于一定生命比例时，受到伤害触发";
                break;
            case WpnTrigCon.AttackIdx:
                _str = "战中使用技能打到某一段时触发";
                break;
            case WpnTrigCon.InBattle:
                _str = "进入战场触发";
                break;
        }

        return _str;
    }

    public static void PlayMusic(string audioName, bool ForcedPlay = false) {
        // Music is skipped when the saved audio flag is false or the name is null or empty.
        if (!Getmusicstate()) {
            return;
        }

        if (string.IsNullOrEmpty(audioName))
            return;
        var _audio = MonoSingleton<GameManager>.Instance.audioInstance;
        // When the same clip is already assigned and ForcedPlay is false, the clip is not
        // reloaded; it is only resumed if it is not playing.
        if (_audio.clip != null && _audio.clip.name == audioName && !ForcedPlay) {
            if (!_audio.isPlaying) _audio.Play();
            return;
        }

        // Loads the clip from the "bgm" bundle asynchronously. The clip is assigned, played and
        // set to loop inside the callback.
        AssetBundleMgr.LoadAssetBundleAsync<UnityEngine.AudioClip>("bgm", audioName).Subscribe(clip => {
            _audio.clip = clip;
            _audio.Play();
            _audio.loop = true;
        });
    }

    public static void PlayAudio(string audioName) {
        if (!Getmusicstate()) {
            return;
        }

        if (string.IsNullOrEmpty(audioName))
            return;
        // Sound effects come from the "audios" bundle and play as one-shots on the same
        // AudioSource as the music, at GameManager.audioVol.
        AssetBundleMgr.LoadAssetBundleAsync<UnityEngine.AudioClip>("audios", audioName).Subscribe(clip => {
            var _audio = MonoSingleton<GameManager>.Instance.audioInstance;
            _audio.PlayOneShot(clip, MonoSingleton<GameManager>.Instance.audioVol);
        });
    }

    public static bool Getmusicstate() {
        // The saved "Audio_Volume" value is a bool that gates both music and sound effects. With
        // no saved value, audio is on.
        if (BayatGames.SaveGamePro.SaveGame.Exists("Audio_Volume")) {
            var _isMusic = BayatGames.SaveGamePro.SaveGame.Load<bool>("Audio_Volume");
            return _isMusic;
        }

        return true;
    }

    /// <summary>
    /// 给定两个角，进行范围攻击,检测完成后发送碰撞事件
    /// </summary>
    /// <param name="_pointA"></param>
    /// <param name="_pointB"></param>
    /// <param name="_layer"></param>
    /// <param name="_camp"></param>
    public static UnityEngine.Collider2D[] AttackAreaMulti(UnityEngine.Vector2 _pointA, UnityEngine.Vector2 _pointB, int _mask) {
        // Returns every 2D collider in the axis-aligned box spanned by the two corners whose layer
        // is in _mask.
        var _hitList = UnityEngine.Physics2D.OverlapAreaAll(_pointA, _pointB, _mask);
        return _hitList;
    }

    /// <summary>
    /// 将FSM中Tag单独判断
    /// </summary>
    /// <param name="collideTags"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public static bool IsTag(HutongGames.PlayMaker.FsmString[] collideTags, string tag) {
        // An empty filter accepts every tag; otherwise the tag must equal one of the FSM string
        // values.
        if (collideTags.Length == 0) return true;
        for (var i = 0; i < collideTags.Length; i++) {
            if (collideTags[i].Value == tag) return true;
        }

        return false;
    }

    /// <summary>
    /// 将FSM中Layer单独判断
    /// </summary>
    /// <param name="collideTags"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public static bool IsLayer(HutongGames.PlayMaker.FsmInt[] collideLayers, int layer) {
        // Same rule as IsTag: an empty list accepts every layer.
        if (collideLayers.Length == 0) return true;
        for (var i = 0; i < collideLayers.Length; i++) {
            if (collideLayers[i].Value == layer) return true;
        }

        return false;
    }

    /// <summary>
    /// 技能要求检测
    /// </summary>
    /// <param name="role"></param>
    /// <param name="skill"></param>
    /// <param name="evtName"></param>
    /// <param name="count"></param>
    public static void CheckSkill(Avatar avatar, AttackSkill skill, string evtName, int count) {
    }

    /// <summary>
    /// 需要移动的物体抵达
    /// </summary>
    /// <param name="go"></param>
    /// <param name="targetPos"></param>
    /// <param name="speed"></param>
    public static void toMove(this UnityEngine.Transform go, float speed, float time, bool reverse = false) {
        var disposable = new UniRx.CompositeDisposable();
        UnityEngine.Vector3 curTargetPos = UnityEngine.Vector3.zero;
        // The target lies speed * time units along x from the start, to the left when reverse is
        // true. For example, speed 2 and time 1.5 give a target 3 units away.
        var length = speed * time;
        if (reverse)
            length = -length;

        curTargetPos = new UnityEngine.Vector3(go.transform.position.x + length, go.transform.position.y, go.transform.position.z);
        var pn = PolyNav2D.current;
        // With no PolyNav2D map the method returns before subscribing, so nothing moves.
        if (pn == null) return;
        float timeCom = 0;
        // Runs every physics step until the elapsed time passes time, the map disappears, or the
        // object is within 0.2 of the target. Each exit disposes the local CompositeDisposable,
        // which ends the subscription.
        go.transform.FixedUpdateAsObservable().Subscribe(_ => {
            //计时器
            timeCom += UnityEngine.Time.fixedDeltaTime;
            if (timeCom > time) {
                disposable.Dispose();
                return;
            }

            if (pn == null) {
                disposable.Dispose();
                return;
            }

            UnityEngine.Vector3 dir = UnityEngine.Vector3.zero;
            UnityEngine.Vector3 cur = go.transform.position;

            dir.x = curTargetPos.x - cur.x;
            dir.y = curTargetPos.y - cur.y;
            // Each step moves speed * Time.deltaTime toward the target. Inside FixedUpdate, Unity
            // reports the fixed step as deltaTime.
            dir = dir.normalized * speed * UnityEngine.Time.deltaTime;
            UnityEngine.Vector3 newDir = cur + dir;
            if (pn.PointIsValid(newDir)) //如果下一个点可以到达
            {
                // The distance is measured from the position before this step is applied.
                var _long = (go.transform.position - curTargetPos).magnitude; //和下一个点算距离
                if (_long < 0.2f) //如果到了这个下一个点的位置
                {
                    disposable.Dispose();
                    return;
                }

                go.transform.position = newDir;
            }
            else //如果不可以到达 那么move的时候会出错， 现在的方法是修改这个下一个点的点 到最近的可到达点
            {
                // When the next point is not valid on the map, it is replaced with the result of
                // GetCloserEdgePoint(cur, newDir). The distance check and the move then proceed as
                // in the valid branch.
                newDir = pn.GetCloserEdgePoint(cur, newDir); //这个是得到到目标点最近的点。
                var _long = (go.transform.position - curTargetPos).magnitude; //和下一个点算距离
                if (_long < 0.2f) //如果到了这个下一个点的位置
                {
                    disposable.Dispose();
                    return;
                }

                go.transform.position = newDir;
            }
        }).AddTo(disposable);
    }

    /// <summary>
    /// 需要移动的物体Y轴抵达
    /// </summary>
    /// <param name="go"></param>
    /// <param name="targetPos"></param>
    /// <param name="speed"></param>
    public static void toMoveY(this UnityEngine.Transform go, float speed, float time, bool reverse = false) {
        // Same as toMove but along y: the target is speed * time above the start, or below it with
        // reverse.
        var disposable = new UniRx.CompositeDisposable();
        UnityEngine.Vector3 curTargetPos = UnityEngine.Vector3.zero;
        var length = speed * time;
        if (reverse)
            length = -length;

        curTargetPos = new UnityEngine.Vector3(go.transform.position.x, go.transform.position.y + length, go.transform.position.z);
        var pn = PolyNav2D.current;
        if (pn == null) return;
        float timeCom = 0;
        go.transform.FixedUpdateAsObservable().Subscribe(_ => {
            //计时器
            timeCom += UnityEngine.Time.fixedDeltaTime;
            if (timeCom > time) {
                disposable.Dispose();
                return;
            }

            if (pn == null) {
                disposable.Dispose();
                return;
            }

            UnityEngine.Vector3 dir = UnityEngine.Vector3.zero;
            UnityEngine.Vector3 cur = go.transform.position;

            dir.x = curTargetPos.x - cur.x;
            dir.y = curTargetPos.y - cur.y;
            dir = dir.normalized * speed * UnityEngine.Time.deltaTime;
            UnityEngine.Vector3 newDir = cur + dir;
            if (pn.PointIsValid(newDir)) //如果下一个点可以到达
            {
                var _long = (go.transform.position - curTargetPos).magnitude; //和下一个点算距离
                if (_long < 0.2f) //如果到了这个下一个点的位置
                {
                    disposable.Dispose();
                    return;
                }

                go.transform.position = newDir;
            }
            else //如果不可以到达 那么move的时候会出错， 现在的方法是修改这个下一个点的点 到最近的可到达点
            {
                newDir = pn.GetCloserEdgePoint(cur, newDir); //这个是得到到目标点最近的点。
                var _long = (go.transform.position - curTargetPos).magnitude; //和下一个点算距离
                if (_long < 0.2f) //如果到了这个下一个点的位置
                {
                    disposable.Dispose();
                    return;
                }

                go.transform.position = newDir;
            }
        }).AddTo(disposable);
    }

    /// <summary>
    /// 获得一个Y轴波动坐标
    /// </summary>
    /// <param name="go"></param>
    /// <param name="OffextY"></param>
    public static UnityEngine.Vector2 toRandianTargetPathPos(this UnityEngine.Transform go, float OffextY) {
        // Tries y + OffextY and y - OffextY in the order RandomizeList leaves them and keeps the
        // first valid point. If neither is valid or no map exists, the current position comes back
        // unchanged.
        UnityEngine.Vector2 pos = go.position;
        var pn = PolyNav2D.current;
        if (pn != null) {
            System.Collections.Generic.List<UnityEngine.Vector2> _range = new System.Collections.Generic.List<UnityEngine.Vector2>();
            _range.Add(new UnityEngine.Vector2(pos.x, pos.y + OffextY));
            _range.Add(new UnityEngine.Vector2(pos.x, pos.y - OffextY));
            _range.RandomizeList();

            for (var i = 0; i < _range.Count; i++) {
                var _isCan = pn.PointIsValid(_range[i]);
                if (_isCan == true) {
                    pos = _range[i];
                    break;
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// 获得的合法点
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isNna"></param>
    /// <returns></returns>
    public static UnityEngine.Vector3 toScenePosRational(this UnityEngine.Vector3 pos, out bool isNna) {
        // Works on x and y through the Vector2 overload; converting the result back to Vector3
        // sets z to 0.
        pos = (UnityEngine.Vector3)toScenePosRational(pos.toVector2(), out isNna);
        return pos;
    }

    public static UnityEngine.Vector2 toScenePosRational(this UnityEngine.Vector2 pos, out bool isNna) {
        // isNna is true when the point is already valid or there is no map. It is false when the
        // point was moved to an edge point or an exception occurred, and in the exception case pos
        // comes back as given.
        try {
            var pn = PolyNav2D.current;
            if (pn && !pn.PointIsValid(pos)) {
                pos = pn.GetCloserEdgePoint(pos);
                isNna = false;
            }
            else {
                isNna = true;
            }
        }
        catch (System.Exception) {
            isNna = false;
        }

        return pos;
    }

    /// <summary>
    /// 获得一定范围内的敌人列表
    /// </summary>
    /// <param name="role"></param>
    /// <param name="Scope"></param>
    /// <param name="Num"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<Monster> EnemyList(this Role role, float Scope, int Num) {
        // The monster list is randomized first, so the Num monsters picked are a random subset of
        // those in range.
        System.Collections.Generic.List<Monster> _list = Singleton<EnemyMgr>.Instance.CurMonstersInfo;
        _list.RandomizeList();

        // Squared distances are compared, so no square root is needed. Scope 3 gives 9: a monster
        // offset by (2, 2) has 8 and is included, while one exactly 3 away is not.
        float SqrScope = Scope * Scope;
        System.Collections.Generic.List<Monster> _listMon = new System.Collections.Generic.List<Monster>();

        for (var i = 0; i < _list.Count; i++) {
            // A null monster or null role is skipped, and nothing more is added once Num monsters
            // are collected.
            if (_list[i] && role && _listMon.Count < Num) {
                if ((_list[i].transform.position - role.transform.position).sqrMagnitude < SqrScope) {
                    _listMon.Add(_list[i]);
                }
            }
        }

        return _listMon;
    }

    public static bool isLook(UnityEngine.Vector3 pos) {
        // Example: (1.2, 0.5) returns true and (0.5, 0.5) returns false.
        if (pos.x < mini || pos.x > max || pos.y < mini || pos.y > max) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Every read calls TowerSave.Loads(); RangDef and Update read it several times.
    /// </summary>
    private static TowerSave m_save {
        get { return TowerSave.Loads(); }
    }

    public static void GetWishingWell(WishingWell _well) {
        m_well = _well;
    }

    public static int GetTowerLayer(int layer) {
        // Layers up to 100 pass through. Above 100, the last digit picks 91 to 99 and multiples of
        // ten map to 100, so 105 gives 95 and 110 or 120 give 100.
        var result = 1;
        if (layer > 100) {
            if (layer % 10 != 0) {
                result = 90 + layer % 10;
                return result;
            }

            return 100;
        }

        return layer;
    }

    /// <summary>
    /// Creates an empty dictionary on first read if RangDef has not set one yet.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, int> CurDef {
        get {
            if (GameUtils.curDef == null) {
                GameUtils.curDef = new System.Collections.Generic.Dictionary<string, int>();
            }

            return GameUtils.curDef;
        }
    }

    public static void RangDef(int curLay) {
        // Each call starts with a new empty layout, which stays empty when the layer is below
        // DefBeginLayer.
        GameUtils.curDef = new System.Collections.Generic.Dictionary<string, int>();
        // A layout already present in the save for this layer is used as is, and nothing is
        // generated.
        if (m_save.allRoom.ContainsKey(curLay) && m_save.allRoom[curLay].def != null) {
            GameUtils.curDef = m_save.allRoom[curLay].def;
            return;
        }

        if (curLay >= CustomVars.Instance.TOWER_CONFIG.DefBeginLayer) {
            // uplay is the first layer of the current group. With DefBeginLayer 10 and
            // DefInterLayer 5, layer 17 gives 17 - (7 % 5) = 15, and layer 15 gives 15 itself.
            GameUtils.uplay = curLay - (curLay - CustomVars.Instance.TOWER_CONFIG.DefBeginLayer) % CustomVars.Instance.TOWER_CONFIG.DefInterLayer;
            if (curLay != GameUtils.uplay) {
                // A layer inside a group copies the layout of its group's first layer and passes
                // it to SetDef under its own number. That first layer's entry must already be in
                // allRoom.
                GameUtils.curDef = m_save.allRoom[GameUtils.uplay].def;
                var _def = CurDef;
                m_save.SetDef(curLay, _def);
            }
            else {
                GameUtils.curDef.Clear();
                var _three = CustomVars.Instance.TOWER_CONFIG.ThreeDefLayer;
                var _two = CustomVars.Instance.TOWER_CONFIG.TwoDefLayer;
                var _types = new System.Collections.Generic.List<int>() { 33, 11, 22 };
                // A _three[1] of 0 means no upper bound, so every layer from _three[0] on gets all
                // three keys set to 1.
                if (curLay >= _three[0] && (_three[1] == 0 || curLay <= _three[1])) {
                    for (int i = 0; i < _types.Count; i++) {
                        GameUtils.curDef.Add(_types[i].toString(), 1);
                    }
                }
                else if (curLay >= _two[0] && curLay <= _two[1]) {
                    // Range is inclusive, so Range(0, 2) picks one of the three keys. In the
                    // two-range, that key gets 0 and the other two get 1.
                    var _pos = GameUtils.Range(0, 2);
                    for (int i = 0; i < _types.Count; i++) {
                        if (_pos == i) {
                            GameUtils.curDef.Add(_types[i].toString(), 0);
                        }
                        else {
                            GameUtils.curDef.Add(_types[i].toString(), 1);
                        }
                    }
                }
                else {
                    // Outside both ranges, the picked key gets 1 and the other two get 0.
                    var _pos = GameUtils.Range(0, 2);
                    for (int i = 0; i < _types.Count; i++) {
                        GameUtils.curDef.Add(_types[i].toString(), _pos == i ? 1 : 0);
                    }
                }

                // The generated layout is passed to m_save.SetDef under this layer's number.
                var _def = CurDef;
                m_save.SetDef(curLay, _def);
            }
        }
    }

    public static void Request() {
        Singleton<NestManager>.Instance.requestRankData();
        debug.log("已请求");
    }

    public static void Update() {
        // Sends the device id, player name, current tower layer and formatted total time to the
        // rank service. Without a current room, nothing is sent.
        var _info = new Info();
        _info.id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        _info.name = Singleton<SaveManager>.Instance.GetName();

        if (TowerSave.Loads().curRoom == null) return;
        _info.layer = m_save.curRoom.Layer;
        _info.time = TimeTool.FormatTime(m_save.totaltime);
        if (_info != null) {
            Singleton<NestManager>.Instance.updateRankData(_info);
            debug.log("已更新");
        }

    }

    public static string RandName() {
        // Range is inclusive, so rows 0 to 490 are possible. The column is "boy" or "girl" with
        // equal chance.
        var _r0 = GameUtils.Range(0, 490);
        var _r1 = GameUtils.Range(0, 1);
        return CSV.RankName.Instance().@get(_r0, _r1 == 0 ? "boy" : "girl");
    }

    public static System.Collections.Generic.List<FairyGUI.GObject> GetGroup(this FairyGUI.GComponent _comp, string _groupName) {
        System.Collections.Generic.List<FairyGUI.GObject> _groupLst = new System.Collections.Generic.List<FairyGUI.GObject>();
        // Collects every direct child whose group is the named group object, in child index order.
        var _group = _comp.GetChild(_groupName).asGroup;
        var _num = _comp.numChildren;
        for (var i = 0; i < _num; i++) {
            if (_comp.GetChildAt(i).group == _group) {
                _groupLst.Add(_comp.GetChildAt(i));
            }
        }

        return _groupLst;
    }

    /// <summary>
    /// 播放Ui特效
    /// </summary>
    /// <param name="_effect"></param>
    public static void ReplayUiEffect(this UnityEngine.GameObject _effect) {
        // An inactive effect is restarted by activating it. For an active one, each particle
        // system is reset to time 0 with Simulate(0, false, true) and then played again.
        if (!_effect.activeSelf) {
            _effect.SetActive(true);
        }
        else {
            var _effList = _effect.GetComponentsInChildren<UnityEngine.ParticleSystem>();
            if (_effList.Length > 0) {
                for (var i = 0; i < _effList.Length; i++) {
                    _effList[i].Simulate(0, false, true);
                    _effList[i].Play();
                }
            }
        }
    }

    public static void PlayUiEffect(ref FguiWrapper _wrapper) {
        // The first call loads the effect named by the wrapper and attaches it to the holder.
        // Later calls only replay the object already wrapped.
        if (_wrapper.Wrapper == null) {
            var _gameObject = ObjLoadManager.LoadUiEff(_wrapper.Name);
            if (_gameObject == null)
                return;
            _wrapper.Wrapper = new FairyGUI.GoWrapper(_gameObject);
            _wrapper.Holder.SetNativeObject(_wrapper.Wrapper);
        }
        else {
            _wrapper.Wrapper.wrapTarget.ReplayUiEffect();
        }
    }

    /// <summary>
    /// 播放Ui特效
    /// </summary>
    public static void PlayUiEffect(ref FguiWrapper _wrapper, string _name) {
        // There are three outcomes. No wrapper or no target loads a new effect; the same name,
        // with the clone suffix removed, replays; a different name destroys the old object and
        // puts the newly loaded one into the existing wrapper.
        if (_wrapper.Wrapper == null || _wrapper.Wrapper.wrapTarget == null) {
            var _gameObject = ObjLoadManager.LoadUiEff(_name);
            if (_gameObject == null) return;
            _wrapper.Wrapper = new FairyGUI.GoWrapper(_gameObject);
            _wrapper.Holder.SetNativeObject(_wrapper.Wrapper);
        }
        else if (StringTool.StringSame(_name, _wrapper.Wrapper.wrapTarget.name.RemoveCloneString())) {
            _wrapper.Wrapper.wrapTarget.ReplayUiEffect();
        }
        else {
            UnityEngine.Object.Destroy(_wrapper.Wrapper.wrapTarget);
            var _gameObject = ObjLoadManager.LoadUiEff(_name);
            if (_gameObject == null) return;
            _wrapper.Wrapper.SetWrapTarget(_gameObject, false);
        }
    }

    /// <summary>
    /// 播放Ui特效
    /// </summary>
    public static void PlayUiEffect(ref FairyGUI.GoWrapper _effect, FairyGUI.GGraph _holder, string _name) {
        // Same three-way rule as the FguiWrapper overload; ref lets a newly created GoWrapper
        // reach the caller's variable.
        if (_effect == null || _effect.wrapTarget == null) {
            var _gameObject = ObjLoadManager.LoadUiEff(_name);
            if (_gameObject == null) return;
            _effect = new FairyGUI.GoWrapper(_gameObject);
            _holder.SetNativeObject(_effect);
        }
        else if (StringTool.StringSame(_name, _effect.wrapTarget.name.RemoveCloneString())) {
            _effect.wrapTarget.ReplayUiEffect();
        }
        else {
            UnityEngine.Object.Destroy(_effect.wrapTarget);
            var _gameObject = ObjLoadManager.LoadUiEff(_name);
            if (_gameObject == null) return;
            _effect.SetWrapTarget(_gameObject, false);
        }
    }

    /// <summary>
    /// 播放Ui特效
    /// </summary>
    /// <param name="_effect"></param>
    /// <param name="_holder"></param>
    public static void PlayUiEffect(this FairyGUI.GGraph _holder, string _name) {
        // Always loads a fresh effect and sets it on the holder, with no reuse or replay.
        var _gameObject = ObjLoadManager.LoadUiEff(_name);
        if (_gameObject == null) return;
        FairyGUI.GoWrapper _wrapper = new FairyGUI.GoWrapper(_gameObject);

        _holder.SetNativeObject(_wrapper);
    }

    /// <summary>
    /// 销毁Ui特效
    /// </summary>
    public static void DestroyUiEffect(ref FguiWrapper _wrapper, bool _destroyCom = false) {
        // Disposes the wrapper, and its holder as well when _destroyCom is true.
        _wrapper.Dispose();
        if (_destroyCom) {
            _wrapper.Holder.Dispose();
        }
    }

    /// <summary>
    /// 用Ui的方式获取GameObject,传入Ui.GObject
    /// </summary>
    /// <param name="_trans"></param>
    public static void SetUiObjSorting(this FairyGUI.GObject _obj, string _sortingLayer, int _sortingOrder = 0) {
        // Only the first Renderer found by FindCompInSelfAndChildern is changed; the
        // SetAllUiObjSorting overloads change every renderer.
        var _render = _obj.displayObject.cachedTransform.FindCompInSelfAndChildern<UnityEngine.Renderer>();
        if (_render == null) {
            debug.log("renderer为空！");
            return;
        }

        _render.sortingLayerName = _sortingLayer;
        _render.sortingOrder = _sortingOrder;
    }

    /// <summary>
    /// 用Ui的方式获取GameObject,传入unity.Transform
    /// </summary>
    /// <param name="_trans"></param>
    public static void SetAllUiObjSorting(this UnityEngine.Transform _obj, string _sortingLayer, int _sortingOrder = 0) {
        // The transform's own renderer is included. When no renderer exists, the method logs and
        // returns.
        var _render = _obj.GetComponentsInChildren<UnityEngine.Renderer>();
        if (_render.Length <= 0) {
            debug.log("renderer为空！");
            return;
        }

        for (var i = 0; i < _render.Length; i++) {
            _render[i].sortingLayerName = _sortingLayer;
            _render[i].sortingOrder = _sortingOrder;
        }
    }

    /// <summary>
    /// 用Ui的方式获取GameObject,传入Ui.GObject
    /// </summary>
    /// <param name="_trans"></param>
    public static void SetAllUiObjSorting(this FairyGUI.GObject _obj, string _sortingLayer, int _sortingOrder = 0) {
        var _render = _obj.displayObject.cachedTransform.GetComponentsInChildren<UnityEngine.Renderer>();
        if (_render.Length <= 0) {
            debug.log("renderer为空！");
            return;
        }

        for (var i = 0; i < _render.Length; i++) {
            _render[i].sortingLayerName = _sortingLayer;
            _render[i].sortingOrder = _sortingOrder;
        }
    }

    /// <summary>
    /// 装入assetbundel
    /// </summary>
    /// <param name="_name"></param>
    public static void AddPackage(string _name) {
        // Adds a package only when none of that name is registered; the asset bundle is loaded
        // under the lower-case name.
        if (FairyGUI.UIPackage.GetByName(_name) == null) {
            var _gameAssetBundle = AssetBundleMgr.LoadAssetBundle(_name.ToLower());
            FairyGUI.UIPackage.AddPackage(_gameAssetBundle.AssetBundle);
        }
    }

    /// <summary>
    /// 移除assetbundel
    /// </summary>
    /// <param name="_name"></param>
    public static void RemovePackage(string _name) {
        // Unloads the lower-case bundle with true, then removes the package by its original name.
        AssetBundleMgr.Unload(_name.ToLower(), true);
        FairyGUI.UIPackage.RemovePackage(_name);
    }

    /// <summary>
    /// Resolves a path whose first entry names a loaded UI and whose later entries name children.
    /// For example, ["BattleUI", "list", "2"] takes BattleUI's main component, then its child
    /// "list", then a child named "2" or, failing that, the child at index 2.
    /// </summary>
    public static FairyGUI.GObject UIFinObj(System.Collections.Generic.List<string> arr) {
        FairyGUI.GObject tmp = null;
        bool isError = false;
        for (int i = 0; i < arr.Count; i++) {
            string key = arr[i];

            if (i == 0) {
                UIBase uiBase = GameUtils.GetModule<UIManager>().GetUI(key);
                if (uiBase == null) {
                    debug.log(key + "这个ui是空的！");
                    return null;
                }

                tmp = uiBase.mainComp;
            }
            else {
                FairyGUI.GObject a = tmp.asCom.GetChild(key);

                isError = false;
                if (a == null) {
                    // The index fallback is used only when no child has the name and
                    // StringTool.toInt yields a non-negative value.
                    int index = StringTool.toInt(key);
                    if (index >= 0) {
                        a = tmp.asCom.GetChildAt(index);
                        isError = true;
                    }
                }

                if (a != null) tmp = a;
                else
                    return null;
            }
        }

        // When the last step matched by name, the result's name must equal the last path entry or
        // null is returned. A match by index or a one-element path skips this check.
        if (tmp != null && arr.Count > 1 && tmp.name.Length > 0 && isError == false && tmp.name != arr[arr.Count - 1])
            tmp = null;
        return tmp;
    }

    /// <summary>
    /// 转换行容器
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static UnityEngine.Vector3 toUIPos(this UnityEngine.Transform go) {
        var pos = UnityEngine.Camera.main.WorldToScreenPoint(go.position);
        // Unity screen y grows upward while FairyGUI y grows downward, so y is flipped before
        // converting into GRoot space.
        pos.y = UnityEngine.Screen.height - pos.y;
        pos = FairyGUI.GRoot.inst.GlobalToLocal(pos);
        return pos;
    }

    //ui转换世界位置坐标
    public static UnityEngine.Vector2 UiPosToScreenPos(this FairyGUI.GObject _com) {
        // Converts the object's local origin into GRoot coordinates.
        return _com.LocalToRoot(UnityEngine.Vector2.zero, FairyGUI.GRoot.inst);
    }

    /// <summary>
    /// 根据GComponent的Handle和子符号的句柄转化到子符的相对位置
    /// </summary>
    /// <param name="go"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static UnityEngine.Vector2 toRelativePos(this FairyGUI.GObject go, FairyGUI.GObject child) {
        // Starts from child.xy and adds each ancestor's xy up to, but not including, go.
        var pos = child.xy;

        var count = 0;
        var gtmp = child;

        // At most 100 ancestors are added. If go is not an ancestor, the sum runs up to the root
        // instead.
        while (count < 100) {
            gtmp = gtmp.parent;
            if (gtmp == null || go == gtmp)
                break;

            pos = pos + gtmp.xy;
            count++;
        }

        //子符项目居然不是Gcomponend的parent, 那么 传递的值有误。  
        if (count >= 100)
            pos = child.xy;
        return pos;
    }

    /// <summary>
    /// Holds one TxtShow queue per screen position, so texts at the same spot appear one after
    /// another instead of overlapping.
    /// </summary>
    private static System.Collections.Generic.Dictionary<UnityEngine.Vector2, TxtShow> m_txtDic = new System.Collections.Generic.Dictionary<UnityEngine.Vector2, TxtShow>();

    public static void ShowUiTxt(string _content) {
        ListShowUiTxt(_content, BattleUi.GetTxtHolderPos());
    }

    public static void ShowUiTxt(string _content, UnityEngine.Vector2 pos) {
        ListShowUiTxt(_content, pos);
    }

    /// <summary>
    /// 确保飘字不和谐出现的函数
    /// </summary>
    /// <param name="arg1"></param>
    public static void ListShowUiTxt(string _tips, UnityEngine.Vector2 _pos) {
        TxtShow ts;
        // Creates the queue the first time a position is used.
        if (!m_txtDic.TryGetValue(_pos, out ts)) {
            ts = new TxtShow();
            m_txtDic.AddOrSet(_pos, ts);
        }

        // A text equal to the last entry still queued is dropped. For example, "A" is shown at
        // once and removed, "B" is then queued, and a second "B" is dropped.
        if (ts.list.Count > 0 && _tips.StringSame(ts.list[ts.list.Count - 1])) {
            return;
        }

        ts.list.Add(_tips);
        // Only the first text at an idle position shows at once and starts a ticker; later texts
        // just join the list.
        if (!ts.showing) {
            ts.showing = true;
            SpawnUiTxt(ts.list[0], _pos);
            ts.list.RemoveAt(0);

            UniRx.Observable.EveryLateUpdate().Subscribe(_ => {
                ts.timer += UnityEngine.Time.deltaTime;
                // Every 0.8 seconds of accumulated frame time, the next text is shown. Once the
                // list is empty, the subscription is cleared and the position goes idle, so the
                // next call starts a new ticker. For example, "A", "B" and "C" added in one frame
                // appear at 0, 0.8 and 1.6 seconds.
                if (ts.timer >= 0.8f) {
                    if (ts.list.Count > 0) {
                        SpawnUiTxt(ts.list[0], _pos);
                        ts.list.RemoveAt(0);
                    }
                    else {
                        ts.dispose.Clear();
                        ts.showing = false;
                    }

                    ts.timer = 0;
                }
            }).AddTo(ts.dispose);
        }
    }


    /// <summary>
    /// 直接刷新一段字符
    /// </summary>
    /// <param name="_content"></param>
    private static void SpawnUiTxt(string _content, UnityEngine.Vector2 pos) {
        // Creates a "ShowTxt" label from the "Item" package on the root and plays its "tween"
        // transition. The label is disposed when that transition completes.
        var gcom = FairyGUI.UIPackage.CreateObject("Item", "ShowTxt").asLabel;
        FairyGUI.GRoot.inst.AddChild(gcom);
        gcom.position = pos;
        gcom.title = _content;
        var tra = gcom.GetTransition("tween");
        tra.Play(() => { gcom.Dispose(); });
    }

    /// <summary>
    /// 创建界面组
    /// </summary>
    public static FairyGUI.GComponent CreateComponent(FairyGUI.GComponent pater, string bagName = "Common", string ComponentName = "") {
        // Loads the package first if needed. The new object is added to pater at (0, 0), and null
        // is returned when it cannot be created.
        AddPackage(bagName);
        FairyGUI.GObject _obj = FairyGUI.UIPackage.CreateObject(bagName, ComponentName);
        if (_obj == null) {
            debug.log("创建一个界面组件 错误 !!!", bagName, ComponentName);
            return null;
        }

        pater.AddChild(_obj);
        _obj.SetXY(UnityEngine.Vector2.zero.x, UnityEngine.Vector2.zero.y);
        return _obj.asCom;
    }

    /// <summary>
    /// 设置包裹框
    /// </summary>
    /// <param name="item"></param>
    /// <param name="curdata"></param>
    /// <param name="isTitle"></param>
    /// <param name="isNum"></param>
    public static void SetItemRahmen(FairyGUI.GLabel item, CommodityItemBag curdata, bool isTitle = true, bool isNum = true) {
        int _id = curdata.Id;
        int _type = curdata.type;
        string _randIcon = curdata.randIcon;
        string _iconName = curdata.iconName;

        // A bag with a single id shows its Num as the count; a bag with several ids shows how many
        // ids it holds.
        int _num = curdata.idBag.Count;

        if (curdata.idBag.Count == 1) {
            _num = curdata.Num;
        }
        else {
            _num = curdata.idBag.Count;
        }

        if (isNum) {
            item.GetChild("num").text = StringTool.toString(_num);
        }

        string _iconUrl = string.Empty;
        string _title = string.Empty;

        // Type 6 takes the icon and quality from the ArmorManager calculation and the name from
        // EquipInfo. Every other type uses the Items table for name, icon and quality frame.
        if (_type == 6) {
            var _data = GameUtils.GetModule<ArmorManager>().CalcArmor(_id);
            var _csvData = CSV.EquipInfo.getline(_id);
            if (isTitle) {
                _title = _csvData.name;
            }

            _iconUrl = IconManager.GetUrlByFairyAtals("EquipIcon", _data.Icon);
            var _qua = item.GetChild("iconQua");
            if (_qua != null) _qua.asLoader.url = _data.Quality.GetQualityFrame();
        }
        else {
            var _csvData = CSV.Items.getline(_id);
            if (isTitle) {
                _title = _csvData.name;
            }

            _iconUrl = IconManager.GetUrlByFairyAtals(_csvData.atlas, _csvData.icon);
            var _qua = item.GetChild("iconQua");
            if (_qua != null) _qua.asLoader.url = ((int)_csvData.level).GetQualityFrame();
        }

        // _randIcon replaces the icon only when it is neither "-1" nor "-2" and the bag has more
        // than two ids. "-2" always selects the fixed "hun1" icon.
        if (_randIcon != "-1" && (curdata.idBag.Count > 2 && _randIcon != "-2")) {
            _iconUrl = IconManager.GetUrlByFairyAtals("ItemIcon", _randIcon);
        }

        if (_randIcon == "-2") {
            _iconUrl = IconManager.GetUrlByFairyAtals("ItemIcon", "hun1");
        }

        // A bag with more than two ids takes _iconName as its title, unless _iconName is "-1".
        if ((curdata.idBag.Count > 2 && _iconName != "-1")) {
            _title = _iconName;
        }

        item.title = _title;
        item.icon = _iconUrl;
    }

    public static void SetPackageItemExtension<T, T1>(this T _uiBase) where T : UIBase {
        // Type.ToString gives the full type name, including any namespace. T's name becomes the
        // package name and T1's name the item name.
        string FGUIName = typeof(T).ToString();
        string UIName = typeof(T1).ToString();

        FairyGUI.UIObjectFactory.SetPackageItemExtension(FairyGUI.UIPackage.GetItemURL(FGUIName, UIName), typeof(T1));
    }

    public static void SetPackageItemExtension<T, T1>(this T _uiBase, string _resName) where T : UIBase {
        string FGUIName = typeof(T).ToString();

        FairyGUI.UIObjectFactory.SetPackageItemExtension(FairyGUI.UIPackage.GetItemURL(FGUIName, _resName), typeof(T1));
    }

    /// <summary>
    /// Registers T as the extension for the item named after T in _pkgName.
    /// </summary>
    public static void SetPackageItemExtension<T>(string _pkgName = "Common") {
        string UIName = typeof(T).ToString();

        FairyGUI.UIObjectFactory.SetPackageItemExtension(FairyGUI.UIPackage.GetItemURL(_pkgName, UIName), typeof(T));
    }

    public static void SetPackageItemExtension<T>(string _pkgName, string _resName) {
        FairyGUI.UIObjectFactory.SetPackageItemExtension(FairyGUI.UIPackage.GetItemURL(_pkgName, _resName), typeof(T));
    }

    /// <summary>
    /// 计算权重值的数组,传入一个权重值
    /// </summary>
    /// <param name="_weightGroup"></param>
    /// <returns></returns>
    public static int CalcGroupWeight(System.Collections.Generic.List<int> _weightGroup) {
        var _weightResult = 0;
        var _max = 0;
        System.Collections.Generic.List<int> _weightTmp = new System.Collections.Generic.List<int>();
        // Builds running totals, so weights [2, 5, 3] give [2, 7, 10]; the random int is then
        // drawn from 0 to 9.
        for (int i = 0; i < _weightGroup.Count; i++) {
            _max += _weightGroup[i];
            _weightTmp.Add(_max);
        }

        var _randNum = UnityEngine.Random.Range(0, _max);
        // The first running total above the draw wins: 0-1 gives index 0, 2-6 gives 1 and 7-9
        // gives 2, so each index has a chance of weight / total.
        for (int i = 0; i < _weightTmp.Count; i++) {
            if (_randNum < _weightTmp[i]) {
                return i;
            }
        }

        // Empty or all-zero weights give a draw of 0 that no total exceeds, so 0 is returned.
        return _weightResult;
    }

    /// <summary>
    /// 获得多边形面积
    /// </summary>
    /// <param name="points"></param>
    /// <returns></returns>
    public static float ComputePolygonArea(System.Collections.Generic.List<UnityEngine.Vector2> points) {
        var point_num = points.Count;
        if (point_num < 3) {
            return 0.0f;
        }

        // Shoelace formula: each vertex's y times the x difference of its two neighbours, wrapping
        // at both ends. The unit square (0,0), (1,0), (1,1), (0,1) sums to 2, giving area 1. Fewer
        // than three points give 0.
        var s = points[0].y *
                (points[point_num - 1].x - points[1].x);
        for (var i = 1; i < point_num; ++i) {
            s += points[i].y * (points[i - 1].x - points[(i + 1) % point_num].x);
        }

        return UnityEngine.Mathf.Abs(s / 2.0f);
    }

    /// <summary>
    /// 获取一个随机的列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_list"></param>
    public static void GetDisorderedList<T>(ref System.Collections.Generic.List<T> _list) {
        // Reorders the caller's list through RandomizeList; no new list is created.
        _list.RandomizeList();
    }

    /// <summary>
    /// 数组包含
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="_arg"></param>
    /// <returns></returns>
    public static bool Contains<T>(this T[] array, T _arg) {
        // Compares each element with Equals, in order.
        for (int i = 0; i < array.Length; i++) {
            if (array[i].Equals(_arg)) return true;
        }

        return false;
    }

    /// <summary>
    /// 列表包含
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="_arg"></param>
    /// <returns></returns>
    public static bool Contains<T>(this System.Collections.Generic.List<T> array, T _arg) {
        // A null argument returns false without scanning.
        if (_arg == null) return false;
        for (int i = 0; i < array.Count; i++) {
            if (array[i].Equals(_arg)) return true;
        }

        return false;
    }

    /// <summary>
    /// 列表包含id
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    /// <param name="_arg"></param>
    /// <returns></returns>
    public static int ContainsId<T>(this System.Collections.Generic.List<T> array, T _arg) {
        // Returns the first index whose element Equals the argument, or -1 for a null argument or
        // no match.
        if (_arg == null)
            return -1;
        for (int i = 0; i < array.Count; i++) {
            if (array[i].Equals(_arg))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// 计算两个数之间随机数，包含最小值和最大值
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int Range(int min, int max) {
        // Unity's int Range excludes its max, so max + 1 makes both ends reachable: Range(0, 2)
        // returns 0, 1 or 2.
        return UnityEngine.Random.Range(min, max + 1);
    }

    public static float Range(float min, float max) {
        // The float overload uses Unity's float Range, which includes both ends.
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// 在概率范围内
    /// </summary>
    /// <param name="_weight"></param>
    /// <returns></returns>
    public static bool InRand(this float _weight) {
        // A weight of 0 or less is never true and a weight of 1 or more is always true; 0.3 is
        // true about 30% of the time.
        if (_weight > 0)
            return UnityEngine.Random.Range(0, 1f) <= _weight;
        return false;
    }

    /// <summary>
    /// 在概率范围内
    /// </summary>
    /// <param name="_weight"></param>
    /// <returns></returns>
    public static bool InRand(this CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _weight) {
        // Reads the obscured value as a plain float and applies the same rule.
        return ((float)_weight).InRand();
    }

    /// <summary>
    /// 获得某范围内的随机索引队列
    /// </summary>
    /// <param name="_max"></param>
    /// <param name="_count"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<int> GetRandomIndexList(int _max, int _count) {
        System.Collections.Generic.List<int> _rand = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<int> _tmp = new System.Collections.Generic.List<int>();
        // Values run from 1 to _max, not from 0. With _max 5 and _count 3, the result is three
        // distinct numbers from 1 to 5; a _count above _max returns all _max values.
        for (int i = 1; i <= _max; i++) {
            _tmp.Add(i);
        }

        _tmp.RandomizeList();
        var _num = _count <= _max ? _count : _max;
        for (int i = 0; i < _num; i++) {
            _rand.Add(_tmp[i]);
        }

        return _rand;
    }

    /// <summary>
    /// 随机列表由名单
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="_list"></param>
    /// <param name="_count"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<T> GetRandomSubList<T>(this System.Collections.Generic.List<T> _list, int _count) {
        // Works on a copy, so the source list keeps its order. With _count at least the list size,
        // the whole shuffled copy is returned.
        System.Collections.Generic.List<T> _tmp = new System.Collections.Generic.List<T>(_list.ToArray());
        GetDisorderedList(ref _tmp);
        if (_tmp.Count > _count)
            _tmp.RemoveRange(_count, _tmp.Count - _count);

        return _tmp;
    }


    /// <summary>
    /// 获得区域内的坐标阵列
    /// 传入区域requestBounds，
    /// 和怪物x，y间隙
    /// </summary>
    /// <param name="requestBounds"></param>
    /// <param name="monsterX"></param>
    /// <param name="monsterY"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<UnityEngine.Vector3> AreaPos(UnityEngine.Bounds bounds, float monsterX, float monsterY) {
        UnityEngine.Bounds tmpBounds = bounds;
        // Only the x and y range of the bounds is used; every point has z = 0.
        float minX = tmpBounds.center.x - tmpBounds.extents.x;
        float maxX = tmpBounds.center.x + tmpBounds.extents.x;
        float minY = tmpBounds.center.y - tmpBounds.extents.y;
        float maxY = tmpBounds.center.y + tmpBounds.extents.y;

        // Each accepted point proposes two random candidates. A candidate joins the queue only if
        // it is not within monsterX on x and also within monsterY on y of any accepted or queued
        // point.
        var firstPos = new UnityEngine.Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), 0f);
        System.Collections.Generic.List<UnityEngine.Vector3> allowPosList = new System.Collections.Generic.List<UnityEngine.Vector3>();
        System.Collections.Generic.List<UnityEngine.Vector3> searchPosList = new System.Collections.Generic.List<UnityEngine.Vector3>();
        searchPosList.Add(firstPos);
        // The loop ends when the queue empties, which requires both candidates of each processed
        // point to be rejected eventually. monsterX and monsterY must be positive, since with zero
        // gaps no candidate is ever rejected.
        while (searchPosList.Count > 0) {
            var cur = searchPosList[0];
            allowPosList.Add(cur);
            searchPosList.RemoveAt(0);
            for (var i = 0; i < 2; i++) {
                var randPos = new UnityEngine.Vector3(UnityEngine.Random.Range(minX, maxX), UnityEngine.Random.Range(minY, maxY), 0f);

                var isExist = true;

                for (int j = 0; j < allowPosList.Count; j++) {
                    float distX = MathTool.toAbs(allowPosList[j].x - randPos.x);
                    float distY = MathTool.toAbs(allowPosList[j].y - randPos.y);

                    if (distX < monsterX && distY < monsterY) {
                        isExist = false;
                        break;
                    }
                }

                for (int j = 0; j < searchPosList.Count; j++) {
                    float distX = MathTool.toAbs(searchPosList[j].x - randPos.x);
                    float distY = MathTool.toAbs(searchPosList[j].y - randPos.y);

                    if (distX < monsterX && distY < monsterY) {
                        isExist = false;
                        break;
                    }
                }

                if (isExist) {
                    searchPosList.Add(randPos);
                }
            }
        }

        return allowPosList;
    }

    public static void OnGetRewardCode(this UltimateJson.JsonObject _obj) {
        // Only statuses 0 to 9 are handled; any other value shows nothing.
        switch (_obj["status"].ToString().toInt()) {
            case 0:
                ShowTips("已获得奖励");
                UnityEngine.Debug.Log("data: " + _obj["data"].ToString());
                // "data" is parsed as a dictionary from string keys to string values.
                var dicRewardId = UltimateJson.JsonObject.Deserialise(_obj["data"].ToString())
                    .TryGetValue<System.Collections.Generic.Dictionary<string, string>>();
                System.Collections.Generic.List<ItemInfo> List = new System.Collections.Generic.List<ItemInfo>();
                foreach (var _item in dicRewardId) {
                    debug.log(_item.Key + ": " + _item.Value);

                    // Two-character keys are handled separately: the key minus 10 goes to
                    // RepairAwardSys instead of the reward list, so "12" gives 2.
                    if (_item.Key.Length == 2) {
                        //修复奖励
                        Singleton<RepairAwardSys>.Instance.RepairAwardComplete(_item.Key.toInt() - 10);
                        continue;
                    }

                    // Other keys are item ids and their values are counts. The reward panel opens
                    // only if at least one such item exists.
                    var _itemInfo = new ItemInfo(_item.Key.toInt(), _item.Value.toInt());
                    List.Add(_itemInfo);
                }

                if (List.Count > 0) {
                    GameUtils.ShowRewardPanel(List);
                }
                else {
                    debug.log("奖励列表是空的啊！");
                }

                break;
            case 1: //游戏不适用
                ShowTips("游戏不适用");
                break;
            case 2: //渠道不适用
                ShowTips("渠道不适用");
                break;
            case 3: //系统不适用
                ShowTips("系统不适用");
                break;
            case 4: //兑换码未到生效日期
                ShowTips("兑换码未到生效日期");
                break;
            case 5: //兑换码已过期
                ShowTips("兑换码已过期");
                break;
            case 6: //该玩家已使用过该兑换码(单独使用时)
                ShowTips("您已使用过该兑换码");
                break;
            case 7: //兑换码已被使用(一次性兑换码)
                ShowTips("该兑换码已被使用");
                break;
            case 8: //未找到符合的兑换码
                ShowTips("兑换码不存在");
                break;
            case 9: //网络异常
                ShowTips("网络异常");
                break;
        }
    }

    public static void OnGetPayCode(this UltimateJson.JsonObject _obj) {
        // Forwards the id and the bool status to "OnPayComplete" listeners.
        int _id = _obj["id"].ToString().toInt();
        bool _isComple = _obj["status"].TryGetValue<bool>();
        vp_GlobalEvent<int, bool>.Send("OnPayComplete", _id, _isComple);
    }

    public static void OnGetPayCode(string id) {
        // The string overload always reports success.
        vp_GlobalEvent<int, bool>.Send("OnPayComplete", id.toInt(), true);
    }

    public static void OnGetRepairAward(this UltimateJson.JsonObject _obj) {
        int _id = _obj["id"].ToString().toInt();
        // Forwards the parsed id to "OnRepairAwardComplete" listeners.
        vp_GlobalEvent<int>.Send("OnRepairAwardComplete", _id);
    }

    /// <summary>
    /// 退出boss战
    /// </summary>
    /// <param name="state"></param>
    public static void OnQuitCall(string state) {
        // Only the exact string "true" sends "OnBackComplete"; any other value is ignored.
        if (state == "true") {
            vp_GlobalEvent<bool>.Send("OnBackComplete", true);
        }
    }
}
