/*
 * Collects the attribute types, among enum indices 0 to 31, whose value in this attribute set is
 * nonzero.
 */
using System.Collections.Generic;
public class ArmorAttr : Attr
{
	/// <summary>
	/// 获取有效属性类型
	/// </summary>
	/// <returns></returns>
	public List<AttrType> GetValidAttrType()
	{
		List<AttrType> attrList = new List<AttrType>();
		for (int i = 0; i < 32; i++)
		{
			AttrType type = MathTool.toEnum<AttrType>(i);
			if (this[type] != 0)
				attrList.Add(type);
		}

		return attrList;
	}
}
