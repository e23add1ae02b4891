/*
 * Tags on a placed prefab instance: type, controller, ID, wave and scene-item state.
 */
using UnityEngine;

public class PrefabConfig : MonoBehaviour
{
    public PrefabConfigType ItemType;
    public ControllerType StatusType;
    public int ID;
    public int Wave;
    public SceneItemData ItemStatus;
}
