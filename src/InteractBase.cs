using FairyGUI;
using UnityEngine;
/// <summary>
/// 交互物体基类
/// </summary>
public abstract class InteractBase : MonoBehaviour
{
    /// <summary>
    /// Table id of the item; ArmorInteract stores the armour data id here instead.
    /// </summary>
    public int id;
    public bool isShow = false;
    /// <summary>
    /// Zero or less means not yet assigned; PlayerInteract assigns it on first trigger contact.
    /// </summary>
    [HideInInspector]
    public int key;         //唯一的key

    /// <summary>
    /// 显示隐藏
    /// </summary>
    public abstract void Show();

    /// <summary>
    /// 关闭显示
    /// </summary>
    public abstract void Close();
}
