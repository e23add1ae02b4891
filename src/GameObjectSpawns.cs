/*
 * Spawns one copy of a named object at each listed spawn point when the state is entered, then
 * configures each copy's "main" FSM with shared data and fires its "GameObjectInit" event. OnEnter
 * resolves the target once, and DoSpawn reuses it for every copy. DoSpawn loads, places and
 * configures one copy per spawn point, and the action finishes after the loop.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction/SpawnPool")]
public class GameObjectSpawns : FsmStateAction
{
    public FsmString spawnObj;
    [RequiredField]
    [CheckForComponent(typeof(GameObject))]
    public FsmOwnerDefault[] spawnPointObjs;
    [CheckForComponent(typeof(BattleObject))]
    public FsmObject spawnData;
    public FsmEnum direction;
    [RequiredField]
    public FsmOwnerDefault m_Target;
    private string m_self;
    private GameObject target;
    public override void OnEnter()
    {
       
            m_self = spawnObj.Value; 
        
        if (spawnObj == null)
        {
            Finish();
            return;
        }
        target = Fsm.GetOwnerDefaultTarget(m_Target);
        if (spawnPointObjs.Length > 0)
        {
            for (int i = 0; i < spawnPointObjs.Length; i++)
            {
                DoSpawn(spawnPointObjs[i]);
            }
        }
        Finish();
    }


    private void DoSpawn(FsmOwnerDefault _posObj)
    {
        // Each copy is loaded at the origin under the scene transform and only then moved onto the
        // spawn point. If loading returns null, that point is logged and skipped while the
        // remaining points still spawn.
        GameObject s = ObjLoadManager.LoadObj(m_self, Vector3.zero, GameUtils.Scene.transform, "releaseobjs",PoolType.Null);
        if (s == null)
        {
            debug.log("释放物为空");
            return;
        }
        GameObject obj1 = Fsm.GetOwnerDefaultTarget(_posObj);
        s.transform.position = obj1.transform.position;

        //发送参数
        var fsm = PlayMakerFSM.FindFsmOnGameObject(s, "main");
        if (fsm != null)
        {
            // The variables are written before "GameObjectInit" is sent so the spawned FSM sees
            // them while handling it. A copy without a "main" FSM is placed but left unconfigured.
            fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
            fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
            //位置
            fsm.Fsm.GetFsmGameObject("posObj").Value = obj1;
            //目标
            fsm.Fsm.GetFsmGameObject("target").Value = target;

            //发送初始化事件
            fsm.Fsm.Event("GameObjectInit");
        }
    }
}
