/// <summary>
/// 属性类型
/// </summary>
public enum AttrType
{
    /// <summary>
    /// Values run from Str 0 across each row in order, so Shield is 31 and Max is 32.
    /// </summary>
    Str,  Agi,  Sta,    Elem,  Hp,          Mp,
    Atk,  Def,  Acc,    Dod,   ElemAdd,     AtkSpd,
    Cthr, Cthd, MoSpd,  HpRes, MpRes,       CodAc,
    FirAtk,IceAtk, PoiAtk, EleAtk, LigAtk, DarAtk,
    FirDef,IceDef, PoiDef, EleDef, LigDef, DarDef,
    Weight,Shield,Max,
}
