/*
 * Runs the scripted tutorial overlay. It shows story lines in one of several styles and types
 * their text out on a Timer. It also masks a rectangle or button, moves chosen UI objects into a
 * front layer and later puts them back, and places finger, arrow, text and effect markers over UI
 * objects or scene nodes that are tracked every frame. Finally, it guides the player toward a
 * scene node with the player's path effect. SkipAct and OverDialogue are single-use callbacks that
 * are cleared after they fire. A click on the screen first finishes any text still typing, and the
 * next click fires OverDialogue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.Rendering;
using UniRx.Triggers;
using FairyGUI;

/// <summary>
/// 新手引导界面
/// </summary>
public class GuideUI : UIBase
{
    private Controller m_textType;
    private Controller m_bg;
    private Controller m_leayer;
    private Controller m_UiAsideType;
    private GLabel m_Monologue;
    private GLabel m_UiAside;

    private GTextField m_MonologueCom;
    private GTextField m_Voiceover;

    private GObject m_GuideLayer;
    private GObject m_SkipBtn;

    private GObject window;
    private GObject windowBg;
    private GObject Finger;
    private GObject m_Extract;
    private GObject m_ScnenFinger;
    private GObject m_Direction;
    private GObject m_BarArrows;

    private Transition m_bg_vanish;
    private Transition m_init_allbg;
    private GList m_Dialogue;

    private GGraph m_Lazu;

    private GoWrapper m_LazuGw;
    private Transition m_MonologueEff; //独白特效

    /// <summary>
    /// Maps each object lifted by Extract to its original parent, child index and local position,
    /// so ExcExtract can put it back exactly.
    /// </summary>
    public Dictionary<GObject, UniRx.Tuple<GComponent, int, Vector2>> extract
        = new Dictionary<GObject, UniRx.Tuple<GComponent, int, Vector2>>();

    /// <summary>
    /// Per-frame tracking subscriptions, one for each scene marker whose node was found.
    /// CloseSetScnenFinger disposes them.
    /// </summary>
    private List<CompositeDisposable> SetScnenFingerCD = new List<CompositeDisposable>();
    /// <summary>
    /// Per-frame movement subscriptions created by Move entries in SetFingerPos. CloseFinger
    /// disposes them.
    /// </summary>
    private List<CompositeDisposable> SetUiFingerMove = new List<CompositeDisposable>();
    /// <summary>
    /// Parsed SetFingerPos data: one entry per list item, each a list of field groups. The first
    /// group names the target UI object, and each later group starts with a FingerType code.
    /// </summary>
    private List<List<List<string>>> FingerArr = new List<List<List<string>>>();

    private List<CSV.scenario.line> m_DialogueList = new List<CSV.scenario.line>(); //对话列表

    private string[] ScnenFingerArrdata; //场景可操作对象数据

    /// <summary>
    /// Effect wrappers cached by list index, so re-rendering an item reuses its effect. These lists
    /// are padded with nulls up to the item count and never shrink.
    /// </summary>
    private List<GoWrapper> m_ItemSceneYuanEffList = new List<GoWrapper>();
    private List<GoWrapper> m_ItemSceneFanEffList = new List<GoWrapper>();

    private List<GoWrapper> m_ItemUIYuanEffList = new List<GoWrapper>();
    private List<GoWrapper> m_ItemUIFanEffList = new List<GoWrapper>();

    private string m_Yuan_eff_Name = "VFX_UI_TiShi_02_yuan"; //圆圈
    private string m_Fang_eff_Name = "VFX_UI_TiShi_03_fang"; //方框
    private string m_eff_lazu = "VFX_SC_ZhuGuang"; //光柱特效名字

    private CompositeDisposable m_DirectionArrowsCD;

    private Action SkipAct;
    private Action OverDialogue;

    /// <summary>
    /// Holds the line shown before the current one. It is only updated while a current line exists,
    /// so after OversDialogue it keeps the older value.
    /// </summary>
    private CSV.scenario.line m_UpDialogueInfo;
    private CSV.scenario.line m_curDialogueInfo;
    private bool isdebugLog
    {
        get { return GuideManager.isdebugLog; }
    }

    /// <summary>
    /// Looked up lazily from GameUtils.Hero and cached after the first non-null result.
    /// </summary>
    private Player player;

    public Player Player
    {
        get
        {
            if (player == null)
            {
                player = GameUtils.Hero;
            }
            return player;
        }
    }

    /// <summary>
    /// The numeric values match info.showType. For Null through Dialogue_3, the same number is used
    /// directly as the textType controller page.
    /// </summary>
    public enum ShowType
    {
        Null = 0, //null
        Monologue_1, //独白
        Voiceover_2, //旁白
        Dialogue_3, //对话
        UiAsideProc_4, //UI上浮提示
        GradientVanish_5, //渐暗消失
    }

    /// <summary>
    /// These are the codes in the first field of each later group in SetFingerPos data. Code 6
    /// fills the loader with an icon.
    /// </summary>
    public enum FingerType
    {
        Finger = 1,  //手指
        Arrows = 2,  //箭头
        Text = 3,  //文字
        Move = 4,  // 移动
        Effect = 5,  //特效
        Load = 6,  //缓存
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.FixLayer;
    }

    public override void OnGetComp()
    {
        base.SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Custom, "FairyGUI/Bg/barBg");
        base.OnGetComp();
        m_textType = this.mainComp.GetController("textType");
        m_bg = this.mainComp.GetController("bg");
        m_leayer = this.mainComp.GetController("leayer");
        m_bg_vanish = this.mainComp.GetTransition("bg_vanish");
        m_init_allbg = this.mainComp.GetTransition("init_allBg");
        m_GuideLayer = this.mainComp.GetChild("GuideLayer");
        window = m_GuideLayer.asCom.GetChild("window");
        windowBg = m_GuideLayer.asCom.GetChild("bg");
        Finger = this.mainComp.GetChild("Finger");
        m_Extract = this.mainComp.GetChild("Extract");
        m_ScnenFinger = this.mainComp.GetChild("ScnenFinger");
        m_Direction = this.mainComp.GetChild("Direction");
        m_BarArrows = m_Direction.asCom.GetChild("Arrows");
        m_Lazu = this.mainComp.GetChild("Lazu_Eff").asGraph;
        m_Monologue = this.mainComp.GetChild("Monologue").asLabel;
        m_MonologueCom = m_Monologue.asCom.GetChild("com").asTextField;
        m_MonologueEff = m_Monologue.asCom.GetTransition("out");
        m_Voiceover = this.mainComp.GetChild("Text4").asTextField;
        m_Dialogue = this.mainComp.GetChild("Dialogue").asList;
        m_SkipBtn = this.mainComp.GetChild("Skip");
        m_UiAside = this.mainComp.GetChild("UiAside").asLabel;
        m_UiAsideType = m_UiAside.GetController("show");
        // The direction bar and light column start hidden. SetSkip(false) also hides the skip
        // button and clears any skip callback.
        m_Direction.visible = false;
        m_Lazu.visible = false;
        SetSkip(false);
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        // The skip callback runs at most once, because it is cleared right after being called.
        m_SkipBtn.onClick.Add(() =>
        {
            debug.log(isdebugLog, "跳过");
            if (SkipAct != null)
            {
                SkipAct();
                SkipAct = null;
            }
        });
        // While text is still typing, a click completes it instantly. Once typing is done, a click
        // fires OverDialogue once and then clears it.
        this.mainComp.onClick.Add(() =>
        {
            if (DialogueOver == false)
            {
                ShowEffectOver();
            }
            else if (OverDialogue != null)
            {
                OverDialogue();
                OverDialogue = null;
            }
        });
        m_Dialogue.itemRenderer = DialogueItem;
        m_Dialogue.numItems = 0;
        // Page 2 is the state OversDialogue also restores. Dialogue picks page 0 or 1 when it
        // shows aside content.
        m_UiAsideType.SetSelectedIndex(2);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_SkipBtn.onClick.Clear();
    }

    /// <summary>
    /// 对话——独白
    /// </summary>
    /// <param name="info">对话内容</param>
    /// <param name="skipAct">跳过回调</param>
    /// <param name="overDialogue">对话结束回调</param>
    public void Dialogue(CSV.scenario.line info, Action skipAct, Action overDialogue)
    {
        // First resets the shared state from the line: skip button, both callbacks, background
        // page and an empty monologue text. Then it dispatches on showType. SetSkip(false) clears
        // SkipAct, but the assignment right after sets the new one anyway.
        debug.log(isdebugLog, "对话", info.content);
        SetSkip((int)info.isSkip == 1);
        SkipAct = skipAct;
        OverDialogue = overDialogue;
        m_bg.SetSelectedIndex(info.bg);
        m_MonologueCom.text = string.Empty;
        if (m_curDialogueInfo != null)
        {
            m_UpDialogueInfo = m_curDialogueInfo;
        }

        m_curDialogueInfo = info;

        switch (ObscuredTool.toEnum<ShowType>(info.showType))
        {
            case ShowType.Null:
                // A Null line also clears the chat history, so the next Dialogue_3 line starts a
                // fresh list.
                m_textType.SetSelectedIndex(info.showType);
                m_DialogueList.Clear();
                break;
            case ShowType.Monologue_1:
                m_textType.SetSelectedIndex(info.showType);
                m_Monologue.title = info.name;
                m_Monologue.icon = "FairyGUI/Portrait/" + info.leftName;
                // Text typing for a monologue begins only after the "out" transition has finished
                // playing.
                m_MonologueEff.Play(() => //播放独白特效
                {
                    TextShowEffect(m_MonologueCom, info.content, info.speed);
                });
                break;
            case ShowType.Voiceover_2:
                m_init_allbg.Play();
                m_textType.SetSelectedIndex(info.showType);
                TextShowEffect(m_Voiceover, info.content, info.speed);
                break;
            case ShowType.Dialogue_3:
                // Background 3 also reveals the light column graph.
                if (info.bg == 3)
                {
                    m_Lazu.visible = true;
                }

                m_textType.SetSelectedIndex(info.showType);

                // A line from the same side as the last entry replaces that entry instead of
                // appending. For example, [l, r] plus a new r line gives [l, r'], still 2 items,
                // while a new l line gives [l, r, l]. Setting numItems then re-renders every entry
                // through DialogueItem.
                if (m_DialogueList.Count >= 1 && MathTool.toLastOneData(m_DialogueList).LroR.Equals(info.LroR))
                {
                    m_DialogueList[m_DialogueList.Count - 1] = info;
                }
                else
                {
                    m_DialogueList.Add(info);
                }
                m_Dialogue.numItems = m_DialogueList.Count;
                break;
            case ShowType.UiAsideProc_4:
                // The literal text "null" selects page 1, and any other content selects page 0.
                if (info.content != "null")
                {
                    m_UiAsideType.SetSelectedIndex(0);
                }
                else
                {
                    m_UiAsideType.SetSelectedIndex(1);
                }
                m_UiAside.title = info.content;
                m_UiAside.icon = "FairyGUI/Portrait/" + info.leftName;
                break;
            case ShowType.GradientVanish_5:
                // This callback runs OverDialogue only if it is still set when the fade ends.
                m_bg_vanish.Play(() =>
                {
                    if (OverDialogue != null)
                    {
                        OverDialogue();
                    }
                });
                break;
        }

    }

    /// <summary>
    /// 对话画面表格
    /// </summary>
    /// <param name="index"></param>
    /// <param name="item"></param>
    void DialogueItem(int index, GObject item)
    {
        // Renders one chat entry. Opacity fades with distance from the newest entry: 1, 0.6, 0.3,
        // then 0. With 5 entries, indices 4, 3 and 2 are visible and indices 0 and 1 are fully
        // transparent.
        CSV.scenario.line info = m_DialogueList[index];
        GObject itemLeft = item.asCom.GetChild("L");
        GObject itemRight = item.asCom.GetChild("R");

        GLabel lab = null;
        string headIconUrl = string.Empty;
        if (index == m_DialogueList.Count - 1)
        {
            item.alpha = 1;
        }
        else if (index == m_DialogueList.Count - 2)
        {
            item.alpha = 0.6f;
        }
        else if (index == m_DialogueList.Count - 3)
        {
            item.alpha = 0.3f;
        }
        else
        {
            item.alpha = 0;
        }

        // Side "l" uses the left label and leftName, and "r" uses the right label and rightName.
        // Any other value hides both halves but still fills the left label.
        if (info.LroR.Equals("l"))
        {
            itemLeft.visible = true;
            itemRight.visible = false;
            lab = itemLeft.asLabel;
            headIconUrl = info.leftName;
        }
        else if (info.LroR.Equals("r"))
        {
            itemLeft.visible = false;
            itemRight.visible = true;
            lab = itemRight.asLabel;
            headIconUrl = info.rightName;
        }
        else
        {
            itemLeft.visible = false;
            itemRight.visible = false;
            lab = itemLeft.asLabel;
            headIconUrl = info.leftName;
        }

        lab.icon = IconManager.GetUrlByFairyAtals("Portrait", headIconUrl);
        // Only the newest entry scrolls into view and types out. Starting it retargets the shared
        // typing effect, so one line types at a time.
        if (index == m_DialogueList.Count - 1 || m_DialogueList.Count == 1)
        {
            m_Dialogue.ScrollToView(m_DialogueList.Count - 1);
            TextShowEffect(lab.GetTextField(), info.content, info.speed);
        }

    }

    /// <summary>
    /// 关闭当前对话
    /// </summary>
    public void OversDialogue()
    {
        // Clears OverDialogue so later screen clicks do nothing, and returns the text, aside and
        // background controllers to their idle pages. Nulling the current line means the next
        // Dialogue call will not overwrite m_UpDialogueInfo.
        OverDialogue = null;
        m_textType.SetSelectedIndex(0);
        m_UiAsideType.SetSelectedIndex(2);
        m_bg.SetSelectedIndex(0);
        m_curDialogueInfo = null;
    }

    /// <summary>
    /// True whenever no text is typing; it starts true. The screen click handler uses it to choose
    /// between finishing the text and firing OverDialogue.
    /// </summary>
    bool DialogueOver = true; //对话结束

    /// <summary>
    /// 对话点击快进
    /// </summary>
    void ShowEffectOver()
    {
        // Calls Print until it returns false, so all remaining characters appear at once. The
        // pending timer is not removed here; its next PrintText call finds nothing left, sets the
        // flag again and removes itself.
        if (m_TypingEffect != null)
        {
            while (m_TypingEffect.Print())
            {
            }
            DialogueOver = true;
        }
    }

    /// <summary>
    /// One TypingEffect is shared by every text field and retargeted with Init. m_TimerProc is the
    /// single pending print timer.
    /// </summary>
    TypingEffect m_TypingEffect;
    Timer.TimerProc m_TimerProc;

    public void TextShowEffect(GTextField text, string com, float tiem = 0.02f)
    {
        // The interval is stored so PrintText can reschedule with it. The default of 0.02 s is the
        // delay between print steps.
        rftiem = tiem;
        if (m_TypingEffect == null)
        {
            m_TypingEffect = new TypingEffect(text);
        }
        else
        {
            // Any earlier text still typing is completed before the effect moves to the new field,
            // so no line is left half printed.
            ShowEffectOver();
            m_TypingEffect.Init(text);
        }
        DialogueOver = false;
        // The full text must be assigned before Start, because Start works on the field's current
        // content.
        text.text = com;
        m_TypingEffect.Start();
        m_TimerProc = Timer.Instance.Add(rftiem, 1, PrintText);
    }

    float rftiem = 0;

    void PrintText()
    {
        // Each tick prints one more step. When Print returns false, typing is marked done and the
        // timer removed. Otherwise the timer is replaced with a fresh one for another interval, so
        // a 10-character line at 0.02 s takes roughly 0.2 s.
        if (!m_TypingEffect.Print())
        {
            DialogueOver = true;
            Timer.Instance.Remove(m_TimerProc);
        }
        else
        {
            Timer.Instance.Remove(m_TimerProc);
            m_TimerProc = Timer.Instance.Add(rftiem, 1, PrintText);
        }
    }

    /// <summary>
    /// 设置对话背景遮罩
    /// </summary>
    /// <param name="isbg"></param>
    public void SetBg(bool isbg)
    {
        debug.log(isdebugLog, "设置背景", isbg);
        // Page 1 shows the background and page 0 hides it. The mask background alpha is also reset
        // to 0.5, overriding any value Shade(GObject, float) set.
        m_bg.SetSelectedIndex(isbg ? 1 : 0);
        windowBg.alpha = 0.5f;
    }

    /// <summary>
    /// 设置遮罩   遮罩区域
    /// </summary>
    /// <param name="rect"></param>
    public void Shade(Rect rect)
    {
        // Opens the mask layer and places the cut-out window on the rectangle, cut to whole units.
        // For example, position (10.7, 20.2) and size (100.9, 50.5) give xy (10, 20) and size
        // (100, 50).
        debug.log(isdebugLog, "设置遮罩 矩形", (int)rect.size.x, (int)rect.size.y, (int)rect.position.x,
            (int)rect.position.y);
        SetShade(true);
        window.size = new Vector2((int)rect.size.x, (int)rect.size.y);
        window.xy = new Vector2((int)rect.position.x, (int)rect.position.y);

    }

    /// <summary>
    /// 设置遮罩 按钮
    /// </summary>
    /// <param name="gobj"></param>
    /// <param name="alphe"></param>
    public void Shade(GObject gobj, float alphe)
    {
        // Shrinks the cut-out to 90% of the button and offsets it by half the 10% margin. For a
        // 200x80 button at root position (300, 400), the window is 180x72 at (310, 396). x moves
        // right by 10, and y is reduced by 4.
        SetShade(true);
        windowBg.alpha = alphe;

        float SShade = 0.1f;

        window.size = new Vector2((gobj.width * (1 - SShade)), (gobj.height * (1 - SShade)));
        Vector2 pos = GameUtils.toRelativePos(GRoot.inst, gobj);
        pos.x += gobj.width * (SShade / 2);
        pos.y -= gobj.height * (SShade / 2);

        debug.log(isdebugLog, "设置遮罩 按钮", gobj.name, (int)gobj.size.x, (int)gobj.size.y, (int)gobj.position.x,
            (int)gobj.position.y);
        debug.log(isdebugLog, "设置遮罩 按钮", pos, window.size);

        window.xy = pos;

    }

    /// <summary>
    /// 提取对象
    /// </summary>
    /// <param name="gobj"></param>
    public void Extract(List<GObject> gobj)
    {
        // Switches to background page 1 and layer page 2, then moves each object into the Extract
        // component. Its position relative to GRoot is used as the new xy. Dictionary.Add throws
        // if an object is extracted twice before ExcExtract, leaving earlier objects in the list
        // already moved.
        m_bg.SetSelectedIndex(1);
        m_leayer.SetSelectedIndex(2);

        for (int i = 0; i < gobj.Count; i++)
        {
            debug.log(isdebugLog, "---------提取对象", gobj[i].name);
            GObject tobj = gobj[i];
            Vector2 _xy = tobj.xy;
            Vector2 newXY = GameUtils.toRelativePos(GRoot.inst, tobj);
            GComponent obje = tobj.parent;
            int tobjIndex = obje.GetChildIndex(tobj);
            extract.Add(tobj, new UniRx.Tuple<GComponent, int, Vector2>(obje, tobjIndex, _xy));
            m_Extract.asCom.AddChild(tobj);
            tobj.xy = newXY;
        }
    }

    /// <summary>
    /// 执行提取对象
    /// </summary>
    public void ExcExtract()
    {
        // Re-inserts each lifted object at its recorded child index and restores its local xy.
        // Entries whose object or parent is null are skipped. Any exception while re-adding is
        // swallowed, so the remaining entries are still restored, and then the map is emptied.
        Dictionary<GObject, UniRx.Tuple<GComponent, int, Vector2>>.Enumerator _iter =
            extract.GetEnumerator();
        while (_iter.MoveNext())
        {
            KeyValuePair<GObject, UniRx.Tuple<GComponent, int, Vector2>> _tmpIter =
                _iter.Current;
            GObject gobj = _tmpIter.Key;
            GComponent ccom = _tmpIter.Value.Item1;
            if (gobj == null || ccom == null)
            {
                continue;
            }
            else
            {
                try
                {
                    int ccomIndex = _tmpIter.Value.Item2;
                    Vector2 int_xy = _tmpIter.Value.Item3;
                    ccom.AddChildAt(gobj, ccomIndex);
                    gobj.xy = int_xy;
                }
                catch (Exception)
                {
                }
            }
        }
        extract.Clear();
    }

    /// <summary>
    /// 设置显示遮罩
    /// </summary>
    /// <param name="isshow"></param>
    public void SetShade(bool isshow)
    {
        debug.log(isdebugLog, "设置显示遮罩", isshow);
        // Layer page 1 shows the mask and page 0 removes it. Extract uses page 2.
        m_leayer.SetSelectedIndex(isshow ? 1 : 0);
    }

    /// <summary>
    /// 设置对话点击事件
    /// </summary>
    /// <param name="action"></param>
    public void SetOnOverDialogue(Action action)
    {
        // Replaces the callback that the next screen click fires once typing has finished.
        OverDialogue = action;
    }

    /// <summary>
    /// 设置场景可操作对象
    /// </summary>
    /// <param name="p"></param> 格式  节点名|偏移x|偏移y|箭头角度|特效类型/节点名|...
    public void SetScnenFinger(string p)
    {
        // Each '/'-separated entry becomes one list item. The subscription list is emptied here
        // before new items register their trackers.
        ScnenFingerArrdata = StringTool.toSplit(p, '/');
        m_ScnenFinger.visible = true;
        SetScnenFingerCD.Clear();

        // The effect caches only grow, so wrappers created for the same index in earlier calls are
        // reused.
        if (m_ItemSceneYuanEffList.Count < ScnenFingerArrdata.Length)
        {
            while (m_ItemSceneYuanEffList.Count < ScnenFingerArrdata.Length)
            {
                m_ItemSceneYuanEffList.Add(null);
            }
        }
        if (m_ItemSceneFanEffList.Count < ScnenFingerArrdata.Length)
        {
            while (m_ItemSceneFanEffList.Count < ScnenFingerArrdata.Length)
            {
                m_ItemSceneFanEffList.Add(null);
            }
        }

        m_ScnenFinger.asList.itemRenderer = RenderScnenFingerItem;
        m_ScnenFinger.asList.numItems = ScnenFingerArrdata.Length;
    }

    private void RenderScnenFingerItem(int index, GObject item)
    {
        // Fields are node name, world offset x, world offset y, arrow angle and effect type. Every
        // entry needs all five. Effect type 1 shows the circle effect and 2 the square.
        string[] data = StringTool.toSplit(ScnenFingerArrdata[index], '|');
        Vector3 pv = new Vector3(StringTool.toFloat(data[1]), StringTool.toFloat(data[2]), 0);
        float arrowRotation = StringTool.toFloat(data[3]);


        GObject fingerBtn = item.asCom.GetChild("Finger");
        GObject arrow = item.asCom.GetChild("arrow");
        GObject text = item.asCom.GetChild("text");
        GObject textBg = item.asCom.GetChild("bg");


        GGraph effectY = item.asCom.GetChild("Effer_yuan").asGraph;
        GoWrapper effyuan = m_ItemSceneYuanEffList[index];
        GameUtils.PlayUiEffect(ref effyuan, effectY, m_Yuan_eff_Name);
        m_ItemSceneYuanEffList[index] = effyuan;

        GGraph effectF = item.asCom.GetChild("Effer_fan").asGraph;
        GoWrapper effFan = m_ItemSceneFanEffList[index];
        GameUtils.PlayUiEffect(ref effFan, effectF, m_Fang_eff_Name);
        m_ItemSceneFanEffList[index] = effFan;

        effectY.visible = false;
        effectF.visible = false;
        fingerBtn.visible = false;
        text.visible = false;
        textBg.visible = false;

        GGraph effect = null;

        int etype = StringTool.toInt(data[4]);
        if (etype == 1)
        {
            effect = effectY;
            effect.visible = true;
        }
        else if (etype == 2)
        {
            effect = effectF;
            effect.visible = true;
        }

        // If the node is not found in the scene, no tracker is created for this item.
        Transform go = UnGfx.FindNode(GameUtils.Scene.gameObject, data[0]);

        if (go)
        {
            CompositeDisposable m_disposable = new CompositeDisposable();
            // Every LateUpdate, the node position plus offset is projected to the screen. y is
            // flipped because Unity screen space starts at the bottom and FairyGUI starts at the
            // top, then the point is converted to GRoot local space. The closure reads
            // m_disposable after this assignment, so it disposes the returned subscription.
            m_disposable = GameUtils.LateUpdate(1, () =>
            {
                if (go)
                {
                    Vector3 v3 = Camera.main.WorldToScreenPoint(go.position + pv);
                    v3.y = Screen.height - v3.y;
                    v3 = GRoot.inst.GlobalToLocal(v3);
                    if (etype != 0)
                    {
                        effect.position = v3;
                    }
                    // When off-screen, the arrow is pinned to the edge and turned to point
                    // outward. With GRoot width 1280 and a 60x60 arrow, point (1400, 300) puts the
                    // arrow at (1220, 360) with rotation -90. The effect keeps the unclamped
                    // point.
                    if (v3.x >= GRoot.inst.width)
                    {
                        v3.x = GRoot.inst.width - arrow.width;
                        v3.y += arrow.height;
                        if (arrow.rotation != -90)
                        {
                            arrow.rotation = -90;
                        }
                    }
                    else if (v3.x <= 0)
                    {
                        v3.x = arrow.width;
                        v3.y += arrow.height;
                        if (arrow.rotation != 90)
                        {
                            arrow.rotation = 90;
                        }
                    }
                    else
                    {
                        if (arrow.rotation != arrowRotation)
                        {
                            arrow.rotation = arrowRotation;
                        }
                    }

                    arrow.position = v3;
                }
                else
                {
                    // Once the node is destroyed, the tracker hides the arrow, disposes itself and
                    // removes itself from the list.
                    arrow.visible = false;
                    m_disposable.Dispose();
                    SetScnenFingerCD.Remove(m_disposable);
                }
            });
            SetScnenFingerCD.Add(m_disposable);
        }
    }


    public void CloseSetScnenFinger()
    {
        // Disposes every scene tracker and hides the marker list.
        while (SetScnenFingerCD.Count > 0)
        {
            SetScnenFingerCD[0].Dispose();
            SetScnenFingerCD.RemoveAt(0);
        }
        m_ScnenFinger.visible = false;
    }

    /// <summary>
    /// 设置手指
    /// </summary>
    /// <param name="pos"></param> 位置信息(对象组|UI名字...) 类型|数据...^类型|...^...
    /// 手指：手指      1|偏差x|偏差y
    /// 箭头：箭头      2|角度|偏差x|偏差y
    /// 文字：文字      3|偏差x|偏差y|文本编号
    /// 效果：特效      5|特效编号|缩放
    public void SetFingerPos(string p)
    {
        // The text is parsed into three nested levels with '^', '/' and '|', giving one list item
        // per top-level entry. The effect caches are then padded to that count.
        Finger.visible = true;

        FingerArr = StringTool.toStringSpaceList(p, '^', '/', '|');

        if (m_ItemUIYuanEffList.Count < FingerArr.Count)
        {
            while (m_ItemUIYuanEffList.Count < FingerArr.Count)
            {
                m_ItemUIYuanEffList.Add(null);
            }
        }
        if (m_ItemUIFanEffList.Count < FingerArr.Count)
        {
            while (m_ItemUIFanEffList.Count < FingerArr.Count)
            {
                m_ItemUIFanEffList.Add(null);
            }
        }

        Finger.asList.itemRenderer = RenderFingerItem;
        Finger.asList.numItems = FingerArr.Count;
    }

    private void RenderFingerItem(int index, GObject item)
    {
        // Returns the item to the origin and hides or clears every part, so a reused item keeps
        // nothing from an earlier render.
        GObject fingerBtn = item.asCom.GetChild("Finger");
        GObject arrow = item.asCom.GetChild("arrow");
        GObject text = item.asCom.GetChild("text");
        GObject textBg = item.asCom.GetChild("bg");

        GLoader load = item.asCom.GetChild("Load").asLoader;

        item.xy = Vector2.zero;
        GGraph effectY = item.asCom.GetChild("Effer_yuan").asGraph;
        GoWrapper effyuan = m_ItemUIYuanEffList[index];
        GameUtils.PlayUiEffect(ref effyuan, effectY, m_Yuan_eff_Name);
        m_ItemUIYuanEffList[index] = effyuan;

        GGraph effectF = item.asCom.GetChild("Effer_fan").asGraph;
        GoWrapper effFan = m_ItemUIFanEffList[index];
        GameUtils.PlayUiEffect(ref effFan, effectF, m_Fang_eff_Name);
        m_ItemUIFanEffList[index] = effFan;

        effectY.visible = false;
        effectF.visible = false;
        fingerBtn.visible = false;
        arrow.visible = false;
        text.visible = false;
        textBg.visible = false;
        text.text = string.Empty;
        load.url = string.Empty;

        List<List<string>> _listdata = FingerArr[index];
        GObject _tobj = null;
        for (int a = 0; a < _listdata.Count; a++)
        {
            if (a == 0)
            {
                // The first group resolves the target UI object. If it cannot be found, the item
                // stays blank.
                _tobj = GameUtils.UIFinObj(_listdata[a]);
                if (_tobj == null)
                {
                    return;
                }
            }
            else
            {
                List<string> _data = _listdata[a];
                FingerType type = MathTool.toEnum<FingerType>(StringTool.toInt(_data[0]));
                // The anchor is recomputed for each group, so offsets from one group never add
                // onto another.
                Vector2 xy = GameUtils.toRelativePos(this.mainComp, _tobj);
                debug.log(isdebugLog, "标签对象", _tobj.name, xy);
                switch (type)
                {
                    case FingerType.Finger:
                        fingerBtn.visible = true;
                        // For example, "1|10|-20" puts the finger 10 units right of and 20 units
                        // above the target's position in mainComp.
                        xy.x += StringTool.toFloat(_data[1]);
                        xy.y += StringTool.toFloat(_data[2]);
                        fingerBtn.SetPosition(xy.x, xy.y, fingerBtn.z);
                        break;
                    case FingerType.Arrows:
                        arrow.visible = true;
                        xy.x += StringTool.toFloat(_data[2]);
                        xy.y += StringTool.toFloat(_data[3]);
                        arrow.SetPosition(xy.x, xy.y, arrow.z);
                        arrow.rotation = StringTool.toFloat(_data[1]);
                        break;
                    case FingerType.Text:
                        textBg.visible = true;
                        text.visible = true;
                        xy.x += StringTool.toFloat(_data[1]);
                        xy.y += StringTool.toFloat(_data[2]);
                        text.SetPosition(xy.x, xy.y, text.z);
                        textBg.SetPosition(xy.x, xy.y, text.z);
                        CSV.scenario.line info = CSV.scenario.getline(StringTool.toInt(_data[3]));
                        text.text = info.content;
                        break;
                    case FingerType.Move:
                        // Fields are speed, end offset x, end offset y, then the UI path of the
                        // destination from the fifth field on. endPos is the displacement from the
                        // target to the destination plus the offset, because the whole item moves
                        // away from xy zero.
                        float spleed = StringTool.toFloat(_data[1]);
                        Vector2 off = new Vector2(StringTool.toFloat(_data[2]), StringTool.toFloat(_data[3]));
                        List<string> _data2 = StringTool.toCopy(_data, 4, _data.Count);
                        GObject tobj = GameUtils.UIFinObj(_data2);
                        var endPos = GameUtils.toRelativePos(this.mainComp, tobj) - xy + off;
                        CompositeDisposable m_disposable = new CompositeDisposable();
                        debug.log(isdebugLog, _tobj.name, _tobj.xy, tobj.name, tobj.xy);
                        m_disposable = GameUtils.LateUpdate(1, () =>
                        {
                            // When toPosLTDic with threshold 8 is true, the item jumps back to
                            // zero, so the motion repeats. For example, target (100, 100),
                            // destination (400, 100) and speed 300 give endPos (300, 0), reached
                            // in about one second before restarting.
                            if (MathTool.toPosLTDic(item.xy, endPos, 8))
                            {
                                item.xy = Vector2.zero;
                            }

                            Vector2 _dir = (endPos - item.xy).normalized;
                            item.xy = item.xy + _dir * spleed * Time.deltaTime;
                        });
                        SetUiFingerMove.Add(m_disposable);
                        break;
                    case FingerType.Effect:
                        int eftype = StringTool.toInt(_data[1]);
                        ParticlesSize particsize = null;
                        // The effect centres on the finger's position from an earlier Finger
                        // group. If that position is within 1 unit of the origin, it falls back to
                        // the target anchor.
                        Vector2 refexy = fingerBtn.xy;
                        if (refexy.sqrMagnitude < 1.0f)
                        {
                            refexy = xy;
                        }
                        if (eftype == 1 && effyuan.wrapTarget)
                        {
                            effectY.visible = true;
                            effectY.xy = refexy;
                            particsize = effyuan.wrapTarget.GetOrAddComponent<ParticlesSize>();
                        }
                        else if (eftype == 2 && effFan.wrapTarget)
                        {
                            effectF.visible = true;
                            effectF.xy = refexy;
                            particsize = effFan.wrapTarget.GetOrAddComponent<ParticlesSize>();
                        }
                        // The third field, when present, scales the particle system of the chosen
                        // effect.
                        if (particsize && _data.Count > 2)
                        {
                            particsize.ScaleParticleSystem(StringTool.toFloat(_data[2]));
                        }
                        break;
                    case FingerType.Load:
                        // The loader takes a package name and an icon name and is placed at the
                        // target anchor.
                        string fairyName = _data[1];
                        string iconName = _data[2];
                        load.icon = IconManager.GetUrlByFairyAtals(fairyName, iconName);
                        load.SetPosition(xy.x, xy.y, arrow.z);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 关闭手指
    /// </summary>
    public void CloseFinger()
    {
        // Hides every UI marker and disposes all Move subscriptions.
        debug.log("关闭手指");
        Finger.visible = false;
        while (SetUiFingerMove.Count > 0)
        {
            SetUiFingerMove[0].Dispose();
            SetUiFingerMove.RemoveAt(0);
        }
    }

    /// <summary>
    /// 设置关闭跳过
    /// </summary>
    /// <param name="isshow"></param>
    public void SetSkip(bool isshow, Action cb)
    {
        // The given callback replaces SkipAct even when the button is being hidden.
        debug.log(GuideManager.isdebugLog, "设置跳过按钮", isshow);
        m_SkipBtn.visible = isshow;
        SkipAct = cb;
    }

    public void SetSkip(bool isshow)
    {
        // Hiding clears SkipAct, while showing keeps whatever callback is already set.
        debug.log(GuideManager.isdebugLog, "设置跳过按钮", isshow);
        m_SkipBtn.visible = isshow;
        if (isshow == false)
        {
            SkipAct = null;
        }
    }

    /// <summary>
    /// Fired at most once by SetGuideDir while the player is still farther than the trigger
    /// distance.
    /// </summary>
    Action DirectionCallBack;

    /// <summary>
    /// 设置方向指引
    /// </summary>
    /// <param name="goName"></param> 目标对象名字
    /// <param name="off"></param> 偏差
    /// <param name="dis"></param> 越过这个距离方向指引
    public void Direction(string goName, Vector3 off, float dis = 1.4f, Action callBack = null)
    {
        // The path effect is activated and the callback stored even when the node or player is
        // missing. In that case no per-frame check is created.
        Transform go = UnGfx.FindNode(GameUtils.Scene.gameObject, goName);
        DirectionCallBack = callBack;
        Player.PathEffect.Activate();
        if (go && Player)
        {
            // The distance is squared once so it can be compared with sqrMagnitude; the default
            // 1.4 becomes 1.96.
            dis *= dis;
            // The callback is nulled before closing the previous guidance, so CloseDirection does
            // not fire the new callback early.
            DirectionCallBack = null;
            CloseDirection();
            DirectionCallBack = callBack;
            Player.PathEffect.Activate();
            m_DirectionArrowsCD = new CompositeDisposable();
            Player.transform.UpdateAsObservable().Subscribe(_ =>
             {
                 if (go && go.gameObject.activeInHierarchy)
                 {
                     Vector3 tCenter = go.position + off;
                     Vector3 hCenter = Player.transform.position;
                     // Assigning to Vector2 drops z, so only x and y count. For a target at (3, 0)
                     // and dis 1.4, a player at (1, 0) gives 4 > 1.96 and fires the callback,
                     // while a player at (2, 0) gives 1 and closes the guidance.
                     Vector2 _dis2 = tCenter - hCenter;
                     Player.PathEffect.CountPath(tCenter);
                     if (_dis2.sqrMagnitude > dis)
                     {
                         SetGuideDir(true);
                     }
                     else
                     {
                         CloseDirection();
                     }
                 }
                 else
                 {
                     CloseDirection();
                 }
             }).AddTo(m_DirectionArrowsCD);
        }
    }

    void SetGuideDir(bool act)
    {
        // Does nothing without a player. Otherwise it fires any pending direction callback once
        // and clears it; the flag argument does not affect this.
        if (Player == null)
        {
            return;
        }
        if (DirectionCallBack != null)
        {
            DirectionCallBack();
            DirectionCallBack = null;
        }
    }

    /// <summary>
    /// 关闭方向指引
    /// </summary>
    public void CloseDirection()
    {
        // Fires any pending callback first, then disposes the per-frame check and closes the
        // player's path effect.
        SetGuideDir(false);
        if (m_DirectionArrowsCD != null)
        {
            m_DirectionArrowsCD.Dispose();
        }
        Player.PathEffect.Close();
    }
}
