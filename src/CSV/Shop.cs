/*
 * Provides typed, cached access to rows of the Shop table. Each row describes a listing: its item,
 * quantity, currency, price and discount, optional bundle contents and presentation, and display
 * flags. getline fills a line column by column from the reader that Instance loads once, then
 * stores it by id unless the m_keys[0] column reads "-1". Both getline overloads share that cache,
 * and NewInstance discards it along with the reader.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class Shop
    {
        public const string _id = "id";
        public const string _label = "label";
        public const string _subLabel = "subLabel";
        public const string _itemID = "itemID";
        public const string _num = "num";
        public const string _currency = "currency";
        public const string _price = "price";
        public const string _discount = "discount";
        public const string _unique = "unique";
        /// <summary>
        /// bundleItems and bundleItemNums are read as two independent ArrayInt columns, and nothing
        /// here checks that their lengths match.
        /// </summary>
        public const string _bundleItems = "bundleItems";
        public const string _bundleItemNums = "bundleItemNums";
        public const string _bundleName = "bundleName";
        public const string _bundleAtlas = "bundleAtlas";
        public const string _bundleIcon = "bundleIcon";
        public const string _bundleDesc = "bundleDesc";
        public const string _bundleQuality = "bundleQuality";
        public const string _bundleCurrency = "bundleCurrency";
        public const string _bundlePrice = "bundlePrice";
        public const string _ShowNew = "ShowNew";
        public const string _Showsale = "Showsale";
        public const string _ChargePoint = "ChargePoint";
        /// <summary>
        /// SkinBox is the third ArrayInt column; the rest are ints, floats or strings.
        /// </summary>
        public const string _SkinBox = "SkinBox";
        /// <summary>
        /// price, discount and bundlePrice are the only float fields; every other number is an
        /// ObscuredInt.
        /// </summary>
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt label;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt subLabel;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemID;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt num;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currency;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat price;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat discount;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt unique;
            public ArrayInt bundleItems;
            public ArrayInt bundleItemNums;
            public string bundleName;
            public string bundleAtlas;
            public string bundleIcon;
            public string bundleDesc;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bundleQuality;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bundleCurrency;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat bundlePrice;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ShowNew;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Showsale;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ChargePoint;
            public ArrayInt SkinBox;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Keyed by the lookup string passed to getline, not by the id value stored in the line.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            // A stored line is returned as is, so later edits to its public fields persist for all
            // callers.
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.id  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _id);
                ret.label  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _label);
                ret.subLabel  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _subLabel);
                ret.itemID  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _itemID);
                ret.num  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _num);
                ret.currency  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _currency);
                ret.price  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _price);
                ret.discount  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _discount);
                ret.unique  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _unique);
                // Each ArrayInt field holds whatever the reader returns for that cell; getline
                // does no further parsing.
                ret.bundleItems  = Instance().getArrayIntById(id, _bundleItems);
                ret.bundleItemNums  = Instance().getArrayIntById(id, _bundleItemNums);
                ret.bundleName  = Instance().getstringById(id, _bundleName);
                ret.bundleAtlas  = Instance().getstringById(id, _bundleAtlas);
                ret.bundleIcon  = Instance().getstringById(id, _bundleIcon);
                ret.bundleDesc  = Instance().getstringById(id, _bundleDesc);
                ret.bundleQuality  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _bundleQuality);
                ret.bundleCurrency  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _bundleCurrency);
                ret.bundlePrice  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _bundlePrice);
                ret.ShowNew  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _ShowNew);
                ret.Showsale  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _Showsale);
                ret.ChargePoint  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _ChargePoint);
                ret.SkinBox  = Instance().getArrayIntById(id, _SkinBox);

                // Any m_keys[0] value except "-1" stores the line. For an id whose cell there is
                // "-1", the call still returns a fully built line, and the next call repeats all
                // 22 column reads.
                string empty = _instance.getById(id, _instance.m_keys[0]);
                if (!empty.Equals("-1"))
                {
                    m_datadic.Add(id, ret);
                }
            }
            return ret;
        }
        public static line getline(int id)
        {
            // Int ids reach the same cache through StringTool.toString.
            return getline(StringTool.toString(id));
        }
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                // The lock is taken only while no reader exists; the inner check keeps a thread
                // that waited on it from loading Shop again.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Shop");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Drops every cached line, then builds a new reader from the table name without going
            // through ConfigManager.
            m_datadic.Clear();
            _instance = new CSVReader("Shop");
            return _instance;
        }
    }
}
