/*
 * Loads a chest asset by name from the "sceneitem" bundle and sets it up when the load completes.
 * The callback parents it under the scene, stores it in StoreObj and ChestObj, and positions it.
 * It then initialises its Chest with ChestData built from DropId and broadcasts "OnChestSpawned"
 * with the name, final position and data.
 */
using System;
using UnityEngine;
using UniRx;
using HutongGames.PlayMaker;

public class SpawnChest : FsmStateAction
{
    /// <summary>
    /// 野外宝箱名字（资源中宝箱库对应名字）
    /// </summary>
    [RequiredField]
    public FsmString ChestName;
    /// <summary>
    /// 对应物品表中宝箱ID
    /// </summary>
    [RequiredField]
    public FsmInt DropId;

    public FsmGameObject ChestObj;//生成的宝箱对象

    public FsmGameObject PosObj;//生成宝箱位置参考，传入此对象
    public FsmVector3 Pos;//生成宝箱位置参考，为空时使用Pos;

    [Header("储存的状态机对象")]
    public FsmGameObject StoreObj;

    public override void OnEnter()
    {
        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", ChestName.Value).Subscribe(
            (go) =>
            {
                go.transform.SetParent(GameUtils.Scene.transform);
                StoreObj.Value = go;

                Vector3 _temploc;
                // PosObj's position takes priority, and Pos is used only when PosObj is empty.
                // Either one passes through toScenePosRational before it is applied.
                if(PosObj.Value!=null)
                {
                    _temploc = PosObj.Value.transform.position;
                }
                else
                {
                    _temploc = Pos.Value;
                }
                ChestObj.Value = go;
                bool isRational;
                go.transform.position = GameUtils.toScenePosRational(_temploc, out isRational);
                Chest _chest = go.GetComponent<Chest>();
                // When the root has no Chest, it is taken from the child "baoxiang", and the
                // "OpenChest" event is sent to the root's "main" FSM.
                if( _chest == null)
                {
                    _chest = go.transform.Find("baoxiang").GetSafeComponent<Chest>();
                    GameUtils.SendObjFsmEvent(go, "OpenChest", "main");
                }
                ChestData _data = new ChestData(DropId.Value);
                _chest.Init(_data, null);
                vp_GlobalEvent<UniRx.Tuple<string, Vector3, ChestData>>.Send("OnChestSpawned",
                    new UniRx.Tuple<string, Vector3, ChestData>(ChestName.Value, go.transform.position, _data)
                    );
            });

        // Called right after subscribing and before the load completes, so the state can move on
        // while the chest is still loading.
        Finish();
    }

    /// <summary>
    /// Clears the optional fields; ChestName and DropId keep their values.
    /// </summary>
    public override void Reset()
    {
        base.Reset();

        ChestObj = null;
        PosObj = null;
        Pos = null;
        StoreObj = null;
    }
}
