/*
 * Queues tip strings and shows them one after another through a single transition. ShowTips
 * appends a tip unless it equals the last queued one and starts playback when nothing is playing;
 * each completion removes the shown tip and plays the next.
 */
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

public class TipsUI : UIBase
{
    GObject m_txt;
    Transition m_tween;

    List<string> m_tipsList;

    public TipsUI() { }

    public override void OnGetComp()
    {
        SetParameters(false, false, false, false, false, false, true);
        base.OnGetComp();

        m_txt = mainComp.GetChild("title");
        m_tween = mainComp.GetTransition("tween");
    }

    public override void Init()
    {
        base.Init();

        m_tipsList = new List<string>();
    }

    public override UiLayerType GetUiLayer() { return UiLayerType.FixLayer; }

    public void ShowTips(string _tips)
    {
        // Only repeats of the last queued tip are dropped: A, A, B queues A and B, while A, B, A
        // queues all three.
        if(m_tipsList.Count>0)
        {
            if(StringTool.StringSame(_tips, m_tipsList[m_tipsList.Count - 1]))
            {
                return;
            }
        }

        m_tipsList.Add(_tips);
        if (!m_tween.playing)
        {
            m_txt.text = _tips;
            m_tween.Play(ListPlay);
        }
    }

    void ListPlay()
    {
        // The head of the list is the tip just shown, so it is removed first.
        m_tipsList.RemoveAt(0);
        if(m_tipsList.Count>0)
        {
            m_txt.text = m_tipsList[0];
            m_tween.Play(ListPlay);
        }
    }
}
