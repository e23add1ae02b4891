/*
 * Switches between the boss intro screen and the battle boss UI. Opening hides the battle view and
 * closes BossUI, and BossTwo too when there are two bosses. It then loads BOSSAppearance and plays
 * it for EnemId, sending OverEvent when playback ends. Closing reverses these steps and sends
 * OverEvent at once.
 */
using GuideSpace;
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/Guide/")]
public class GuideBossAppearance : FsmStateAction
{
    public enum types { Opening, Closing}

    public types UiOperation=types.Opening;

    /// <summary>
    /// Default enemy id passed to the intro screen when no other value is set.
    /// </summary>
    public FsmInt EnemId = 100123;
    public FsmEvent OverEvent;

    public override void OnEnter()
    {
        if (UiOperation == types.Opening)
        {
            GameUtils.BattleUi.SwitchBattleView(false);
            GameUtils.UiMgr.CloseUI<BossUI>(30);

            if (Singleton<EnemyMgr>.Instance.IsTwoBoss())
            {
                GameUtils.UiMgr.CloseUI<BossTwo>(30);
            }

            GameUtils.UiMgr.LoadUI<BOSSAppearance>((BOSSAppearance ui) =>
            {
                ui.Play(EnemId.Value, () =>
                {
                    if (OverEvent != null)
                    {
                        Fsm.Event(OverEvent);
                    }
                });
            }, null);
        }
        else if (UiOperation == GuideBossAppearance.types.Closing)
        {
            GameUtils.GetModule<UIManager>().CloseUI<BOSSAppearance>(10);
            GameUtils.BattleUi.SwitchBattleView(true);

            GameUtils.UiMgr.LoadUI<BossUI>();

            if (Singleton<EnemyMgr>.Instance.IsTwoBoss())
            {
                GameUtils.UiMgr.LoadUI<BossTwo>();
            }
            if (OverEvent != null)
            {
                Fsm.Event(OverEvent);
            }
        }

        // Finish runs in both branches before the intro playback ends, so in Opening mode
        // OverEvent arrives later from the playback callback.
        Finish();

    }

}
