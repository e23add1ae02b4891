/// <summary>
/// A distinct Attr subtype with no members of its own.
/// </summary>
public class SkinAddAttr : Attr
{

}
