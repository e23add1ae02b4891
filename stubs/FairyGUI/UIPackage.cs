// Stand-in for FairyGUI's UIPackage and UIObjectFactory (package registry; objects from absent art are blank or the game's registered classes); own code written from the game's calls.
using System;
using System.Collections.Generic;
using FairyGUI.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// A package's art (.bytes) is absent, so an object made from it is blank: a GComponent (or the game class
    /// registered with UIObjectFactory.SetPackageItemExtension for "ui://pkg/res") that invents children on lookup.
    /// A child's kind is decided, in order, by the table below (what the art would say, for the places where the
    /// game casts instead of calling as*), by a registered class whose resource name equals the child name
    /// (ignoring case) in the same package, or else later by the first as* call.
    /// </summary>
    public class UIPackage
    {
        /// <summary>
        /// "package/childName" -> resource name in that package (or a FairyGUI kind such as "GProgressBar").
        /// "package/listName[]" (or "package/parentName/listName[]") gives a list's default item; a trailing '#' stands for any digits; "GGroup:res,res"
        /// is a group with members of those resources.
        /// Written from the game's casts of GetChild/GetChildAt/item results.
        /// </summary>
        private static readonly Dictionary<string, string> s_artHints = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "SpriteUI/AdvebturePanel", "AdventurePanel" },
            { "SpriteUI/SpriteList[]", "FightSpriteItem" },
            { "SpriteUI/HaveList[]", "SpriteItem" },
            { "SpriteUI/AttrList[]", "AttrItem" },
            { "SpriteUI/AdventrueList[]", "AdventureItem" },
            { "SpriteUI/AlreadyAdventrueList[]", "AdventureItem" },
            { "SpriteUI/ChooseList[]", "SendSpriteItem" },
            { "EquipPanel/armor", "ArmorComp" },
            { "EquipPanel/slot", "ArmorComp" },
            { "EquipPanel/slot1", "ArmorComp" },
            { "ShopUI/buyPanel", "BuyComp" },
            { "ShopUI/skinPanel", "SkinComp" },
            { "ShopUI/item", "ShopItem" },
            { "ShopUI/itemList[]", "ShopItem" },
            { "ShopUI/itemMidList[]", "ShopItemMid" },
            { "ShopUI/itemBigList[]", "ShopItemBig" },
            { "ConfirmBox/titlele", "GTextInput" },
            { "ConfirmBox/Name", "GTextInput" },
            { "ConfirmBox/content", "GTextInput" },
            { "BattleUI/hp", "GProgressBar" },
            { "BattleUI/mp", "GProgressBar" },
            { "BattleUI/exp", "GProgressBar" },
            { "BattleUI/icon", "GLoader" },
            { "BattleUI/skills", "GGroup:attckBtn,skillBtn,skillBtn,skillBtn,skillBtn" },
            { "TalentUI/item#", "TalentItem" },
            { "TalentUI/bgGroup", "GGroup:bg,bg,bg" },
            { "TalentUI/conGroup", "GGroup:con,con,con" },
            { "TalentUI/skills", "GGroup:GLabel,GLabel,GLabel,GLabel,GLabel" },
            { "PlayerUI/labList", "GList" },
            { "PlayerUI/labList[]", "GButton" },
            { "PlayerUI/btnList", "GList" },
            { "PlayerUI/btnList[]", "GButton" },
            { "StrengthenUI/AchievementPanel/list[]", "AchievementItem" },
            { "PlayerUI/SkinPanel/list[]", "GButton" },
            { "WeaponUI/attrList", "GList" },
            { "WeaponUI/attrList[]", "GButton" },
            { "RebuildWindow/attrList", "GList" },
            { "RebuildWindow/attrList[]", "GButton" },
            { "TaskUI/list", "GList" },
            { "BattleUI/BottomMenu", "GList" },
            { "BattleUI/BottomMenu[]", "GButton" },
            { "BattleUI/TopMenu", "GList" },
            { "BattleUI/TopMenu[]", "GButton" },
            { "WeaponUI/btnList", "GList" },
            { "WeaponUI/btnList[]", "GButton" },
            { "EquipGambleUI/gambleList", "GList" },
            { "TaskUI/list[]", "TaskItem" },
            { "MerchantUI/list", "GList" },
            { "MerchantUI/list[]", "MerchantItem" },
            { "EquipGambleUI/armorList[]", "ArmorSlot" },
            { "EquipGambleUI/gambleList[]", "GambleSlot" },
            { "PlayerUI/list[]", "ArmorBagSlot" },
            { "WeaponUI/armorList[]", "RebuildSlot" },
            { "SignInUI/SingnInlist[]", "SignInItem" },
            { "GradebagUI/list[]", "GLabel" },
            { "GradebagUI/lists", "GList" },
            { "WeaponUI/priceList", "GList" },
            { "DebugUI/BtnList1[]", "GButton" },
            { "DebugUI/BtnList2[]", "GButton" },
            { "DebugUI/BtnList3[]", "GButton" },
        };

        /// <summary>Lists whose items the art places (the code reads numChildren, never sets numItems): "package/listName" -> count.</summary>
        private static readonly Dictionary<string, int> s_placedItems = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "TaskUI/list", 3 },
            { "MerchantUI/list", 4 },
            { "PlayerUI/labList", 3 },
            { "PlayerUI/btnList", 2 },
            { "GradebagUI/lists", 4 },
            { "WeaponUI/priceList", 3 },
            { "WeaponUI/attrList", 4 },
            { "RebuildWindow/attrList", 4 },
            { "BattleUI/BottomMenu", 4 },
            { "BattleUI/TopMenu", 4 },
            { "WeaponUI/btnList", 3 },
            { "EquipGambleUI/gambleList", 8 },
        };

        /// <summary>The art's bindings, read once from UIViews.json under the Resources folder: "package/resource" -> child name -> ChildView.</summary>
        private static Dictionary<string, Dictionary<string, ChildView>> s_views;

        private static readonly Dictionary<string, UIPackage> s_packages = new Dictionary<string, UIPackage>(StringComparer.OrdinalIgnoreCase);
        private static string s_lastMissing;

        public string name { get; private set; }
        public string assetPath { get; private set; }

        private UIPackage(string name)
        {
            this.name = name;
        }

        internal static void Drop()
        {
            s_packages.Clear();
            s_lastMissing = null;
        }

        public static UIPackage GetByName(string name)
        {
            UIPackage pkg;
            if (name != null && s_packages.TryGetValue(name, out pkg))
            {
                return pkg;
            }
            s_lastMissing = name;
            return null;
        }

        /// <summary>
        /// The bundle holds no package data here: the package is named after the name just looked up with
        /// GetByName (as the game does before adding), else after the bundle's name without extension.
        /// </summary>
        public static UIPackage AddPackage(AssetBundle bundle)
        {
            string pkgName = s_lastMissing;
            if (string.IsNullOrEmpty(pkgName) && bundle != null && !string.IsNullOrEmpty(bundle.name))
            {
                pkgName = System.IO.Path.GetFileNameWithoutExtension(bundle.name);
            }
            return Register(pkgName ?? string.Empty, null);
        }

        public static UIPackage AddPackage(string assetPath)
        {
            return Register(System.IO.Path.GetFileName(assetPath), assetPath);
        }

        private static UIPackage Register(string pkgName, string path)
        {
            s_lastMissing = null;
            UIPackage pkg;
            if (!s_packages.TryGetValue(pkgName, out pkg))
            {
                pkg = new UIPackage(pkgName) { assetPath = path };
                s_packages[pkgName] = pkg;
            }
            return pkg;
        }

        public static void RemovePackage(string packageIdOrName)
        {
            if (packageIdOrName != null)
            {
                s_packages.Remove(packageIdOrName);
            }
        }

        public static string GetItemURL(string pkgName, string resName)
        {
            return "ui://" + pkgName + "/" + resName;
        }

        public static GObject CreateObject(string pkgName, string resName)
        {
            Type type = UIObjectFactory.Lookup(pkgName, resName, true) ?? typeof(GComponent);
            return Make(type, pkgName, resName, string.Empty);
        }

        public static GObject CreateObject(string pkgName, string resName, Type userClass)
        {
            return Make(userClass ?? typeof(GComponent), pkgName, resName, string.Empty);
        }

        public static GObject CreateObjectFromURL(string url)
        {
            string pkgName, resName;
            SplitURL(url, out pkgName, out resName);
            return CreateObject(pkgName, resName);
        }

        internal static void SplitURL(string url, out string pkgName, out string resName)
        {
            string rest = url != null && url.StartsWith("ui://") ? url.Substring(5) : (url ?? string.Empty);
            int slash = rest.IndexOf('/');
            pkgName = slash < 0 ? string.Empty : rest.Substring(0, slash);
            resName = slash < 0 ? rest : rest.Substring(slash + 1);
        }

        /// <summary>A blank object; one that has a view (by its resource name, else its own name) is a component made with the view's children.</summary>
        internal static GObject Make(Type type, string pkgName, string resName, string name)
        {
            if (s_views == null)
            {
                s_views = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, ChildView>>>(
                    System.IO.File.ReadAllText(System.IO.Path.Combine(EngineLoop.ResourcesPath, "UIViews.json")));
            }
            Dictionary<string, ChildView> view;
            s_views.TryGetValue(pkgName + "/" + (resName ?? name), out view);
            GObject obj = GObject.Make(view != null && type == typeof(GObject) ? typeof(GComponent) : type);
            obj.core.blank = true;
            obj.core.pkgName = pkgName;
            obj.core.resName = resName;
            obj.core.name = name ?? string.Empty;
            var com = obj as GComponent;
            if (com != null && view != null)
            {
                foreach (var pair in view)
                {
                    GObject child = com.GetChild(pair.Key);
                    child.core.view = pair.Value;
                    if (pair.Value.xy != null)
                    {
                        child.SetXY(pair.Value.xy[0], pair.Value.xy[1]);
                    }
                    if (pair.Value.page >= 0 || pair.Value.mode != ButtonMode.Common)
                    {
                        child.asButton.mode = pair.Value.mode;
                    }
                }
            }
            if (com != null)
            {
                com.ConstructFromXML(new XML());
            }
            return obj;
        }

        /// <summary>A blank child named name for the blank component owner (see the class comment).</summary>
        internal static GObject MakeChild(GComponent owner, string name)
        {
            string hint = Hint(owner.core.pkgName + "/" + name);
            if (hint != null && hint.StartsWith("GGroup:"))
            {
                // a group: its members (resource names) are added to the owner beside it
                var group = (GGroup)Make(typeof(GGroup), owner.core.pkgName, null, name);
                string[] members = hint.Substring(7).Split(',');
                for (int i = 0; i < members.Length; i++)
                {
                    owner.AddChild(MakeFromHint(owner.core.pkgName, members[i], members[i] + i)).group = group;
                }
                return group;
            }
            if (hint != null)
            {
                GObject made = MakeFromHint(owner.core.pkgName, hint, name);
                int placed;
                if (made is GList && s_placedItems.TryGetValue(owner.core.pkgName + "/" + name, out placed))
                {
                    for (int i = 0; i < placed; i++)
                    {
                        ((GList)made).AddChild(MakeListItem((GList)made));
                    }
                }
                return made;
            }
            Type ext = UIObjectFactory.Lookup(owner.core.pkgName, name, false);
            return Make(ext ?? typeof(GObject), owner.core.pkgName, ext != null ? name : null, name);
        }

        /// <summary>A new item for a list whose art is absent.</summary>
        internal static GObject MakeListItem(GList list)
        {
            string hint = Hint(list.core.pkgName + "/" + list.parent?.name + "/" + list.name + "[]")
                ?? Hint(list.core.pkgName + "/" + list.name + "[]");
            if (hint == null && !string.IsNullOrEmpty(list.defaultItem))
            {
                string pkgName, resName;
                SplitURL(list.defaultItem, out pkgName, out resName);
                return MakeFromHint(pkgName, resName, string.Empty);
            }
            if (hint == null)
            {
                return Make(typeof(GObject), list.core.pkgName, null, string.Empty);
            }
            return MakeFromHint(list.core.pkgName, hint, string.Empty);
        }

        private static GObject MakeFromHint(string pkgName, string res, string name)
        {
            Type kind = typeof(GObject).Assembly.GetType("FairyGUI." + res);
            if (kind != null && typeof(GObject).IsAssignableFrom(kind))
            {
                return Make(kind, pkgName, null, name);
            }
            return Make(UIObjectFactory.Lookup(pkgName, res, true) ?? typeof(GComponent), pkgName, res, name);
        }

        private static string Hint(string key)
        {
            string value;
            if (s_artHints.TryGetValue(key, out value))
            {
                return value;
            }
            string trimmed = key.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
            if (trimmed.Length < key.Length && s_artHints.TryGetValue(trimmed + "#", out value))
            {
                return value;
            }
            return null;
        }
    }

    /// <summary>
    /// One child's bindings in its component's view, as the art sets them: a check button (mode); a button that selects
    /// page of its parent's controller; a list whose clicked item selects the page of its index (controller alone); a
    /// child shown only on pages of that controller; a child that the parent's transitions show or hide (name -> visible);
    /// where the art places a child whose place the code reads (xy).
    /// </summary>
    internal class ChildView
    {
        public float[] xy;
        public ButtonMode mode;
        public string controller;
        public int page = -1;
        public int[] pages;
        public Dictionary<string, bool> transitions;
    }

    public static class UIObjectFactory
    {
        private static readonly Dictionary<string, Type> s_extensions = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        internal static void Drop() { s_extensions.Clear(); }

        public static void SetPackageItemExtension(string url, Type type)
        {
            if (url != null)
            {
                s_extensions[url] = type;
            }
        }

        /// <summary>The class registered for pkg/res, else (anyPackage) the one registered for res in any package.</summary>
        internal static Type Lookup(string pkgName, string resName, bool anyPackage)
        {
            Type type;
            if (s_extensions.TryGetValue(UIPackage.GetItemURL(pkgName, resName), out type) || !anyPackage)
            {
                return type;
            }
            string suffix = "/" + resName;
            foreach (var pair in s_extensions)
            {
                if (pair.Key.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }
            return null;
        }
    }

    public static class UIConfig
    {
        public static string defaultFont = string.Empty;
    }
}
