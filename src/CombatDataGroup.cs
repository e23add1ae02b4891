/*
 * Builds trigger conditions and their effects from one WpnTalent row. A TrigData reads the
 * Con{n}_* columns for condition n, then creates one TrigEffect for each index listed in
 * Con{n}_Eff, and each effect reads that same row's Eff{k}_* columns.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CSV;

public class TrigData
{
    public int Id;
    public string ConAgr;
    public List<TrigEffect> Effects;
    public float Rate;
    public bool Triggered;

    public TrigData(string _id, int _index)
    {
        this.Id = WpnTalent.Instance().getintById(_id, string.Format("Con{0}_ID", _index));
        this.Rate = WpnTalent.Instance().getfloatById(_id, string.Format("Con{0}_Rate", _index));
        //条件参数 默认0
        this.ConAgr = WpnTalent.Instance().getstringById(_id, string.Format("Con{0}_Arg", _index));
        this.Effects = new List<TrigEffect>();
        // Each entry is an effect index into the same row. For example, a Con1_Eff of 2 and 3
        // yields effects read from Eff2_* and Eff3_*.
        CSV.ArrayInt effIDs = WpnTalent.Instance().getArrayIntById(_id, string.Format("Con{0}_Eff", _index));
        for (int i = 0; i < effIDs.Count; i++)
        {
            this.Effects.Add(new TrigEffect(_id, effIDs[i]));
        }

        this.Triggered = false;
    }
}

public struct TrigEffect
{
    public WpnTrigEff EffectType;
    public string EffectArg;

    public TrigEffect(string _id, int _index)
    {
        this.EffectType =
            (WpnTrigEff) WpnTalent.Instance().getintById(_id, string.Format("Eff{0}_ID", _index));
        this.EffectArg = WpnTalent.Instance().getstringById(_id, string.Format("Eff{0}_Arg", _index));
    }
}
