/*
 * Resolves the project's named physics layers to indices once, in the static constructor that runs
 * on first use of any member, and builds from them shared bit masks and 2D contact filters. Each
 * filter is reset with NoFilter and then has only layer-mask filtering turned on, so it matches
 * colliders by layer alone.
 */
using UnityEngine;

public static class LayersMgr
{
	public static readonly int DefaultLayer;

	public static readonly int HitLayer;

	public static readonly int AttackLayer;

	public static readonly int BlockLayer;

    public static readonly int NotDetected;

    public static readonly int RoleFeetLayer;

    public static readonly int RoleJumpFeetLayer;

    public static readonly int ColliderButtonLayer;
    public static readonly int ColliderButtonMask;

    public static readonly int TrapLayer;

	public static readonly LayerMask HitLayerMask;

    public static readonly LayerMask TrapLayerMask;

    public static readonly ContactFilter2D ContactFilter2D;

    public static readonly ContactFilter2D TrapContactFilter2D;

    public static readonly ContactFilter2D ColliderButtonFilter2D;

    /// <summary>
    /// LayerMask.NameToLayer returns -1 for a name not defined in the project's layer settings, so
    /// a missing layer appears here as -1 rather than as an error.
    /// </summary>
    static LayersMgr()
    {
        DefaultLayer = LayerMask.NameToLayer("Default");
        AttackLayer = LayerMask.NameToLayer("AttackBox");
        HitLayer = LayerMask.NameToLayer("HitBox");
        BlockLayer = LayerMask.NameToLayer("Block");
        NotDetected = LayerMask.NameToLayer("NotDetected");
        RoleFeetLayer = LayerMask.NameToLayer("RoleFeet");
        RoleJumpFeetLayer = LayerMask.NameToLayer("RoleJumpFeet");
        TrapLayer = LayerMask.NameToLayer("Trap");
        ColliderButtonLayer = LayerMask.NameToLayer("ColliderButton");
        // The index is turned back into a name because GetMask takes names; if HitBox were layer
        // 9, the mask would be 1 << 9, which is 512.
        HitLayerMask = (LayerMask)LayerMask.GetMask(new string[1] { LayerMask.LayerToName(HitLayer) });
        ContactFilter2D = default(ContactFilter2D);
        // Calling mutating methods on these struct fields works here because readonly fields are
        // still assignable inside the static constructor.
        ContactFilter2D.NoFilter();
        ContactFilter2D.useLayerMask = true;
        ContactFilter2D.layerMask = HitLayerMask;
        TrapContactFilter2D = default(ContactFilter2D);
        TrapContactFilter2D.NoFilter();
        // The trap filter matches colliders on either feet layer, so its mask has two bits set,
        // and the Trap layer's own bit is not among them.
        TrapLayerMask = (LayerMask)LayerMask.GetMask(new string[2] { LayerMask.LayerToName(RoleFeetLayer), LayerMask.LayerToName(RoleJumpFeetLayer) });
        TrapContactFilter2D.useLayerMask = true;
        TrapContactFilter2D.layerMask = TrapLayerMask;

        ColliderButtonFilter2D = default(ContactFilter2D);
        ColliderButtonFilter2D.NoFilter();
        ColliderButtonMask= LayerMask.GetMask(new string[] { LayerMask.LayerToName(ColliderButtonLayer) });
        ColliderButtonFilter2D.useLayerMask = true;
        ColliderButtonFilter2D.layerMask = (LayerMask)ColliderButtonMask;
    }
}
