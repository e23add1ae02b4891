/*
 * An attack skill whose damage bonus, damage rate and cooldown come from the skill table row for
 * its id, loaded once on first use.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Config/DynamicAttackSkill")]
public class DynamicAttackSkill : AttackSkill
{
    int _damageAdd;
    float _damageRate;
    private bool isInit;
    private AddBuffInfo[] _buffs;

    public int DamageAdd { get { Initial(); return _damageAdd; } private set { _damageAdd = value; } }
    public float DamageRate { get { Initial(); return _damageRate; } private set { _damageRate = value; } }

    public void Initial()
    {
        // Reading DamageAdd or DamageRate runs this load, which also overwrites the asset's cd
        // with the table's value.
        if (isInit)
            return;
        isInit = true;
        var t_skillData = CSV.Skills.getline(StringTool.toString(id));
        DamageAdd = (int)t_skillData.damageAdd;
        // Only the first entry of damageRate is used.
        DamageRate = t_skillData.damageRate[0];
        cd = (float)t_skillData.cd;
    }
}
