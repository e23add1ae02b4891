/*
 * Spawns copies of the spawnObj target, loaded by its name from the releaseobjs bundle under the
 * scene root, at each spawnPoints position or, only when that array is empty, at each
 * spawnPointObjs object. Each copy's "main" FSM gets battleObj and direction, plus posObj for
 * object points, and is then sent GameObjectInit. The action finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction/SpawnPool")]
public class GameObjectSpawn : FsmStateAction
{
    public FsmOwnerDefault spawnObj;
    public FsmVector3[] spawnPoints;
    public FsmGameObject[] spawnPointObjs;
    [CheckForComponent(typeof(BattleObject))]
    public FsmObject spawnData;
    public FsmEnum direction;
    private GameObject m_self;

    public override void OnEnter()
    {
        m_self = Fsm.GetOwnerDefaultTarget(spawnObj);
        if (m_self == null)
        {
            Finish();
            return;
        }
        if(spawnPoints.Length > 0)
        {
            for (int i = 0; i < spawnPoints.Length; i++)
            {
                DoSpawn(spawnPoints[i]);
            }
        }
        else if(spawnPointObjs.Length > 0)
        {
            for (int i = 0; i < spawnPointObjs.Length; i++)
            {
                DoSpawn(spawnPointObjs[i]);
            }
        }
        Finish();
    }
    private void DoSpawn(FsmVector3 _pos)
    {
        var go = ObjLoadManager.LoadObj(m_self.name, _pos.Value, GameUtils.Scene.transform, "releaseobjs", PoolType.Null);
        if (go == null)
        {
            debug.log("释放物为空");
            return;
        }
        var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "main");
        if (fsm != null)
        {
            fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
            fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
            // Variables are written before the event so the state that GameObjectInit triggers
            // already sees them.
            fsm.Fsm.Event("GameObjectInit");
        }
    }

    private void DoSpawn(FsmGameObject _posObj)
    {
        // An empty point slot is skipped without spawning, so fewer copies than slots can appear.
        if (_posObj.Value == null)
        {
            return;
        }
        var go = ObjLoadManager.LoadObj(m_self.name, _posObj.Value.transform.position, GameUtils.Scene.transform, "releaseobjs", PoolType.Null);
        if (go == null)
        {
            debug.log("释放物为空");
            return;
        }
        var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "main");
        if (fsm != null)
        {
            fsm.Fsm.GetFsmObject("battleObj").Value = spawnData.Value;
            fsm.Fsm.GetFsmEnum("direction").Value = direction.Value;
            // The point object itself is passed, not only its position.
            fsm.Fsm.GetFsmGameObject("posObj").Value = _posObj.Value;
            fsm.Fsm.Event("GameObjectInit");
        }
    }
}
