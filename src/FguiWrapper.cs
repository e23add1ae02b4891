/*
 * Pairs a FairyGUI graph placeholder with a name and a GoWrapper that both constructors leave
 * null. Dispose destroys the wrapped GameObject and drops the references, while HideEffect only
 * deactivates it.
 */
using FairyGUI;
using UnityEngine;

public struct FguiWrapper
{
    public GGraph Holder;
    public GoWrapper Wrapper;
    public string Name;

    public FguiWrapper(GGraph _holder)
    {
        Holder = _holder;
        Wrapper = null;
        Name = string.Empty;
    }

    public FguiWrapper(GGraph _holder, string _name)
    {
        Holder = _holder;
        Wrapper = null;
        Name = _name;
    }

    public void Dispose()
    {
        if (Wrapper != null)
        {
            Object.Destroy(Wrapper.wrapTarget);
            Wrapper.wrapTarget = null;
            // As a struct, only this copy's fields are cleared, and other copies still reference
            // the wrapper.
            Wrapper = null;
        }
    }

    public void HideEffect()
    {
        if (Wrapper != null && Wrapper.wrapTarget != null)
        {
            Wrapper.wrapTarget.SetActive(false);
        }
    }
}
