/*
 * Holds the editor-authored settings for one attack skill as a ScriptableObject asset. It groups
 * the per-skill argument blocks (attacks, breaks, released objects, audio, movement, screen
 * effects) that other code reads when the skill runs. Only type is looked up from the skill table
 * at read time.
 */
using UnityEngine;
/// <summary>
/// 攻击技能配置
/// </summary>
[CreateAssetMenu(menuName = "Config/AttackSkill")]
public class AttackSkill : ScriptableObject
{
    public int id;                              //技能id
    /// <summary>
    /// Each read calls CSV.Skills.getline(id) again and casts the row's type to int, and nothing is
    /// cached, so id must already name a row of that table when this is read.
    /// </summary>
    public int type { get { return (int)CSV.Skills.getline(id).type; } }                          //技能类型(读表)
    public float cd;//技能cooldown
    public int ElseSkillId;
    public string name;                         //技能名称
    public int priority;                        //优先级高的技能会先执行 int64 索引0最高，随数组递减
    public int UseWpnType;                      //指定技能执行武器类型0角色1武器, 2元素武器//伊布专用
    public string aniName;                      //技能动画名称
    public SkillSign sign;                      //技能标记
    public AttackArgs[] attacks;                //攻击参数（可以为空）
    public BreakArgs[] breaks;                  //破防参数(可以为空)
    public ReleaseArgs[] releases;              //释放物体参数(可以为空)
    public GameObject target { get; set; }//目标物体(释放物体时的目标，就近选取的物体)
    public HitBreakArgs hitBreak;               //受击破防
    public AudioArgs[] audios;                  //音频参数(可以为空)
    public HpArgs[] hpArgs;                    //连击自动回血
    public TrackPlayerArgs track;               //追踪角色参数(可以为空)
    public BlurArgs blur;                       //截屏模糊
    public FlashArgs flash;                     //闪白
    public EndureArgs[] endure;                   //怪物自身属性屏障设置
    public MoveArgs[] move;                    //攻击时自身行走参数
    public MoveArgs[] repel;                    //攻击中目标自身行走参数
    public GameObject hitEffect;                //击中特效
    public int hpReducePercent;                 //技能额外消耗当前生命值百分比
    public int buff;
    [Header("是否触发天赋")]
    public bool isTriggerTalent;
    [Header("是否触发皮肤额外伤害公式")]
    public bool isTriggerSkin;
    [Header("真实百分比伤害")]
    public float TrueRatioHarm = -1f;
}
