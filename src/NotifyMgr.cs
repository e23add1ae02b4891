/*
 * Keeps a tree of show/hide flags keyed by integer ids, where a node's parent id is its own id
 * divided by 10 (911 → 91 → 9), and ids of 10 or less are roots. Notify pushes a leaf's state in.
 * It either sets the flag on every ancestor, or clears flags upward until it reaches an ancestor
 * that still has a shown child. It then calls the SetShow callback of each non-leaf node on that
 * path. GetNode creates missing nodes and their ancestors on demand. RegisterLast sets up the
 * fixed leaves, and CalculateLast refreshes them from equipment and guide state before firing
 * every callback.
 */
using System;
using System.Collections.Generic;


public class NotifyMgr : Singleton<NotifyMgr>{

    /// <summary>
    /// Every node by id; the child lists on nodes hold ids into this same dictionary, and Examine
    /// reads child state through it.
    /// </summary>
    private Dictionary<int, Node> nodeDic = new Dictionary<int, Node>();
   
    public static bool isdebug = false;

    public class Node {
        private int id = -1;
        private int upId = -1;

        private bool isShow = false;
        /// <summary>
        /// Only non-leaf nodes have SetShow called, both in Notify and in UpAllNode.
        /// </summary>
        private bool isLast = true;

        /// <summary>
        /// 节点变动时的回调函数 当他不是叶子节点时调用
        /// </summary>
        public Action<bool> SetShow = null;

        /// <summary>
        /// Ids of direct children, added by Nodes when a child is created and removed by UnRegist.
        /// </summary>
        private List<int> leafList = new List<int>();

        public int Id {
            get {
                return id;
            }
            set {
                id = value;
            }
        }
        public int UpId {
            get {
                return upId;
            }
            set {
                upId = value;
            }
        }
        public bool IsShow {
            get {
                return isShow;
            }
            set {
                isShow = value;
            }
        }

        public bool IsLast {
            get {
                return isLast;
            }
            set {
                isLast = value;
            }
        }
        public List<int> LeafList {
            get {
                return leafList;
            }
            set {
                leafList = value;
            }
        }

        /// <summary>
        /// Returns true as soon as one child is shown and false for an empty list; every listed id
        /// must still be in NodeDic, or the indexer throws.
        /// </summary>
        public bool Examine() {
            bool isshow = false;
            for (int i = 0; i < LeafList.Count; i++) {
                if (Singleton<NotifyMgr>.Instance.NodeDic[LeafList[i]].IsShow) {
                    isshow = true;
                    break;
                }
            }
            return isshow;

        }

    }
    public enum NodeId {
        Ironsmith = 1,//铁匠铺主节点
        Build = 11,//打造
        Forge = 12,//锻造
        Strengthen = 9, //强化节点
        LevelAward=91, //关卡奖励
        LevelOne = 911,//关卡1
        LevelTwo = 912,//关卡2
        LevelThree = 913,//关卡3
        LevelFour = 914,//关卡4
        LevelFive = 915,//关卡5
        LevelSix = 916,//关卡6
        LevelSeven = 917,//关卡7
        LevelEight = 918,//关卡8
        LevelNine = 919,//关卡9

    }

    /// <summary>
    /// 创建节点
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isShow"></param>
    /// <param name="isLast"></param>
    /// <param name="setShow"></param>
    /// <returns></returns>
    public static Node Nodes(int id, bool isShow, bool isLast, Action<bool> setShow) {
        Node node = null;
        if (Singleton<NotifyMgr>.Instance.NodeDic.ContainsKey(id)) {
            node = Singleton<NotifyMgr>.Instance.NodeDic[id];
        }
        else {
            node = new Node();
            Singleton<NotifyMgr>.Instance.NodeDic.Add(id, node);
        }
        node.Id = id;
        node.IsShow = isShow;
        node.IsLast = isLast;

        // Example: id 911 gets UpId 91, and GetNode(91) creates 91, and in turn 9, as hidden
        // non-leaf nodes if they are absent; id 10 stays a root because the test is strictly
        // greater than 10.
        if (id > 10) {
            node.UpId = id / 10;
            Singleton<NotifyMgr>.Instance.GetNode(node.UpId).LeafList.Add(node.Id);
        }
        else {
            node.UpId = -1;
        }
        node.SetShow = setShow;
        return node;

    }

    public Dictionary<int, Node> NodeDic {
        get {
            return nodeDic;
        }
        set {
            nodeDic = value;
        }
    }

