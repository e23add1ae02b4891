/*
 * Swaps attachments on one slot of the player's Spine skeleton, which PlayerSkeleton reaches
 * through RoomManager. For each slot it remembers which skin attachment last stood in for each
 * equipment attachment name, so a later call can replace that one again. The memory is tied to the
 * Slot through a ConditionalWeakTable, so it is dropped along with the slot, and a new skeleton
 * starts with none.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Spine;

/// <summary>
/// 主角骨骼换装: 把装备槽位的附件换成皮肤的附件。
/// </summary>
public class SpineTool
{
    private static SpineTool m_instance;

    public static SpineTool Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new SpineTool();
            return m_instance;
        }
    }

    // 每个槽位: 装备附件名 -> 上次换上的附件
    private readonly ConditionalWeakTable<Slot, Dictionary<string, Attachment>> m_replaced =
        new ConditionalWeakTable<Slot, Dictionary<string, Attachment>>();

    /// <summary>
    /// 更换主角某个槽位的装备附件: 槽位 slotName 正在显示的装备附件 equipAttachments[i]
    /// (或上次替它换上的附件) 换成皮肤附件 skinAttachments[i] (按下标一一对应)。
    /// Names the skeleton does not have are skipped; without a player nothing changes.
    /// </summary>
    public void ChangeEquipSkin(string[] skinAttachments, string slotName, string[] equipAttachments)
    {
        Skeleton skeleton = PlayerSkeleton();
        if (skeleton == null || skinAttachments == null || equipAttachments == null)
            return;

        int slotIndex = skeleton.FindSlotIndex(slotName);
        if (slotIndex < 0)
            return;

        Slot slot = skeleton.Slots.Items[slotIndex];
        // GetOrCreateValue returns the same dictionary every time for this slot, so later calls
        // see the swaps made by earlier ones.
        Dictionary<string, Attachment> replaced = m_replaced.GetOrCreateValue(slot);
        // Pairs run only up to the shorter array; extra names in the longer one are ignored.
        for (int i = 0; i < equipAttachments.Length && i < skinAttachments.Length; i++)
        {
            Attachment attachment = skeleton.GetAttachment(slotIndex, skinAttachments[i]);
            if (attachment == null)
                continue;

            Attachment shown = slot.Attachment;
            Attachment before;
            replaced.TryGetValue(equipAttachments[i], out before);
            // The swap happens only when the slot now shows the equipment attachment by name, or
            // the one put there last time. Example: after equipment "a" was swapped for skin "b",
            // a second call with skin "c" finds shown == before (b) and shows "c".
            if (shown != null && (shown.Name == equipAttachments[i] || shown == before))
                slot.Attachment = attachment;
            replaced[equipAttachments[i]] = attachment;
        }
    }

    private static Skeleton PlayerSkeleton()
    {
        RoomManager room = GameUtils.GetModule<RoomManager>();
        // Any missing link from RoomManager down to the skeleton gives null, which ChangeEquipSkin
        // takes to mean there is nothing to change.
        if (room == null || room.Player == null || room.Player.avatar == null || room.Player.avatar.skel == null)
            return null;
        return room.Player.avatar.skel.skeleton;
    }
}
