/// <summary>
/// 红点通知的节点 id (NotifyMgr.Notify 的 id 参数)
/// </summary>
public static class NotifyType
{
    public const int EquipWpn = (int)NotifyMgr.NodeId.Build;    //打造武器
    public const int ForgeWpn = (int)NotifyMgr.NodeId.Forge;    //锻造武器
}
