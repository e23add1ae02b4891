// Battle, the rest: jump and facing, tower rooms, tutorial death. The hero's templates hold no jump:
// the jump and facing tests run those actions in an FSM of their own beside his template FSMs.
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

public class BattlebTests : GameTest
{
    /// <summary>A new player's way into the first tutorial room: the intro skipped, the title's enter button.</summary>
    static void ToGuide1()
    {
        Boot(3f);
        FairyGUI.UITree.Click("FullScreenSkip/btn");
        EngineLoop.RunFor(4f);
        Assert.True(FairyGUI.UITree.Click("InitialScreen/EnterBtn"));
        EngineLoop.RunFor(5f);
        Assert.Equal("Guide1", GameUtils.Scene.MapName);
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

    /// <summary>A new FSM of that name on the object runs these states from the first.</summary>
    static Fsm Run(GameObject go, string name, params FsmState[] states)
    {
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.Fsm = new Fsm { Name = name, States = states };
        fsm.Fsm.Start();
        EngineLoop.Step(1);
        return fsm.Fsm;
    }

    // in the tutorial: no chapter is chosen yet (no map key Diff), the hero dies to a wave enemy; DeadUI shows and
    // its revive button brings the hero back, free and outside any run: each time, and the first chapter run's free
    // revive is left for that run
    [Fact]
    public void DeathInTheTutorialShowsDeadUiAndReviveIsFree()
    {
        ToGuide1();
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

    // the hero's jump: PlayerJump lifts the model, PlayerJumpEnd waits for the landing
    [Fact]
    public void JumpLiftsTheHeroAndLandsIt()
    {
        ToGuide1();
        Player hero = GameUtils.Hero;
        float ground = hero.avatar.skel.transform.localPosition.y;
        Fsm fsm = Run(hero.gameObject, "jump",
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

    // RoleJump (a role's scripted hop): the "Up" state moves the owner by exactly jumpHigh, the "Down" state back
    [Fact]
    public void RoleJumpMovesByItsHeightAndBack()
    {
        ToGuide1();
        Transform hero = GameUtils.Hero.transform;
        float y = hero.localPosition.y;
        Fsm fsm = Run(hero.gameObject, "jump",
            State("up", new FsmStateAction[] { new RoleJump { jumpType = JumpType.Up, jumpHigh = 0.5f, jumpSpeed = 10f, finishEvent = FsmEvent.GetFsmEvent("Down") } }, "Down:down"),
            State("down", new FsmStateAction[] { new RoleJump { jumpType = JumpType.Down, jumpHigh = 0.5f, jumpSpeed = 10f, finishEvent = FsmEvent.GetFsmEvent("Land") } }, "Land:stand"),
            State("stand", new FsmStateAction[0]));
        EngineLoop.RunUntil(() => fsm.ActiveStateName != "up", 120);
        Assert.Equal(0.5f, Mathf.Abs(hero.localPosition.y - y), 3);
        EngineLoop.RunUntil(() => fsm.ActiveStateName == "stand", 120);
        Assert.Equal(y, hero.localPosition.y, 3);
    }

    // facing: SetAvatarDirection turns the hero's model; "reverse" turns away only when facing that way; a role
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
        Run(hero.gameObject, "turn", State("turn", new FsmStateAction[] { new SetAvatarDirection { setDirectionValue = new FsmEnum { Value = to }, isReverse = reverse } }));
        Assert.Equal(expected, hero.avatar.faceDirection);
    }

    // tower: TowerSys builds a floor's room with TowerMapGenerator: last digit BossLevel (0): boss; from EliteBegin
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
