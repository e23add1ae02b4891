/*
 * FairyGUI component base for sub-panels built from package XML. It wires an optional closeBtn
 * only while the panel is on stage, and keeps an Initialized flag that the Init overloads set and
 * Uninit clears.
 */
using FairyGUI;
using FairyGUI.Utils;

public class UISubPanel : GComponent
{
    protected GObject closeBtn;

    public bool Initialized { get; protected set; }

    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);

        closeBtn = GetChild("closeBtn");

        Initialized = false;

        // Handlers follow stage presence. Removal clears the button's click list and re-adding
        // registers it again, so handlers do not stack up.
        onAddedToStage.Add(RegisterAllMessages);
        onRemovedFromStage.Add(UnregisterAllMessages);
    }

    public virtual void RegisterAllMessages()
    {
        if (closeBtn != null)
        {
            // Disposes only this sub-panel, not the UIBase that owns it.
            closeBtn.onClick.Add(() => { this.Dispose(); });
        }
    }

    public virtual void UnregisterAllMessages()
    {
        if (closeBtn != null)
        {
            closeBtn.onClick.Clear();
        }
    }

    public virtual void Init(object _obj = null)
    {
        Initialized = true;
    }

    public virtual void Init<T>(T _parent) where T : UIBase
    {
        Initialized = true;
    }

    public virtual void Uninit()
    {
        Initialized = false;
    }

    public virtual void Reset(object _obj = null)
    {
    }

    public virtual void Refresh()
    {
    }

    public virtual void OnRemoved()
    {
    }
}
