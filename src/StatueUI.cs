/*
 * Shows statue choices, each giving a fixed buff plus possibly one random buff. Clicking a panel
 * highlights it, and its button confirms the choice. InitData must run first: it makes one
 * StatueItem per info entry and binds the transitions and panels by 1-based names. A confirm locks
 * every item, then Decide plays the matching transition, fires a scene FSM event and, 0.1 s later,
 * adds the buffs to the hero, closes the UI and invokes the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using FairyGUI;

public class StatueUI : UIBase
{
    private FairyGUI.Controller m_showType;
    Statue.StatueItemInfo[] info;
    StatueItem[] StatueItemArr;
    Transition str;
    Transition reInit;
    Transition[] select;
    public Transition[] decide;
    /// <summary>
    /// Callback that runs after the chosen buffs are applied and the UI is closed.
    /// </summary>
    System.Action m_cb;
    public void InitData(Statue.StatueItemInfo[] _info,System.Action _cb)
    {
        info = _info;
        m_cb = _cb;
        StatueItemArr = new StatueItem[info.Length];
        select = new Transition[info.Length];
        decide = new Transition[info.Length];
        str = mainComp.GetTransition("Str");
        reInit = mainComp.GetTransition("init");
        // Str plays only once the init transition has finished.
        reInit.Play(() =>
        {
            str.Play();
        });

        for (int i = 0; i < StatueItemArr.Length; i++)
        {
            StatueItem item = new StatueItem();
            StatueItemArr[i] = item;
            // Names are 1-based, so item 0 binds s1, k1 and bp1.
            select[i] = mainComp.GetTransition("s" + (i + 1));
            decide[i] = mainComp.GetTransition("k" + (i + 1));
            GObject panel = mainComp.GetChild("bp" + (i + 1));
            // A per-iteration copy, so each click closure keeps its own index instead of sharing
            // the loop variable.
            int id = i;
            item.Start(this, panel.asCom, info[i], id);
            panel.onClick.Add(() =>
           {
               ClickBtn(id);
           });
        }
    }

    public void ClickBtn(int id)
    {
        for (int i = 0; i < StatueItemArr.Length; i++)
        {
            StatueItemArr[i].Select(i == id);
            // Panels get sorting orders equal to their index, then the chosen one is raised to
            // 100. For example, with three panels, clicking 1 gives orders 0, 100 and 2.
            StatueItemArr[i].statuePanel.sortingOrder = i;
        }
        StatueItemArr[id].statuePanel.sortingOrder = 100;
        select[id].Play();
    }

    public void Decide(int id, List<int> buff)
    {
        decide[id].Play(() =>
        {
            string tagStr = string.Empty;
            // Only ids 0 to 3 have a tag. Any other id sends the event with an empty tag.
            switch (id)
            {
                case 0:
                    tagStr = "Lv";
                    break;
                case 1:
                    tagStr = "Hong";
                    break;
                case 2:
                    tagStr = "Huang";
                    break;
                case 3:
                    tagStr = "Lan";
                    break;               
            }
            GameUtils.SendObjFsmEvent(GameUtils.Scene.gameObject, tagStr, "main");
            // Runs once, 0.1 s after the confirm transition ends.
            Timer.Instance.Add(0.1f, 1, () =>
            {
                for (int i = 0; i < buff.Count; i++)
                {
                    GameUtils.HeroObj.AddBuff(buff[i]);
                    debug.log("添加BUFF: " + buff[i]);
                }
                // The UI closes before the callback runs.
                Close(0);
                if (m_cb != null)
                    m_cb();
            });
        });

    }

    public class StatueItem
    {
        /// <summary>
        /// Set on every item once any item confirms, which blocks further confirms.
        /// </summary>
        bool m_interacted;
        List<int> m_buffs;

        public GComponent statuePanel;
        UIManager uimag;
        StatueUI m_mgr;
        int m_id;
        FairyGUI.Controller ShowBtn;

        public StatueItem()
        { }

        public void Start(StatueUI mgr, GComponent gComponent, Statue.StatueItemInfo info, int id)
        {
            m_id = id;
            m_mgr = mgr;
            statuePanel = gComponent;
            m_buffs = new List<int>();
            // The fixed buff comes first, so it leads the description, and its name alone fills
            // the Name field.
            m_buffs.Add(info.FixBuff);
            if (info.RandomBuffs.Length > 0)
            {
                // Unity's integer Random.Range excludes its upper bound, so the pick is always a
                // valid index.
                int index = UnityEngine.Random.Range(0, info.RandomBuffs.Length);
                m_buffs.Add(info.RandomBuffs[index]);
            }

            string desStr = string.Empty;
            for (int i = 0; i < m_buffs.Count; i++)
            {
                CSV.BuffInfo.line mp = CSV.BuffInfo.getline(m_buffs[i]);
                // Each buff description is followed by a newline.
                desStr = string.Format("{0}{1}\n", desStr, mp.desc);
            }

            statuePanel.GetChild("Name").text = CSV.BuffInfo.getline(info.FixBuff).name;
            statuePanel.GetChild("desc").text = desStr;
            // The panel's own button confirms through ClickBtn here, while a click on the panel
            // only highlights it through StatueUI.ClickBtn.
            statuePanel.GetChild("btn").onClick.Add(ClickBtn);
            ShowBtn = statuePanel.GetController("btn");
            m_interacted = false;
        }

        public void Select(bool iss)
        {
            // Page 1 marks the selected statue, and page 0 is used for all others.
            ShowBtn.SetSelectedIndex(iss ? 1 : 0);
        }

        protected void ClickBtn()
        {
            if (m_interacted)
                return;
            for (int i = 0; i < m_mgr.StatueItemArr.Length; i++)
                m_mgr.StatueItemArr[i].m_interacted = true;
            m_mgr.Decide(m_id, m_buffs);
        }


    }
}
