/// <summary>
/// Empty Attr subtype, held as a weapon's extra attribute set.
/// </summary>
public class WeaponExtraAttr : Attr
{

}
