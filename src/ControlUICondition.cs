/*
 * Guide action that reads "name|subpanel|type" from its parameter. Type 1 loads the given
 * sub-panel of the UI type parsed from name and finishes at once. Any other type closes that UI if
 * it is open; if it is not open, Over is not called here.
 */
using CSV;
using GuideSpace;
using UnityEngine;

public class ControlUICondition : Execute
{
    string UiName;
    int SubPanel;
    int type;
    public override void Start()
    {
        string[] ls = StringTool.toSplit(m_parameter, '|');
        UiName = ls[0];
        SubPanel = StringTool.toInt(ls[1]);
        type = StringTool.toInt(ls[2]);
        if (type == 1)
        {
            GameUtils.UiMgr.LoadSubPanel(StringTool.toEnum<UiType>(UiName), SubPanel);
            this.Over();
        }
        else
        {
            // The UI is looked up by its name string here, whereas the type-1 branch converts the
            // same name to a UiType enum.
            UIBase ui = GameUtils.UiMgr.GetUI(UiName);
            if (ui != null)
            {

                ui.Close();
                this.Over();
            }
        }
    }
}
