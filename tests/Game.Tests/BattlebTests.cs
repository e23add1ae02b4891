// Battle, the rest of J43-J46, J50, J51: jump and facing, skills from BattleUI's buttons, tower rooms,
// tutorial death, room chests. FSM templates are assets (none are written): a test gives an FSM the template's states.
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class BattlebTests : GameTest
{
    /// <summary>A new player's way into the first tutorial room: the intro skipped, the title's enter button.</summary>
    static MapScene ToGuide1()
    {
        Boot(3f);
        FairyGUI.UITree.Click("FullScreenSkip/btn");
        EngineLoop.RunFor(4f);
        Assert.True(FairyGUI.UITree.Click("InitialScreen/EnterBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal("Guide1", GameUtils.Scene.MapName);
        return GameUtils.Scene;
    }

    /// <summary>A state running the actions, with transitions "event:state".</summary>
    static FsmState State(string name, FsmStateAction[] actions, params string[] transitions)
    {
        return new FsmState
        {
            Name = name,
            Actions = actions,
            Transitions = transitions.Select(t => new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(t.Split(':')[0]), ToState = t.Split(':')[1] }).ToArray()
        };
    }

    /// <summary>The object's FSM of that name (added if absent) runs these states from the first.</summary>
    static Fsm Run(GameObject go, string name, params FsmState[] states)
    {
        PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(go, name) ?? go.AddComponent<PlayMakerFSM>();
        fsm.Fsm = new Fsm { Name = name, States = states };
        fsm.Fsm.Start();
        EngineLoop.Step(1);
        return fsm.Fsm;
    }

    static Monster[] Active() => Object.FindObjectsOfType<Monster>().ToArray();

    // J50 in the tutorial: no chapter is chosen yet (no map key Diff), the hero dies to a wave enemy; DeadUI shows and
    // its revive button brings the hero back, free and outside any run: each time, and the first chapter run's free
    // revive is left for that run
    [Fact]
    public void DeathInTheTutorialShowsDeadUiAndReviveIsFree()
    {
        MapScene scene = ToGuide1();
        Run(scene.gameObject, "main", State("wave1", new FsmStateAction[] { new EnemyWaveSpawn { wave = 1 } }));
        Player hero = GameUtils.Hero;
        int diamonds = GameUtils.GetCurrency(AssetType.DIAMOND);
        for (int i = 0; i < 2; i++)
        {
            MonstersTests.DieToMonsters(hero);
            Assert.True(FairyGUI.UITree.Click("NormalLayer/DeadUI/diReviveBtn"), FairyGUI.UITree.Dump());
            EngineLoop.RunFor(2f);
            Assert.False(hero.isDeads);
            Assert.Equal(hero.GetCurAttr().MaxHp, hero.GetCurAttr().Hp);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain("DeadUI", FairyGUI.UITree.Dump());
        }
        Assert.Equal(diamonds, GameUtils.GetCurrency(AssetType.DIAMOND));
        Assert.Equal(0, Singleton<SaveManager>.Instance.GetMapData<int>(SaveManager.MapSaveKey.ReviveNum));
    }

    // J45: the hero's jump as its main FSM runs it: PlayerJump lifts the model, PlayerJumpEnd waits for the landing
    [Fact]
    public void JumpLiftsTheHeroAndLandsIt()
    {
        ToGuide1();
        Player hero = GameUtils.Hero;
        float ground = hero.avatar.skel.transform.localPosition.y;
        Fsm fsm = Run(hero.gameObject, "main",
            State("jump", new FsmStateAction[] { new PlayerJump { jumpVelocity = 10f, gavityDelta = 20f, finishEvent = FsmEvent.GetFsmEvent("Fall") } }, "Fall:fall"),
            State("fall", new FsmStateAction[] { new PlayerJumpEnd { finishEvent = FsmEvent.GetFsmEvent("Land") } }, "Land:stand"),
            State("stand", new FsmStateAction[0]));
        EngineLoop.RunFor(0.25f);
        Assert.Equal("jump", fsm.ActiveStateName);
        Assert.True(hero.CurJumpHeight > 1f);
        Assert.True(hero.avatar.skel.transform.localPosition.y > ground + 1f);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("fall", fsm.ActiveStateName);
        EngineLoop.RunFor(0.5f);
        Assert.Equal("stand", fsm.ActiveStateName);
        Assert.Equal(ground, hero.avatar.skel.transform.localPosition.y);
        Assert.True(hero.JumpAttr.nextJump);
    }

    // J45 RoleJump (a role's scripted hop): the "Up" state moves the owner by exactly jumpHigh, the "Down" state back
    [Fact]
    public void RoleJumpMovesByItsHeightAndBack()
    {
        ToGuide1();
        Transform hero = GameUtils.Hero.transform;
        float y = hero.localPosition.y;
        Fsm fsm = Run(hero.gameObject, "main",
            State("up", new FsmStateAction[] { new RoleJump { jumpType = JumpType.Up, jumpHigh = 0.5f, jumpSpeed = 10f, finishEvent = FsmEvent.GetFsmEvent("Down") } }, "Down:down"),
            State("down", new FsmStateAction[] { new RoleJump { jumpType = JumpType.Down, jumpHigh = 0.5f, jumpSpeed = 10f, finishEvent = FsmEvent.GetFsmEvent("Land") } }, "Land:stand"),
            State("stand", new FsmStateAction[0]));
        EngineLoop.RunUntil(() => fsm.ActiveStateName != "up", 120);
        Assert.Equal(0.5f, Mathf.Abs(hero.localPosition.y - y), 3);
        EngineLoop.RunUntil(() => fsm.ActiveStateName == "stand", 120);
        Assert.Equal(y, hero.localPosition.y, 3);
    }

    // J45 facing: SetAvatarDirection turns the hero's model; "reverse" turns away only when facing that way; a role
    // that may not turn (IsTurn false) keeps its facing
    [Theory]
    [InlineData(FaceDirection.RIGHT, FaceDirection.LEFT, false, true, FaceDirection.LEFT)]
    [InlineData(FaceDirection.LEFT, FaceDirection.LEFT, true, true, FaceDirection.RIGHT)]
    [InlineData(FaceDirection.RIGHT, FaceDirection.LEFT, true, true, FaceDirection.RIGHT)]
    [InlineData(FaceDirection.RIGHT, FaceDirection.LEFT, false, false, FaceDirection.RIGHT)]
    public void SetAvatarDirectionTurnsTheHero(FaceDirection from, FaceDirection to, bool reverse, bool canTurn, FaceDirection expected)
    {
        ToGuide1();
        Player hero = GameUtils.Hero;
        hero.avatar.skel.Skeleton.FlipX = from == FaceDirection.LEFT;
        hero.IsTurn = canTurn;
        Run(hero.gameObject, "main", State("turn", new FsmStateAction[] { new SetAvatarDirection { setDirectionValue = new FsmEnum { Value = to }, isReverse = reverse } }));
        Assert.Equal(expected, hero.avatar.faceDirection);
    }

    // J46: BattleUI's attack button while the hero's main FSM takes skills (GetPlayerSkill): the weapon's skill 10001
    // goes to the "skill" FSM (SkillId, "useSkill"), "SkillIn" to the main FSM, and EventUseSkillAction uses it (cooldown)
    [Fact]
    public void AttackButtonCastsTheWeaponSkillThroughTheHerosFsms()
    {
        ToGuide1();
        Player hero = GameUtils.Hero;
        Fsm main = Run(hero.gameObject, "main",
            State("stand", new FsmStateAction[] { new GetPlayerSkill() }, "SkillIn:skill"),
            State("skill", new FsmStateAction[0]));
        Fsm skill = Run(hero.gameObject, "skill",
            State("idle", new FsmStateAction[0], "useSkill:use"),
            State("use", new FsmStateAction[] { new EventUseSkillAction() }));
        Assert.True(FairyGUI.UITree.Click("NormalLayer/BattleUI/attckBtn0"));
        EngineLoop.Step(2);
        Assert.Equal(10001, skill.GetFsmInt("SkillId").Value);
        Assert.Equal("use", skill.ActiveStateName);
        Assert.Equal("skill", main.ActiveStateName);
        Perk.SkillInfo info = GameUtils.GetModule<PerkManager>().GetSkillInfo(10001);
        Assert.True(info.CurCd > 0f);
    }

    // J46 activated skill (10011 in slot 1, from the new player's talent): the skill button spends its MP and turns it
    // on; a second press turns it off and starts the cooldown, during which a press does nothing
    [Fact]
    public void SkillButtonTogglesTheActivatedSkill()
    {
        ToGuide1();
        Player hero = GameUtils.Hero;
        Run(hero.gameObject, "main", State("stand", new FsmStateAction[] { new GetPlayerSkill() }));
        Perk.SkillInfo info = GameUtils.GetModule<PerkManager>().GetInstallSkillInfo(1);
        Assert.Equal(10011, info.Id);
        float mp = hero.GetCurAttr().Mp;
        Assert.True(FairyGUI.UITree.Click("NormalLayer/BattleUI/skillBtn1"));
        EngineLoop.Step(2);
        Assert.True(info.isInUse);
        Assert.InRange(mp - hero.GetCurAttr().Mp, 9.5f, 10f); // 10 spent, a little regained since
        EngineLoop.RunFor(1f);
        FairyGUI.UITree.Click("NormalLayer/BattleUI/skillBtn1");
        EngineLoop.Step(2);
        Assert.False(info.isInUse);
        Assert.True(info.CurCd > 0f);
        EngineLoop.RunFor(1f);
        FairyGUI.UITree.Click("NormalLayer/BattleUI/skillBtn1");
        EngineLoop.Step(2);
        Assert.False(info.isInUse);
    }

    // J43 tower: TowerSys builds a floor's room with TowerMapGenerator: last digit BossLevel (0): boss; from EliteBegin
    // (3) a last digit in EliteLevel (5): elite; else battle; the map from the row's library (11: tower maps)
    [Theory]
    [InlineData(1, NodeEnum.Battle)]
    [InlineData(5, NodeEnum.Elite)]
    [InlineData(9, NodeEnum.Battle)]
    [InlineData(10, NodeEnum.Boss)]
    public void TowerFloorRoomTypeFollowsTheFloorNumber(int floor, NodeEnum type)
    {
        Boot();
        TowerSys tower = Singleton<TowerSys>.Instance;
        tower.RefreshMapData(CSV.TowerInfo.getline(floor));
        Assert.Equal(type, tower.m_curRoom.NodeType);
        Assert.Equal(floor, tower.m_curRoom.Layer);
        Assert.Contains(tower.m_curRoom.MapId, GenericDataHolder.MapLibDic[11]);
    }
}
