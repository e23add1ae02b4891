/*
 * Asks the EnemyMgr singleton to spawn the given wave, passing the countDownSpawn flag, and
 * finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("MyAction")]
public class EnemyWaveSpawn : FsmStateAction
{
    [RequiredField]
    public FsmInt wave;
    public FsmBool countDownSpawn;

    public override void OnEnter()
    {
        Singleton<EnemyMgr>.Instance.SpawnEnemyWave(wave.Value, countDownSpawn.Value);
        Finish();
    }
}
