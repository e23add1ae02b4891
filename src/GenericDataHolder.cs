/*
 * Builds static lookup tables from the CSV data, grouping each table's rows by one of its type
 * columns so other code can pick from a group without scanning the whole table. Init fills
 * chapters by chapter number, map keys by library, weapons by type, EnemAttr keys by spawn group
 * for EnemyMgr.DoSpawn, tasks by type, shop items by label and then sub-label, and merchant goods
 * and mail by type. The tables are static and Init never clears them, so a second call appends
 * every row again.
 */
using System.Collections.Generic;

public class GenericDataHolder : Singleton<GenericDataHolder>
{
	public static Dictionary<int, List<CSV.Chapter.line>> MapDic = new Dictionary<int, List<CSV.Chapter.line>>();
	public static Dictionary<int, List<string>> MapLibDic = new Dictionary<int, List<string>>();
	public static Dictionary<int, List<CSV.Weapon.line>> WpnDic = new Dictionary<int, List<CSV.Weapon.line>>();
	public static Dictionary<int, List<string>> MonsterSpawnDic = new Dictionary<int, List<string>>();
	public static Dictionary<int, List<string>> TaskDic = new Dictionary<int, List<string>>();
	public static Dictionary<int, Dictionary<int, List<ShopItemData>>> ShopDic = new Dictionary<int, Dictionary<int, List<ShopItemData>>>();
	public static Dictionary<int, List<CSV.Merchant.line>> GoodsDic = new Dictionary<int, List<CSV.Merchant.line>>();
	public static Dictionary<int, List<CSV.Mail.line>> MailDic = new Dictionary<int, List<CSV.Mail.line>>();

	/// <summary>
	/// Must run after the CSV tables are loaded and before any of these dictionaries is read; the
	/// order of the calls is free, since no builder reads another's output.
	/// </summary>
	public void Init()
	{
		InitMapDics();
		InitWpnDic();
		InitMonsterDic();
		InitTaskDic();
		InitShopDic();
		InitMerchantDics();
	}

	#region initializations
	void InitMapDics()
	{
		CSV.Chapter.line model;
		// Rows are appended in Datadic enumeration order, and each chapter's list is created the
		// first time its chapter number appears.
		var dicEnum = CSV.Chapter.Instance().Datadic.GetEnumerator();
		while (dicEnum.MoveNext())
		{
			model = CSV.Chapter.getline(dicEnum.Current.Key);
			List<CSV.Chapter.line> list;
			if (!MapDic.TryGetValue((int)model.chapter, out list))
			{
				list = new List<CSV.Chapter.line>();
				MapDic.AddOrSet((int)model.chapter, list);
			}
			MapDic[(int)model.chapter].Add(model);
		}

		var dicEnumB = CSV.Maps.Instance().Datadic.GetEnumerator();
		while (dicEnumB.MoveNext())
		{
			// MapLibDic stores map keys rather than rows, so callers look each row up again
			// through Maps.getline.
			var type = (int)CSV.Maps.getline(dicEnumB.Current.Key).library;
			if (type != 99)
			{
				List<string> list;
				if (!MapLibDic.TryGetValue(type, out list))
				{
					list = new List<string>();
					MapLibDic.AddOrSet(type, list);
				}
				MapLibDic[type].Add(dicEnumB.Current.Key);
			}
		}
	}

	void InitWpnDic()
	{
		CSV.Weapon.line model;
		List<CSV.Weapon.line> leftList;
		var dicEnum = CSV.Weapon.Instance().Datadic.GetEnumerator();
		while (dicEnum.MoveNext())
		{
			model = CSV.Weapon.getline(dicEnum.Current.Key);
			var weaponType = (int)model.Type;
			// Add cannot meet an existing key here, because TryGetValue has just failed for that
			// key.
			if (!WpnDic.TryGetValue(weaponType, out leftList))
			{
				leftList = new List<CSV.Weapon.line>();
				WpnDic.Add(weaponType, leftList);
			}
			WpnDic[weaponType].Add(model);
		}
	}

	void InitMonsterDic()
	{
		var dicEnum = CSV.EnemAttr.Instance().Datadic.GetEnumerator();
		while (dicEnum.MoveNext())
		{
			// Stores EnemAttr row ids as strings; a spawn group with more rows gives DoSpawn a
			// wider random choice.
			var spawnGroup = (int)CSV.EnemAttr.getline(dicEnum.Current.Key).SpawnGroup;
			List<string> list;
			if (!MonsterSpawnDic.TryGetValue(spawnGroup, out list))
			{
				list = new List<string>();
				MonsterSpawnDic.AddOrSet(spawnGroup, list);
			}
			MonsterSpawnDic[spawnGroup].Add(dicEnum.Current.Key);
		}
	}

	void InitTaskDic()
	{
		var dicEnum = CSV.Task.Instance().Datadic.GetEnumerator();
		while (dicEnum.MoveNext())
		{
			var taskType = (int)CSV.Task.getline(dicEnum.Current.Key).Type;
			List<string> list;
			if (!TaskDic.TryGetValue(taskType, out list))
			{
				list = new List<string>();
				TaskDic.AddOrSet(taskType, list);
			}
			TaskDic[taskType].Add(dicEnum.Current.Key);
		}
	}

	void InitShopDic()
	{
		var dicEnum = CSV.Shop.Instance().Datadic.GetEnumerator();
		while (dicEnum.MoveNext())
		{
			var line = CSV.Shop.getline(dicEnum.Current.Key);
			Dictionary<int, List<ShopItemData>> tempDic;
			// Two levels, label first and then subLabel; both inner containers are created on
			// demand, and each row is wrapped in a new ShopItemData.
			if (!ShopDic.TryGetValue((int)line.label, out tempDic))
			{
				tempDic = new Dictionary<int, List<ShopItemData>>();
				ShopDic.Add((int)line.label, tempDic);
			}
			List<ShopItemData> list;
			if (!tempDic.TryGetValue((int)line.subLabel, out list))
			{
				list = new List<ShopItemData>();
				tempDic.Add((int)line.subLabel, list);
			}
			ShopDic[(int)line.label][(int)line.subLabel].Add(new ShopItemData(line));
		}
	}

	void InitMerchantDics()
	{
		var dicEnumA = CSV.Merchant.Instance().Datadic.GetEnumerator();
		while (dicEnumA.MoveNext())
		{
			var type = (int)CSV.Merchant.getline(dicEnumA.Current.Key).Type;
			List<CSV.Merchant.line> list;
			if (!GoodsDic.TryGetValue(type, out list))
			{
				list = new List<CSV.Merchant.line>();
				GoodsDic.AddOrSet(type, list);
			}
			GoodsDic[type].Add(CSV.Merchant.getline(dicEnumA.Current.Key));
		}

		var dicEnumB = CSV.Mail.Instance().Datadic.GetEnumerator();
		while (dicEnumB.MoveNext())
		{
			var type = (int)CSV.Mail.getline(dicEnumB.Current.Key).Type;
			List<CSV.Mail.line> list;
			if (!MailDic.TryGetValue(type, out list))
			{
				list = new List<CSV.Mail.line>();
				MailDic.AddOrSet(type, list);
			}
			MailDic[type].Add(CSV.Mail.getline(dicEnumB.Current.Key));
		}
	}
	#endregion
}
