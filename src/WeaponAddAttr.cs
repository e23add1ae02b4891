/// <summary>
/// Empty Attr subtype, used for a weapon's current and appended attributes.
/// </summary>
public class WeaponAddAttr : Attr
{

}
