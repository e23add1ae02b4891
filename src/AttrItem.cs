/*
 * Shows either a skill description or one or two attribute values in a single item, switching its
 * layout through controller c1.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using FairyGUI.Utils;

public class AttrItem : UISubPanel
{
    GObject Pro1Text;
    GObject Pro2Text;

    GObject SkillText;

    Controller showState;
    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);
        Pro1Text = this.GetChild("pro1");
        Pro2Text = this.GetChild("pro2");
        SkillText = this.GetChild("skilltext");
        showState = this.GetController("c1");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    public override void Init(object _obj)
    {
        base.Init(null);
        
    }

    public void SetData(int count,string pro1,string pro2,string skillText)
    {
        // count selects both the c1 page and which texts are written: 0 the skill text, 1 pro1, 2
        // pro1 and pro2; other counts change no text.
        showState.SetSelectedIndex(count);

        switch (count)
        {
            case 0:
                SkillText.text = skillText;
                break;
            case 1:
                Pro1Text.text = pro1;
                break;
            case 2:
                Pro1Text.text = pro1;
                Pro2Text.text = pro2;
                break;
        }

        
    }
}
