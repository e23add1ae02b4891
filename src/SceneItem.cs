/*
 * Holds per-item scene state: SceneItemData records an index, a type and a used flag, while
 * SceneItem reads its PrefabConfig in Awake and takes the item type from it in Start.
 */
using System;
using UnityEngine;
using UniRx;

public class SceneItemData
{
    public ControllerType ItemType;
    public int Index;
    public bool ItemUsed; //是否已经被使用(包括被销毁，或被转换了状态)
    
    public SceneItemData(int _index, ControllerType _type)
    {
        Index = _index;
        ItemType = _type;
        ItemUsed = false;
    }

    public void SetUsed()
    {
        ItemUsed = true;
    }
}

public class SceneItem : MonoBehaviour
{
    protected PrefabConfig config;
    protected int fixedItemIndex;
    protected bool interacted = false; //场景道具被触碰或被使用(非销毁)
    protected bool needSave = false;
    protected PrefabConfigType itemType = PrefabConfigType.Item;

    protected virtual void Awake()
    {
        config = GetComponent<PrefabConfig>();
        fixedItemIndex = 0;
        interacted = false;
        needSave = false;
    }
    
    protected virtual void Start()
    {
        if (config != null)
        {
            itemType = config.ItemType;
            // Only configs of type Item set needSave; without a config, the values from Awake and
            // the field initializer stay.
            if (config.ItemType == PrefabConfigType.Item)
            {
                needSave = true;
            }
        }
    }

    protected void SetInteracted()
    {
        interacted = true;
        if (needSave)
        {
        }
    }
}
