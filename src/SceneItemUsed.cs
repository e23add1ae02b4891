/*
 * Marks a scene item as used through its PrefabConfig's ItemStatus, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class SceneItemUsed : FsmStateAction
{
    /// <summary>
    /// 动态物件
    /// </summary>
    [RequiredField]
    [CheckForComponent(typeof(PrefabConfig))]
    public FsmOwnerDefault gameObject;


    public override void OnEnter()
    {
        base.OnEnter();

        GameObject _gobj = Fsm.GetOwnerDefaultTarget(gameObject);

        PrefabConfig _prefabConfig = _gobj.GetComponent<PrefabConfig>();
        //如果存在
        if (_prefabConfig != null && _prefabConfig.ItemStatus != null)
        {
			_prefabConfig.ItemStatus.SetUsed ();
        }
        else
        {
            // Reached when the object has no PrefabConfig or the config has no ItemStatus. Only a
            // warning is logged, and the action still finishes.
            debug.log(debug.Level.WARNING, "场景动态物件使用状态标识 错误");
        }

        Finish();
    }
}