    /// <summary>
    /// 注册主要节点
    /// </summary>
    public void RegisterLast() {
        // Nodes already stores each leaf in NodeDic, so Register stores the same instance again
        // and runs its child scan. The parents 1, 9 and 91 come into being as non-leaf nodes
        // through the parent lookup in Nodes.
        Register(Nodes((int)NodeId.Build, false, true, null));
        Register(Nodes((int)NodeId.Forge, false, true, null));
        Register(Nodes((int)NodeId.LevelOne, false, true, null));
        Register(Nodes((int)NodeId.LevelTwo, false, true, null));
        Register(Nodes((int)NodeId.LevelThree, false, true, null));
        Register(Nodes((int)NodeId.LevelFour, false, true, null));
        Register(Nodes((int)NodeId.LevelFive, false, true, null));
        Register(Nodes((int)NodeId.LevelSix, false, true, null));
        Register(Nodes((int)NodeId.LevelSeven, false, true, null));
        Register(Nodes((int)NodeId.LevelEight, false, true, null));
        Register(Nodes((int)NodeId.LevelNine, false, true, null));

    }
    /// <summary>
    /// 计算主要节点
    /// </summary>
    public void CalculateLast() {
        Notify((int)NodeId.Build, PlayerEquipMgr.Instance.CanBuild());
        Notify((int)NodeId.Forge, PlayerEquipMgr.Instance.CanForge());
        Notify((int)NodeId.LevelOne, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelOne));
        Notify((int)NodeId.LevelTwo, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelTwo));
        Notify((int)NodeId.LevelThree, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelThree));
        Notify((int)NodeId.LevelFour, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelFour));
        Notify((int)NodeId.LevelFive, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelFive));
        Notify((int)NodeId.LevelSix, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelSix));
        Notify((int)NodeId.LevelSeven, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelSeven));
        Notify((int)NodeId.LevelEight, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelEight));
        Notify((int)NodeId.LevelNine, GuideSpace.GuideSave.Loads().Refreshflag(NodeId.LevelNine));

        // Notify fires callbacks only along the path of each id it is given, so this final pass
        // lets every non-leaf callback see the settled state.
        UpAllNode();
    }

    /// <summary>
    /// 获取节点
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Node GetNode(int id) {
        Node node = null;
        if (NodeDic.ContainsKey(id)) {
            node = NodeDic[id];
        }
        else {
            // A node made here is marked non-leaf and hidden, with no callback, so IsShow and AFK
            // get a node back even for an unknown id.
            node = Nodes(id, false, false, null);
        }
        return node;
    }

    /// <summary>
    /// 注册节点
    /// </summary>
    /// <param name="node"></param>
    public void Register(Node node) {
        if (NodeDic.ContainsKey(node.Id)) {
            NodeDic[node.Id] = node;
        }
        else {
            NodeDic.Add(node.Id, node);
        }
        // Scans for an existing direct child (key / 10 equals this id) that is shown. If one is
        // found and this node is non-leaf with a callback, SetShow(true) fires once, so a parent
        // registered late catches up with state that was set before it existed.
        var itor = NodeDic.GetEnumerator();
        while (itor.MoveNext()) {
            if (itor.Current.Key / 10 == node.Id) {
                if (NodeDic[itor.Current.Key].IsShow) {
                    if (node.IsLast == false) {
                        if (node.SetShow != null) {
                            node.SetShow(NodeDic[itor.Current.Key].IsShow);
                        }
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// 移除节点
    /// </summary>
    /// <param name="id"></param>
    public void UnRegist(int id) {
        if (NodeDic.ContainsKey(id)) {
            int upId = NodeDic[id].UpId;
            if (NodeDic.ContainsKey(upId)) {
                // Taking the id out of the parent's list keeps Examine from indexing an id that is
                // no longer in NodeDic.
                NodeDic[upId].LeafList.RemoveAll(x => x == id);
            }
            NodeDic.Remove(id);
        }
    }

    /// <summary>
    /// 解除节点与事件的关系
    /// </summary>
    /// <param name="id"></param>
    public void AFK(int id) {
        GetNode(id).SetShow = null;
    }

    /// <summary>
    /// 获取指定节点信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsShow(int id) {
        return GetNode(id).IsShow;
    }

    /// <summary>
    /// 设置指定节点输入信息
    /// 显示入口
    /// </summary>
    /// <param name="id"></param>
    public void Notify(int id, bool isShow) {
        debug.log(isdebug, "节点输入结果", id, isShow );
        int newid = id;
        if (isShow) {
            // Showing propagates unconditionally: the node and every ancestor up to the root are
            // set shown.
            while (true) {
                Node node = GetNode(newid);
                node.IsShow = true;
                if (node.UpId > 0) {
                    newid = node.UpId;
                }
                else {
                    break;
                }
            }
        }
        else {//消失传播
            // Hiding walks upward but stops at the first ancestor that still has a shown child.
            // Example: with 911 and 912 shown, Notify(911, false) hides 911, then Examine on 91
            // finds 912 and stops, so 91 and 9 stay shown.
            while (true) {
                Node node = GetNode(newid);
                node.IsShow = false;
                newid = node.UpId;
                if (newid < 1) {
                    break;
                }
                node = GetNode(newid);
                if (node.Examine()) {
                    break;
                }
                else {
                    node.IsShow = false;
                }
            }
        }
        newid = id;
        // This second pass runs from the original id to the root after all flags are updated, and
        // reports each non-leaf node's final flag to its callback.
        while (true) {
            Node node = GetNode(newid);
            if (node.IsLast == false) {
                if (node.SetShow != null) {
                    node.SetShow(node.IsShow);
                }
            }
            if (node.UpId > 0) {
                newid = node.UpId;
            }
            else {
                break;
            }
        }

    }
    /// <summary>
    /// 刷新所有节点状态的结果
    /// </summary>
    public void UpAllNode() {
        // Iterates over a copy of the values, so a callback that adds or removes nodes does not
        // disturb the loop.
        List<Node> list = new List<Node>(NodeDic.Values);
        for (int i = 0; i < list.Count; i++) {
            if (list[i].IsLast == false) {
                if (list[i].SetShow != null) {
                    list[i].SetShow(list[i].IsShow);
                }
            }
        }
        debug.log(isdebug, list);
    }

}
