/// <summary>
/// Empty Attr subtype, used as the player's tower bonus attribute set.
/// </summary>
public class TowerAddAttr : Attr
{
}
