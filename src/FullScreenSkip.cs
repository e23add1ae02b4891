/*
 * A blocking-layer panel whose single button runs an optional callback, closes the panel and
 * removes its own click listeners.
 */
using System;
using FairyGUI;

public class FullScreenSkip : UIBase
{
    private GObject m_btn;

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big, string.Empty);

        base.OnGetComp();

        m_btn = mainComp.GetChild("btn");
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.BlockLayer;
    }

    public void Show(Action _cb)
    {
        m_btn.onClick.Add(() =>
        {
            // A null callback is allowed; the button still closes the panel.
            if (_cb != null)
            {
                _cb.Invoke();
            }

            Close(10f);

            m_btn.onClick.Clear();
        });
    }
}
