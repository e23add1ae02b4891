/*
 * Builds a FairyGUI overhead panel for one monster. Start calls Register, which loads the
 * "Item/EnemyTagUi" component and caches its children, then either hides the HP bar and opens a
 * BossUI for two monster types, or subscribes to the monster's Hp and tweens the bar toward each
 * new value. Init must run before Start, because Register reads m_monster's attributes. Dialogue
 * and Vigilance switch the Tag controller and share one timer that resets it to index 0, while
 * Rage and UnInit toggle the tfl controller and the looping rage transition.
 */
using UnityEngine;
using FairyGUI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;
using System.Collections.Generic;
using ActivitySpace;

/// <summary>
/// Pairs a numbered transition with its matching "puton" child; isUse starts false.
/// </summary>
public class NumTipsTrans
{
    public Transition m_tran;
    public bool isUse;
    public GObject m_text;

    public NumTipsTrans( Transition m_tran, bool isUse, GObject m_text)
    {
        this.m_tran = m_tran;
        this.isUse = isUse;
        this.m_text = m_text;
    }
}
public class EnemyTagUi : MonoBehaviour
{
    public Monster m_monster;
    public GComponent MainCom;
    GProgressBar m_HpBar;
    List<NumTipsTrans> m_flutter;
    /// <summary>
    /// Created only in the non-boss branch, so it stays null for Princes_3 and Elite_2, which is
    /// why UnInit checks it.
    /// </summary>
    CompositeDisposable disposable;
    Controller m_tag;
    public Controller m_tfl;
    GObject m_dialogue;
    Vector2 m_dialogueInitPos;
    Transform go;
    public void Init(Monster monster)
    {
        m_monster = monster;
    }
    private void Start()
    {
        Register();
        if (m_monster.monsterType == MonsterType.Princes_3 || m_monster.monsterType == MonsterType.Elite_2)
        {
            m_HpBar.visible = false;
            GameUtils.UiMgr.LoadUI<BossUI>(ui =>
            {
                ui.init(m_monster);
            });
        }
        else
        {
            m_HpBar.visible = true;
            disposable = new CompositeDisposable();
            // UniRx's ObserveEveryValueChanged polls the selector every frame and emits only when
            // Hp differs from the last value.
            m_monster.ObserveEveryValueChanged(b => b.GetCurAttr().Hp).Subscribe(hp =>
                {
                    m_HpBar.TweenValue((float)m_monster.GetCurAttr().Hp, 0.1f);
                    // The bands overlap: at 199950 the monster talks and, when Data is non-null,
                    // "StrawHit" is also sent; at 80000 a random line from Text is spoken.
                    if (m_monster.ID == 70000)
                    {
                        if (m_HpBar.value <= 199998 && m_HpBar.value >= 199900)
                        {
                            m_monster.Talk("你太弱了，你就不能再加强一点吗，再来挑战我粽多拉", 2, Vector2.zero);
                        }
                        if (m_HpBar.value <= 199998 && m_HpBar.value >= 180000 && Data != null)
                        {
                            vp_GlobalEvent.Send("StrawHit");
                        }
                        if (m_HpBar.value <= 100000 && m_HpBar.value >= 70000)
                        {
                            m_monster.Talk(Text(), 2, Vector2.zero);
                        }
                    }
                }).AddTo(disposable);
        }

    }

    private ActivityDataBase Data
    {
        get
        {
            // The activity data is fetched once and then reused; a null result is fetched again on
            // the next access.
            if (data == null)
            {
                data = GameUtils.GetModule<ActivityManager>().GetActivityData(Activitys.DragonBoat);
            }
            return data;
        }
    }

    void Register()
    {
        var element = gameObject.AddComponent<UIPanel>();

        element.packageName = "Item";
        element.componentName = "EnemyTagUi";
        MainCom = element.ui;
        m_flutter = new List<NumTipsTrans>();
        // Six entries, indexes 0 to 5: transition "0" pairs with child "puton0", and so on.
        for (int i = 0; i < 6; i++)
        {
            NumTipsTrans nums = new NumTipsTrans(MainCom.GetTransition(StringTool.toString(i)), false, MainCom.GetChild(string.Format("puton{0}", i)));
            m_flutter.Add(nums);
        }
        m_HpBar = MainCom.GetChild("EnemHp").asProgress;
        m_tag = MainCom.GetController("Tag");
        m_tfl= MainCom.GetController("tfl");
        m_dialogue = MainCom.GetChild("Dialogue");
        m_BossRage= MainCom.GetTransition("rage");
        // Saved so Dialogue offsets from the original spot instead of adding each offset to the
        // last position.
        m_dialogueInitPos = m_dialogue.xy;
        m_HpBar.value = (float)m_monster.GetCurAttr().Hp;
        m_HpBar.max = (float)m_monster.GetCurAttr().MaxHp;
    }

    public void UnInit()
    {
        if (null!=disposable)
        {
            disposable.Dispose();
        }
        m_BossRage.Stop();
        m_tfl.SetSelectedIndex( 0);
    }

    /// <summary>
    /// Shared by Dialogue and Vigilance. Removing the pending timer first means only the latest
    /// call's delay resets Tag to 0.
    /// </summary>
    Timer.TimerProc proc;
    public void Rage()
    {
        m_tfl.SetSelectedIndex(1);
        // A count of -1 loops the transition until UnInit stops it.
        m_BossRage.Play(-1, 0, null);
    }
    public void Dialogue(string text, float time, Vector2 Offset)
    {
        m_tag.SetSelectedIndex(2);
        m_dialogue.asLabel.title = text;
        m_dialogue.xy = m_dialogueInitPos+ Offset;
        Timer.Instance.Remove(proc);
        proc= Timer.Instance.Add(time, 1, () => { m_tag.SetSelectedIndex(0); });
        debug.log("我要说", text);
    }
    public void Vigilance(float time)
    {
        // Before Register runs m_tag is null, so the call does nothing.
        if (null != m_tag)
        {   m_tag.SetSelectedIndex(1);
            Timer.Instance.Remove(proc);
            proc = Timer.Instance.Add(time, 1, () =>
            {
                m_tag.SetSelectedIndex(0);
            });
        }
      
    }


    Transition m_BossRage;

    ActivityDataBase data;

    public string Text()
    {
        string text;
        // The integer overload excludes 4, so each of the cases 0 to 3 has equal odds.
        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                text= "好痛好痛，再打下去我会死掉的！！！";
                break;
            case 1:
                text= "你太弱了，你就不能再加强一点吗，再来挑战我粽多拉";
                break;
            case 2:
                text= "今天吃粽子了吗，咸咸的多肉的那种哦！";
                    break;
            default:
                text= "传说中，我就是在今天诞生的！";
                break;
        }
        return text;
    }


}
