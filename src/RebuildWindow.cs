/*
 * Previews an equipment reforge. Show fills the existing list rows with the ArmorData attributes,
 * rolls a new value for the selected row, and colours that value green when it is not lower than
 * the current one, red otherwise. The rolled value is cached in m_newAttrValue. The keep button
 * passes it with the row index to ArmorData.Rebuild, and the waive button closes without applying
 * anything. Show must run before either button is pressed, because both read the cached data.
 */
using DG.Tweening;
using FairyGUI;
using System;
using System.Linq;

/// <summary>
/// 重铸
/// </summary>
public class RebuildWindow : UIBase
{
    FairyGUI.GList m_attrList;
    FairyGUI.GObject m_waiveBtn, m_keepBtn;

    ArmorData m_data; //缓存重铸的装备数据
    int m_selectAttrIndex;//缓存选中的行
    float m_newAttrValue;//缓存重铸数字
    ArmorManager m_mgr { get { return GameUtils.GetModule<ArmorManager>(); } }
    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big);

        base.OnGetComp();
        m_attrList = mainComp.GetChild("attrList").asList;
        m_waiveBtn = mainComp.GetChild("waiveBtn");
        m_keepBtn = mainComp.GetChild("keepBtn");
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.TopLayer;
    }
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_waiveBtn.onClick.Add(DoWaive);
        m_keepBtn.onClick.Add(DoRebuild);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_waiveBtn.onClick.Clear();
        m_keepBtn.onClick.Clear();
    }

    public void Show(ArmorData _data, int _attrIndex)
    {
        m_data = _data;
        m_selectAttrIndex = _attrIndex;

        // The loop walks the rows already in the list rather than setting numItems. Every row is
        // first reset to unselected, not touchable and controller page 0, and rows past
        // Attrs.Count are blanked.
        for (int i = 0; i < m_attrList.numChildren; i++)
        {
            var item = m_attrList.GetChildAt(i).asButton;
            var attrNameCom = item.GetChild("name");
            var attrCurValue = item.GetChild("curValue");
            var attrMaxValue = item.GetChild("maxValue");

            item.selected = false;
            item.touchable = false;
            item.GetController("show").SetSelectedIndex(0);

            if (i >= m_data.Attrs.Count)
            {// 不满全属性
                attrNameCom.text = string.Empty;
                attrCurValue.text = string.Empty;
                attrMaxValue.text = string.Empty;
            }
            else
            {
                AttrType type = m_data.Attrs[i].attr;
                float value = m_data.Attrs[i].value;
                if (m_data.Attrs[i].isFix)
                {
                    attrNameCom.text = Attr.TypeGetName(type);
                    attrCurValue.text = string.Format("+{0}", Attr.TypeGetValueName(type, value));

                    // Fixed attributes read their range by row position, and random ones by
                    // attribute type plus one. Example: fixed row 0 reads fixSector1, and a random
                    // attribute of type 3 reads randSector4. range[0] is the lower bound and
                    // range[1] the upper bound shown as MAX.
                    int rangeIndex = i + 1;
                    CSV.ArrayFloat range = CSV.Equip.Instance().getArrayFloatById(StringTool.toString(m_data.Id), string.Format("fixSector{0}", rangeIndex));
                    attrMaxValue.text = string.Format("MAX+{0}", Attr.TypeGetValueName(type, range[1]));

                    if (i == m_selectAttrIndex)
                    {
                        item.selected = true;
                        // A new value is rolled on every call, so calling Show again rerolls the
                        // preview.
                        m_newAttrValue = random(value, range[0], range[1]);
                        item.GetController("show").SetSelectedIndex(1);
                        item.GetChild("newValue").text = GameUtils.uiToColor(Attr.TypeGetValueName(type, m_newAttrValue), m_newAttrValue >= value ? "#22CA2F" : "#ff0000");
                    }
                }
                else
                {
                    attrNameCom.text = GameUtils.uiToQuaColor(Attr.TypeGetName(type), m_data.Quality);
                    attrCurValue.text = GameUtils.uiToQuaColor(string.Format("+{0}", Attr.TypeGetValueName(type, value)), m_data.Quality);

                    int rangeIndex = ((int)type) + 1;
                    CSV.ArrayFloat range = CSV.Equip.Instance().getArrayFloatById(StringTool.toString(m_data.Id), string.Format("randSector{0}", rangeIndex));
                    attrMaxValue.text = string.Format("MAX+{0}", Attr.TypeGetValueName(type, range[1]));

                    if (i == m_selectAttrIndex)
                    {
                        item.selected = true;
                        m_newAttrValue = random(value, range[0], range[1]);
                        item.GetController("show").SetSelectedIndex(1);
                        item.GetChild("newValue").text = GameUtils.uiToColor(Attr.TypeGetValueName(type, m_newAttrValue), m_newAttrValue >= value ? "#22CA2F" : "#ff0000");
                    }
                }
            }
        }
    }

    /// <summary>
    /// 随机算法（暂定）
    /// 重铸属性最大上限不会超过95%，如果随机结果超过上限，则默认上限
    /// </summary>
    float random(float value, float mini, float max)
    {
        float result = 0f;
        float offset = max - mini;//范围总大小
        // The upward step is drawn from 0 to 40% of the headroom above value, and the downward
        // step from 0 to 40% of the room above mini. Example: with mini 10, max 20 and value 12,
        // up is in [0, 3.2] and down is in [0, 0.8].
        float offsetMax = UnityEngine.Random.Range(0f, (max - value) * 0.4f);//大值
        float offsetMin = UnityEngine.Random.Range(0f, (value - mini) * 0.4f);//小值
        // The headroom share of the whole range is passed to InRand to pick the direction; in the
        // example above that share is 8/10 = 0.8.
        bool isMax = GameUtils.InRand((max - value) / offset);//随机大小
        if (isMax)
        {
            result = value + offsetMax;
            var p = result / max;
            // Any upward result at or above 95% of max snaps to max. Example: with max 20, a
            // result of 19 gives a ratio of 0.95 and becomes 20.
            if (p >= 0.95f || result > max)
            {
                result = max;
            }
        }
        else
        {
            result = value - offsetMin;
            if (result < mini)
            {
                result = mini;
            }
        }

        return result;
    }

    void DoWaive()
    {
        base.Close(10f);
    }

    void DoRebuild()
    {
        // Applies the index and the value cached by the last Show.
        m_data.Rebuild(m_selectAttrIndex, m_newAttrValue);
        base.Close(10f);
    }
}
