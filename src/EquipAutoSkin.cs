/*
 * Applies the saved skin id to the skeleton, or the current weapon's skin id when the saved id is
 * 0, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class EquipAutoSkin : FsmStateAction {

	[RequiredField]
	public Spine.Unity.SkeletonAnimation skel;

	public override void OnEnter() {
        if (skin.curskin != 0)
        {
            skel.Skeleton.SetSkin(skin.curskin.ToString());
        }
        else
        {
            skel.Skeleton.SetSkin(Singleton<PlayerEquipMgr>.Instance.CurWpn.SkinId.ToString());
        }

        Finish();
	}
    /// <summary>
    /// Loads the save on every access, so OnEnter loads it twice when the saved id is nonzero.
    /// </summary>
    private SkinSave skin
    {
        get { return SkinSave.Loads(); }
    }
}
