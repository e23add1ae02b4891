/*
 * Queues item pop-up requests and shows them one at a time. The public popUi appends a node unless
 * one with the same id is already queued, then the private popUi takes the head of the queue. It
 * does so only when nothing is showing, no limiting UI such as SmithyUI is open, and the queue is
 * not empty. ShowUi records the node as current and sets isshowUi. OnCloseUI, or ExitDropItem for
 * the current node, clears that flag again, and both retry the queue.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using LitJson;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class ItemUiPopmgr : Singleton<ItemUiPopmgr>
{
    #region 弹出道具UI
    public bool IsshowUi => isshowUi;

    /// <summary>
    /// True from ShowUi until OnCloseUI or a matching ExitDropItem; while it is true the queue is
    /// not advanced.
    /// </summary>
    private bool isshowUi;//弹出界面

    private bool isinit = true;

    public struct Node
    {
        public ItemType type;//类型
        public int id;//id
        public Action backAction;//回调
    }
    public List<Node> lists = new List<Node>();//弹出列表

    /// <summary>
    /// Names of UIs that block pop-ups while they are shown; checked by GetLimitShowType.
    /// </summary>
    private static string[] LimitUiName = new[]
    {
        "SmithyUI",
    };//限制弹出界面

    /// <summary>
    /// Returns false as soon as any listed UI is shown, and true otherwise.
    /// </summary>
    public bool GetLimitShowType()
    {
        for (int i = 0; i < LimitUiName.Length; i++)
        {
            if (GameUtils.UiMgr.IsUIShow(LimitUiName[i]))
                return false;
        }
        return true;
    }



    /// <summary>
    /// 所有弹出的都关闭
    /// </summary>
    public void AllClose()
    {
        // The queue is emptied before closing, so nothing queued is left to show afterwards.
        lists.Clear();
        if (curUi != null)
        {
            curUi.Close(false);
        }
    }

    /// <summary>
    /// 退出范围
    /// </summary>
    public void ExitDropItem(ItemType type, int id)
    {
        debug.log(sidebug, "退出触碰范围" + type + id);
        for (int i = 0; i < lists.Count; i++)
        {
            // Removes only the first queued node that matches both type and id.
            if (type == lists[i].type && id == lists[i].id)
            {
                lists.Remove(lists[i]);
                break;
            }
        }
        // curNode keeps the last shown node, so this still matches after the node has left the
        // queue.
        if (type == curNode.type && id == curNode.id)
        {
            if (curUi != null)
                curUi.Close();
            isshowUi = false;
        }

        // Tries the next node, which may now be shown since the current one was closed.
        popUi();
    }
    private PopBase curUi;
    private Node curNode;
    public void popUi(ItemType _type, int _id, Action _backAction)
    {
        bool isADD = true;
        for (int i = 0; i < lists.Count; i++)
        {
            // Duplicates are detected by id only, so a request with a queued id but another type
            // is dropped along with its callback.
            if (lists[i].id == _id)
                isADD = false;
        }
        if (isADD)
        {
            Node node = new Node
            {
                type = _type,
                id = _id,
                backAction = _backAction
            };
            lists.Add(node);
            debug.log(sidebug,"添加", node.type, node.id, lists.Count);
        }
        popUi();
    }
    private bool sidebug;

    private void popUi()
    {

        debug.log(sidebug,"弹出队列界面",lists.Count,isshowUi);
        
        
        // The head is removed before it is shown, so ExitDropItem for it can only match through
        // curNode.
        if (!isshowUi && GetLimitShowType() && lists.Count>0)
        {
            var node = lists[0];
            lists.RemoveAt(0);
            ShowUi(node);
        }

    }

    public void ShowUi(Node node)
    {

        debug.log(sidebug,"弹出界面");
        curNode = node;
        isshowUi = true;
        var type = node.type;
        var id = node.id;
        var backAction = node.backAction;
        // A previous pop-up that is still visible is closed before the new node takes over.
        if (curUi != null && curUi.mainComp.visible)
        {
            curUi.Close();
        }
        var ac = new Action<PopBase>(ui =>
        {
            // Gives the pop-up the id and callback and keeps it as curUi for later closing.
            ui.SetData(id, backAction);
            curUi = ui;
            ui.closeCb = OnCloseUI;
        });
        switch (type)
        {
            case ItemType.Skill:
                break;
            case ItemType.Magic:
                break;
            case ItemType.Sprite:
                break;
            case ItemType.Special:
                break;
        }
    }

    private bool islimitShow;
    private void OnCloseUI()
    {
        // Clears the showing flag before retrying, so the next queued node can appear.
        isshowUi = false;
        debug.log(sidebug, "关闭界面",lists.Count,isshowUi);
        popUi();
    }
    #endregion
}
