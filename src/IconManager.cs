using System.Collections.Generic;
using UnityEngine;

public static class IconManager
{
	public static Sprite GetItemSpriteById(int _id)
	{
		var line = CSV.Items.getline(_id.ToString());
		var sprite = GetSpriteByAtlas(line.atlas, line.icon);
		if (sprite == null)
		{
			Debug.LogError("can not load " + _id);
		}
		return sprite;
	}

	/// <summary>
	/// Caches sprites by atlas name and then sprite name; an atlas that fails to load is not
	/// cached, so every later request tries Resources again.
	/// </summary>
	static Dictionary<string, Dictionary<string, object>> spritesDictionary = new Dictionary<string, Dictionary<string, object>>();
	/// <summary>
	/// Loading an atlas that is already cached adds its names again, and Dictionary.Add throws on
	/// the first repeat, so callers go through GetSpriteByAtlas, which loads only on a cache miss.
	/// Duplicate sprite names within one atlas throw the same way.
	/// </summary>
	public static Dictionary<string, object> LoadAtlasSprites(string _atlas)
	{
		var sprites = Resources.LoadAll<Sprite>(string.Format("Atlas/{0}", _atlas));
		if (sprites.Length <= 0)
		{
			Debug.LogError("未找到这张图集");
			return null;
		}

		Dictionary<string, object> dics;
		if (!spritesDictionary.TryGetValue(_atlas, out dics))
		{
			dics = new Dictionary<string, object>();
			spritesDictionary.AddOrSet(_atlas, dics);
		}

		for (int i = 0; i < sprites.Length; i++)
		{
			dics.Add(sprites[i].name, sprites[i]);
		}

		return dics;
	}

	public static Sprite GetSpriteByAtlas(string _atlas, string _name)
	{
		Dictionary<string, object> dics;
		if (!spritesDictionary.TryGetValue(_atlas, out dics))
		{
			dics = LoadAtlasSprites(_atlas);
		}
		if (dics == null || dics.Count <= 0)
		{
			return null;
		}

		object sprite = null;
		if (dics.TryGetValue(_name, out sprite))
		{
			return sprite as Sprite;
		}

		return null;
	}

	public static string GetUrlByFairyAtals(string _atlas, string _name)
	{
		if (StringTool.StringSame(_atlas, "-1"))
		{
			return string.Empty;
		}
		GameUtils.AddPackage(_atlas);
		return string.Format("ui://{0}/{1}", _atlas, _name);
	}

	public static string GetRichTextUrl(string _atlas, string _name)
	{
		if (StringTool.StringSame(_atlas, "-1"))
		{
			return string.Empty;
		}
		GameUtils.AddPackage(_atlas);
		return string.Format("<img src='ui://{0}/{1}'/>", _atlas, _name);
	}

	public static string GetItemUrlById(int _id)
	{
		var temp = CSV.Items.getline(_id);
		return GetUrlByFairyAtals(temp.atlas, temp.icon);
	}

	public static string GetCurrencyIcon(AssetType _type)
	{
		return GetUrlByFairyAtals("ItemIcon", ((int)_type).ToString());
	}

	public static string GetCurrencyIcon(int _type)
	{
		return GetUrlByFairyAtals("ItemIcon", _type.ToString());
	}

	public static string GetCurrencyRichTextUrl(AssetType _type)
	{
		return GetRichTextUrl("ItemIcon", ((int)_type).toString());
	}

	public static string GetCurrencyRichTextUrl(int _type)
	{
		return GetRichTextUrl("ItemIcon", _type.toString());
	}

	public static string GetQualityFrame(this int _qua)
	{
		return GetUrlByFairyAtals("Common", string.Format("qua_{0}", _qua));
	}

	public static string GetQualityTag(int _qua)
	{
		return GetUrlByFairyAtals("Common", string.Format("tags_{0}", _qua));
	}

	public static string GetEquipQualityBg(int _qua)
	{
		return GetUrlByFairyAtals("EquipUiIcon", string.Format("equipQua_{0}", _qua));
	}

	public static string GetEquipQualityRichTextUrl(int _qua)
	{
		return GetRichTextUrl("Common", string.Format("quaT_{0}", _qua));
	}
}
