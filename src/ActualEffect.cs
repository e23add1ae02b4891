/*
 * Pairs a trigger effect with its argument array, and pairs a weapon trigger condition with its
 * arguments; ActualEffect compares equal by effect type alone.
 */
using System;
using UnityEngine;

public class ActualEffect : IEquatable<ActualEffect>
{
    public TrigEffect Effect;
    public object[] Agrs;
    public ActualEffect(TrigEffect _effect,params object[] _args)
    {
        Effect = _effect;
        Agrs = _args;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        ActualEffect orderObj = obj as ActualEffect;
        if (orderObj == null)
            return false;
        else
            return Equals(orderObj);
    }

    public override int GetHashCode() 
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Arguments are ignored: two instances with the same Effect.EffectType but different Agrs are
    /// equal, so list searches match by effect type.
    /// </summary>
    public bool Equals(ActualEffect e)
    {
        if (e == null)
            return false;
        return this.Effect.EffectType.Equals(e.Effect.EffectType);
    }
}

public struct TrigArg
{
    public WpnTrigCon Con;
    public object[] Args;
    public TrigArg(WpnTrigCon _con, params object[] _args)
    {
        Con = _con;
        Args = _args;
    }
}
