/// <summary>
/// Adds nothing to Attr; it exists only as a distinct Attr subtype.
/// </summary>
public class BodyArmorAttr : Attr
{

}
