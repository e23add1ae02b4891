/*
 * SkinManeger is a singleton that manages the player's weapon skins. Init loads the skin save,
 * runs its first-time setup with the current time, and re-applies the saved current skin when it
 * is owned and matches the equipped weapon type. ChangeSkinEff hides earlier effects and then
 * spawns left- or right-hand effect objects on the hero's bones according to weapon type.
 * SetSkinData builds an attribute bonus from the skin's level row and asks the player strategy to
 * recount levels. ResetData removes that bonus. Within this file, String, int_CmpString,
 * Single_CmpString and bool_CmpString refer to the anti-cheat obscured types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using String = CodeStage.AntiCheat.ObscuredTypes.ObscuredString;
using int_CmpString = CodeStage.AntiCheat.ObscuredTypes.ObscuredInt;
using Single_CmpString = CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat;
using bool_CmpString = CodeStage.AntiCheat.ObscuredTypes.ObscuredBool;
using UniRx;


public class SkinManeger : Singleton<SkinManeger>
{

    public SkinSave m_Save;
    public void Init()
    {
        m_Save = SkinSave.Loads();

        m_Save.FirstInit(TimeTool.CutTime());
        // The current skin is restored only when its text form has at least 5 characters, the save
        // owns it, and a one-digit slice taken by subToInt(…, 2, 1) equals the current weapon's
        // Type. After ReCurskin sets it to 0, the text "0" fails the length check and nothing is
        // restored.
        if (StringTool.toString(m_Save.curskin).Length >= 5)
        {
            if (m_Save.GetSkinHave(m_Save.curskin) && 
                  StringTool.subToInt(StringTool.toString(m_Save.curskin), 2, 1) == Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
            {
                Singleton<PlayerEquipMgr>.Instance.ChangeSkin(Singleton<PlayerEquipMgr>.Instance.CurWpn.Type, m_Save.curskin); 
            }      
        }
    }
    public GameObject goLeft, goRight, ExcLeft, ExcRight;

    public List<GameObject> Lefteff = new List<GameObject>();
    public List<GameObject> Righteff = new List<GameObject>();
    public void ChangeSkinEff(WeaponType _type, int _ID)
    {
        CSV.Skin.line skinData = CSV.Skin.getline(_ID);
        HideSkinEff();

        // Bow uses only the right hand, Dagger uses both hands, and OneHandSword uses only the
        // left hand. Any other type just hides the previous effects.
        switch (_type)
        {
            case WeaponType.Bow:
                AddRight(skinData);
                break;
            case WeaponType.Dagger:
                AddRight(skinData);
                AddLeft(skinData);
                break;
            case WeaponType.OneHandSword:
                AddLeft(skinData);
                break;
            default:
                break;
        }
    }
    public void AddLeft(CSV.Skin.line data)
    {
        // Each side loads a main effect and an extra effect. A null load is skipped, and every
        // object that loads is parented to the hero bone at local zero.
        goLeft = ObjLoadManager.LoadSkinEff(data.Left);
        if (goLeft != null)
        {

            goLeft.transform.SetParent(GameUtils.Hero.BoneLeft, true);
            goLeft.transform.localPosition = Vector3.zero;
            goLeft.transform.rotation = new Quaternion(0, 0, 0, 0);
            goLeft.SetActive(true);
            // Spawned objects are added to these lists and never removed; HideSkinEff only
            // deactivates them.
            Lefteff.Add(goLeft);
        }
        ExcLeft = ObjLoadManager.LoadSkinEff(data.ExcLeft);
        if (ExcLeft != null)
        {
            ExcLeft.transform.SetParent(GameUtils.Hero.BoneLeft, true);
            ExcLeft.transform.localPosition = Vector3.zero;
            ExcLeft.transform.rotation = new Quaternion(0, 0, 0, 0);
            ExcLeft.SetActive(true);
            Lefteff.Add(ExcLeft);
        }


    }
    public void AddRight(CSV.Skin.line data)
    {

        goRight = ObjLoadManager.LoadSkinEff(data.Right);

        if (goRight != null)
        {
           
                // The right side keeps the SetParent default and sets localRotation to identity,
                // unlike the left side.
                goRight.transform.SetParent(GameUtils.Hero.BoneRight);
            goRight.transform.localPosition = Vector3.zero;
            goRight.transform.localRotation = Quaternion.identity;  
            goRight.SetActive(true);
            Righteff.Add(goRight);
        }
        ExcRight = ObjLoadManager.LoadSkinEff(data.ExcRight);
        if (ExcRight != null)
        {
            ExcRight.transform.SetParent(GameUtils.Hero.BoneRight);
            ExcRight.transform.localPosition = Vector3.zero;
            ExcRight.transform.localRotation = Quaternion.identity;
            ExcRight.SetActive(true);
            Righteff.Add(ExcRight);
        }
    }


    private SkinAddAttr m_skinData;
    public SkinAddAttr m_sSkinData
    {
        get { return m_skinData; }
    }

    public void SetSkinData(int id)
    {
        SkinAddAttr sk = new SkinAddAttr();
        // The save gives the skin's level, and the SkinInfo row is looked up by that level. A
        // missing row returns early and leaves the previous bonus and totals unchanged.
        var tbSkin = CSV.SkinInfo.getline(m_Save.GetSkinLevel(MathTool.toInt( id)));
        if (tbSkin == null)
        {
            return;
        }

        CSV.MatrixFloat param;  
        param = new CSV.MatrixFloat();
        List<List<float>> list = new List<List<float>>();
        param = tbSkin.Attribute;
        list = param.toList();
        // Each Attribute row is a pair of numbers. Column 0 is cast to AttrType, and column 1 is
        // the amount passed to SetAdd.
        for (int i = 0; i < list.Count; i++)
        {

            sk.SetAdd((AttrType)(int)list[i][0], list[i][1]);

        }

        m_skinData = sk;

        // The player's totals are recomputed after the new bonus replaces the old one, so the
        // change takes effect.
        GameUtils.GetModule<PlayerManager>().m_Strategy.CountLevelAll();
    }

    public void ResetData()
    {
        m_skinData = null;
        GameUtils.GetModule<PlayerManager>().m_Strategy.CountLevelAll();
    }

    /// <summary>
    /// HideSkinEff deactivates every tracked effect object without destroying it.
    /// </summary>
    public void HideSkinEff()
    {
        if (Lefteff.Count > 0)
        {
            for (int i = 0; i < Lefteff.Count; i++)
            {
                Lefteff[i].SetActive(false);
            }
        }

        if (Righteff.Count > 0)
        {
            for (int i = 0; i < Righteff.Count; i++)
            {
                Righteff[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Sets the current skin to 0 and saves, but only if Init has loaded a save.
    /// </summary>
    public void ReCurskin()
    {
        if (m_Save != null)
        {
            m_Save.curskin = 0;
            m_Save.Save();
        }
    }
}
