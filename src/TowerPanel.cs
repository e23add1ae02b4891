/*
 * Shows the current tower layer, its monster resistance icons and its buff name, and toggles
 * between two transitions with a button. SetData takes resistances from GameUtils.CurDef entries
 * whose value is 1, plus id 44, once the layer reaches the configured DefBeginLayer. Below that
 * layer it uses the step data's defIcon list, and it builds rich text with one icon per entry.
 * OnAnim alternates the "Suo" and "Fang" transitions by flipping anim; RepAnim replays "Suo" only
 * while anim is false.
 */
using System;
using System.Collections.Generic;
using CSV;
using FairyGUI;

public class TowerPanel : UIBase
{
    private GObject m_layer;
    private GObject m_layerInfo;
    private GObject m_bufInfo;
    private GObject m_btn;
    private Transition m_animS;
    private Transition m_animF;
    private bool anim;

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big, string.Empty);
        base.OnGetComp();
        m_layer = mainComp.GetChild("layer").asTextField;
        m_layerInfo = mainComp.GetChild("layerInfo").asTextField;
        m_bufInfo = mainComp.GetChild("bufInfo").asTextField;
        m_btn = mainComp.GetChild("btn").asButton;
        m_animS = mainComp.GetTransition("Suo");
        m_animF = mainComp.GetTransition("Fang");
    }

    public override void Init()
    {
        base.Init();
        SetData();
    }

    public void SetData()
    {
        List<int> list = new List<int>();
        // From DefBeginLayer on, resistances come from the CurDef dictionary instead of the step
        // table.
        if (Singleton<TowerSys>.Instance.m_curRoom.Layer >=CustomVars.Instance.TOWER_CONFIG.DefBeginLayer)
        {
            foreach (var key in GameUtils.CurDef)
            {
                if (key.Value == 1)
                {
                    list.Add(StringTool.toInt(key.Key));
                }
            }
            // Id 44 is appended after the dictionary entries, so this branch always yields at
            // least one icon.
            list.Add(44);
        }
        else
        {
            list = Singleton<TowerSys>.Instance.CurStepsData.defIcon.toList();
        }

        // Only counts 1 to 4 are handled; with 0 or more than 4 entries the resistance text keeps
        // its previous value.
        switch (list.Count)
        {
            case 1:
                m_layerInfo.text = $"{"怪物抗性:"}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[0]))}";
                break;
            case 2:
                m_layerInfo.text =
                    $"{"怪物抗性:"}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[0]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[1]))}";
                break;
            case 3:
                m_layerInfo.text =
                    $"{"怪物抗性:"}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[0]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[1]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[2]))}";
                break;
            case 4:
                m_layerInfo.text =
                    $"{"怪物抗性:"}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[0]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[1]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[2]))}{IconManager.GetRichTextUrl("ItemIcon", StringTool.toString(list[3]))}";
                break;
        }

        m_layer.text = $"{"目前层数:"}{Singleton<TowerSys>.Instance.m_curRoom.Layer}{"层"}";
        // A buff id of 0 means no buff and shows the fixed text instead of a BuffInfo lookup.
        if (Singleton<TowerSys>.Instance.m_bufID != 0)
        {
            m_bufInfo.text = $"{"层Buff:"}{BuffInfo.getline(Singleton<TowerSys>.Instance.m_bufID).name}";
        }
        else
        {
            m_bufInfo.text = $"{"层Buff:"}{"无"}";
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_btn.onClick.Add(OnAnim);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_btn.onClick.Clear();
    }

    public void OnAnim()
    {
        // anim records which transition played last: true after Suo, false after Fang.
        if (anim)
        {
            anim = false;
            m_animF.Play();
        }
        else
        {
            anim = true;
            m_animS.Play();
        }
    }

    public void RepAnim()
    {
        if (!anim)
        {
            m_animS.Play();
        }
    }
}
