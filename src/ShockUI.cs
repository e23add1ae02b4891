/*
 * Plays the glint transition as soon as the window initializes and closes the window when that
 * transition completes.
 */
using DG.Tweening;
using FairyGUI;
public class ShockUI : UIBase
{
    Transition m_glint;
    public override void OnGetComp()
    {
        SetParameters(true, true, false, false, false, false, false, 0f, UiBgType.Big);

        m_glint = mainComp.GetTransition("glint");
    }

    public override void Init()
    {
        base.Init();
        m_glint.Play(new PlayCompleteCallback(() =>
        {
            Close(10f);
        }));
    }

}
