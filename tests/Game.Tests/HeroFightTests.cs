// The hero fights: his FSMs from the templates, driven by the joystick and the attack and skill buttons.
using System.Linq;
using FairyGUI;
using UnityEngine;
using Xunit;

public class HeroFightTests : GameTest
{
    /// <summary>The player walks the hero to a point by holding the joystick towards it (screen y points down).</summary>
    internal static void WalkTo(Vector3 target)
    {
        Player hero = GameUtils.Hero;
        Vector2 way = target - hero.transform.position;
        Assert.True(UITree.Drag("BattleUI/joyStick", new Vector2(way.x, -way.y).normalized * 100f, way.magnitude / hero.CurAttr(AttrType.MoSpd)));
        EngineLoop.RunFor(0.2f);
    }

    /// <summary>The hero walks up to the monster and attacks until it dies.</summary>
    internal static void Kill(Monster monster)
    {
        for (int i = 0; i < 10 && !monster.isDeads; i++)
        {
            WalkTo(monster.transform.position + new Vector3(1f, 0f, 0f));
            Assert.True(UITree.Click("BattleUI/attckBtn0"));
            EngineLoop.RunFor(1f);
        }
        EngineLoop.RunFor(2.5f);
    }

    [Fact]
    public void JoystickWalksAndTurnsTheHero()
    {
        BattleTests.EnterChapter();
        Player hero = GameUtils.Hero;
        Vector3 start = hero.transform.position;
        Assert.True(hero.avatar.skel.Skeleton.FlipX);
        Assert.True(UITree.Drag("BattleUI/joyStick", new Vector2(-100f, 0f), 1f));
        Assert.InRange(start.x - hero.transform.position.x, hero.CurAttr(AttrType.MoSpd) * 0.8f, hero.CurAttr(AttrType.MoSpd) * 1.2f);
        Assert.False(hero.avatar.skel.Skeleton.FlipX);
        Vector3 stop = hero.transform.position;
        EngineLoop.RunFor(0.5f);
        Assert.Equal(stop, hero.transform.position);
    }

    /// <summary>The attack button next to a monster: the game's damage code lowers its HP until it dies and leaves the room.</summary>
    [Fact]
    public void AttackButtonKillsTheMonsterNearby()
    {
        BattleTests.EnterChapter();
        Monster monster = Singleton<EnemyMgr>.Instance.CurMonstersInfo[0];
        float hp = monster.GetCurAttr().Hp;
        WalkTo(monster.transform.position + new Vector3(1f, 0f, 0f));
        Assert.True(UITree.Click("BattleUI/attckBtn0"));
        EngineLoop.RunFor(1f);
        Assert.True(monster.GetCurAttr().Hp < hp);
        Kill(monster);
        Assert.DoesNotContain(monster, Singleton<EnemyMgr>.Instance.CurMonstersInfo);
    }

    /// <summary>The skill button casts the installed skill 10011 (activated): MP spent; pressed again it ends and starts its cooldown.</summary>
    [Fact]
    public void SkillButtonSpendsMpAndStartsCooldown()
    {
        BattleTests.EnterChapter();
        Player hero = GameUtils.Hero;
        Perk.SkillInfo skill = GameUtils.GetModule<PerkManager>().GetSkillInfo(10011);
        float mp = hero.GetCurAttr().Mp;
        Assert.True(UITree.Click("BattleUI/skillBtn1"));
        EngineLoop.RunFor(0.1f);
        Assert.InRange(mp - hero.GetCurAttr().Mp, 9.8f, 10f);
        Click("BattleUI/skillBtn1");
        Assert.True(skill.CurCd > 0);
        Assert.False(skill.CastSkill());
    }

    /// <summary>Every monster of the entry room killed, the hero walks into a door and is led to the next room.</summary>
    [Fact]
    public void ClearedRoomsDoorLeadsToTheNextRoom()
    {
        RoomManager rm = BattleTests.EnterChapter();
        NodeData entry = rm.CurRoom;
        foreach (Monster monster in Singleton<EnemyMgr>.Instance.CurMonstersInfo.ToArray())
            Kill(monster);
        Assert.Equal(0, Singleton<EnemyMgr>.Instance.GetMonsterNum());
        WalkTo(GameObject.Find("Door" + entry.Doors[0] + "/EnterPos").transform.position);
        EngineLoop.RunFor(5f);
        Assert.Same(rm.GetRoomByDoor(entry, entry.Doors[0]), rm.CurRoom);
    }

    /// <summary>Settings -> return -> yes in a chapter: the hero's exit jump ends and the run ends in the camp.</summary>
    [Fact]
    public void SettingsReturnEndsInTheCamp()
    {
        BattleTests.EnterChapter();
        Click("BattleUI/settingBtn");
        Click("SettingUI/returnBtn");
        Click("ConfirmBox/yesBtn");
        EngineLoop.RunFor(6f);
        Assert.False(GameUtils.InBattle);
        Assert.Equal("Camp", GameUtils.GetModule<RoomManager>().GameScene.name);
    }
}
