/*
 * A per-character overhead UI on a UIPanel that plays an item-collect animation and shows timed
 * dialogue bubbles. Awake caches the transitions, the Tag controller and the dialogue's starting
 * position, which Dialogue offsets from.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerTagUi : MonoBehaviour
{
    GComponent mainCom;

    Transition m_ShowTf;
    int m_itemId; int m_Num;
    List<NumTipsTrans> m_flutter;

    Controller m_tag;
    GObject m_dialogue;
    Timer.TimerProc proc;
    Vector2 m_dialogueInitPos;
    void Awake()
    {
        var panel = transform.GetComponent<UIPanel>();
        mainCom = panel.ui;

        m_ShowTf = mainCom.GetTransition("show");
        m_flutter = new List<NumTipsTrans>();
        for (int i = 0; i < 4; i++)
        {
            // Pairs the transitions named "0" to "3" with the children "puton0" to "puton3".
            var tf = new NumTipsTrans(mainCom.GetTransition(StringTool.toString(i)), false, mainCom.GetChild("puton"+i));
            m_flutter.Add(tf);
        }

        m_tag = mainCom.GetController("Tag");
        m_dialogue = mainCom.GetChild("Dialogue");
        m_dialogueInitPos = m_dialogue.xy;
    }

    public void ShowItemCollect(int itemId, int Num)
    {
        m_itemId = itemId; m_Num = Num;
        var data = CSV.Items.getline(itemId);
        mainCom.asLabel.icon = IconManager.GetUrlByFairyAtals(data.atlas, data.icon);

        mainCom.asLabel.title = StringTool.toUIString(Num);
        // The completion callback restores this call's item and count before using them, because a
        // later call may have overwritten the fields while the transition played.
        m_ShowTf.Play(() => { m_itemId = itemId; m_Num = Num; PlayCallBack(); });
    }

    void PlayCallBack()
    {
        GameUtils.ItemMgr.AddItem(m_itemId, m_Num);
        GameUtils.BattleUi.ItemCollectIcoms(m_itemId, transform);
    }

    public void Dialogue(string text , float time,Vector2 Offset)
    {
        m_tag.SetSelectedIndex(1);
        // The offset is applied to the position saved in Awake, so repeated calls do not
        // accumulate.
        m_dialogue.xy = m_dialogueInitPos + Offset;
        m_dialogue.asLabel.title = text;
        // Removing the previous timer lets a new line restart the countdown instead of being
        // hidden early by an older timer.
        Timer.Instance.Remove(proc);
        proc = Timer.Instance.Add(time, 1, () =>
        {
            m_tag.SetSelectedIndex(0);
        });
    }
}
