/*
 * Drives whole game sessions through the Play and Arrange helpers to check each player skill and
 * bag item. Each test starts a game, places the player and enemies on chosen cells, issues presses
 * and clicks, then checks the rendered screen text and the live objects. Skill ids index
 * SKILL_manager's list. Bag items go into UiManager's four slots, which space_skill_num reports as
 * skill ids, with -1 for an empty slot. Energy starts at 7 in a new game, so a cost shows as the
 * 'energy:' line dropping. A destroyed Unity object compares equal to null, which is how kills and
 * pickups are checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
    /// <summary>
    /// Looks a skill up by its position in the manager's list. The ids the tests use (0 gun, 1
    /// door, 2 push and so on) are those positions, so reordering the list changes every test.
    /// </summary>
    static skill_obj Skill(int id) { return SKILL_manager.skill_instance.skill_list[id]; }

    /// <summary>A new game with no enemies and the player on plain floor with floor all round, as far as can be.</summary>
    static void Begin()
    {
        Play.Start();
        Play.Do("press begin");
        // Clearing the enemies after begin keeps the following turns free of attacks, so only the
        // skill under test changes energy or position.
        Arrange.NoEnemies();
    }

    /// <summary>Puts a bag skill in the bag, as get does, and uses it towards a cell from its slot.</summary>
    static string UseFromBag(int id, int cell)
    {
        // skill_times_add puts the item into the bag and must return true, or the slot lookup
        // below would miss.
        Assert.True(Skill(id).skill_times_add());
        // Slot buttons count from 1 and the array from 0. For id 6 in the first slot, IndexOf
        // gives 0 and the button is slot1. An id that is not in the bag gives -1, which becomes
        // slot0.
        int slot = System.Array.IndexOf(UiManager.UiManager_instance.space_skill_num, id) + 1;
        // Opens the bag, picks the slot, then clicks the target cell's screen position. The screen
        // after the last step is returned so callers can check messages.
        return Play.Do("press bag", "press slot" + slot, Screen.Click(Arrange.Cave.get_position_by_id(cell)));
    }

    [Fact]
    public void GunKillsAnEnemyTwoCellsAwayForOneEnergyAndRefusesWithNone()
    {
        Begin();
        // FloorLine gives three cells a, b and c in a row along face, so c is two cells from a.
        var line = Arrange.FloorLine();
        Arrange.Teleport(line.a);
        // Enemy kind 0 on c, facing along the line, away from the player on a.
        var enemy = Arrange.Place(0, line.c, line.face);
        string screen = Play.Do("press fire");
        Assert.Contains("*", screen);                                  // the target mark on the enemy's cell
        screen = Play.Do(Screen.Click(enemy.transform.position));
        // The shot costs one energy: 7 at the start, 6 after.
        Assert.Contains("energy: 6", screen);
        Assert.True(enemy == null);
        // The dead enemy's cell should now hold a corpse and a resource_ item.
        var left = Arrange.On(Arrange.Cave.get_position_by_id(line.c));
        Assert.Contains("corpse", left);
        Assert.Contains(left, n => n.StartsWith("resource_"));

        var other = Arrange.Place(0, line.b, line.face);
        // With energy at 0, the same press and click must show the refusal message and leave the
        // second enemy, one cell away, alive.
        Arrange.Player.power = 0;
        screen = Play.Do("press fire", Screen.Click(other.transform.position));
        Assert.Contains("能量不足！", screen);
        Assert.False(other == null);
    }

    [Fact]
    public void DoorJumpsTwoCellsForTwoEnergyAndRefusesUnderTwo()
    {
        Begin();
        // A start cell with floor one and two cells away along some face, chosen by Line's
        // predicate over the three cells.
        Arrange.Teleport(Arrange.Line((a, b, c) => Arrange.Floor(a) && Arrange.Floor(c)).a);
        var start = Arrange.Player.map_id;
        Play.Do("press door");
        // select_list holds the offered targets. Each has x and y as the screen position and z as
        // the face.
        var target = Arrange.Player.select_list[0];
        int face = (int)target.z;
        string screen = Play.Do(Screen.Click(new Vector3(target.x, target.y, 0)));
        // The door jump costs two energy: 7 drops to 5.
        Assert.Contains("energy: 5", screen);
        // The expected cell is two steps along face from start, found by applying
        // get_map_id_by_face twice.
        Assert.Equal(Arrange.Cave.get_map_id_by_face(Arrange.Cave.get_map_id_by_face(start, face), face), Arrange.Player.map_id);

        // One energy is below the cost, so the player must stay on start.
        Arrange.Player.power = 1;
        start = Arrange.Player.map_id;
        Play.Do("press door");
        target = Arrange.Player.select_list[0];
        Assert.Contains("能量不足！", Play.Do(Screen.Click(new Vector3(target.x, target.y, 0))));
        Assert.Equal(start, Arrange.Player.map_id);
    }

    [Fact]
    public void PushMovesAStunnedEnemyAndRefusesWhenBlocked()
    {
        Begin();
        var line = Arrange.FloorLine();
        Arrange.Teleport(line.a);
        var enemy = Arrange.Place(0, line.b, line.face);
        // Push is offered only against a stunned enemy beside the player.
        enemy.stun();
        string screen = Play.Do("press push", Screen.Click(enemy.transform.position));
        Assert.Contains("推！", screen);
        // The enemy moves from b to c, and the player follows into b.
        Assert.Equal(line.c, enemy.map_id);
        Assert.Equal(line.b, Arrange.Player.map_id);

        // a wall or someone behind: refused
        Arrange.Place(0, Arrange.Cave.get_map_id_by_face(line.c, line.face), line.face);
        screen = Play.Do("press push", Screen.Click(enemy.transform.position));
        // On a refusal the enemy stays on c.
        Assert.Contains("有障碍物，无法推！", screen);
        Assert.Equal(line.c, enemy.map_id);
    }

    [Fact]
    public void PushingACorpseIntoWaterMakesItVanish()
    {
        Begin();
        var line = Arrange.Line((a, b, c) => Arrange.Floor(a) && Arrange.Floor(b) && Cells.With("water").Contains(c));
        Arrange.Teleport(line.a);
        // Makes a corpse from the die_enemy prefab of enemy kind 0 and sets its map_id to b, the
        // cell it stands on.
        var corpse = Object.Instantiate(Arrange.Cave.enemy_obj[0].GetComponent<Enemy>().die_enemy, Arrange.Cave.get_position_by_id(line.b), Quaternion.identity);
        corpse.GetComponent<die_enemy>().map_id = line.b;
        Play.Do("press push", Screen.Click(corpse.transform.position));
        Assert.True(corpse == null);
    }

    [Fact]
    public void ThingsUnderThePlayerShowGetTakesThemPrevAndNextBrowseAFullBagRefuses()
    {
        Begin();
        int here = Arrange.Player.map_id;
        // Generates three resources of kind 1 on the player's own cell.
        for (int i = 0; i < 3; i++) Arrange.Cave.resource_generate1(1, here);
        // A skip passes a turn, after which the thing box shows what lies under the player.
        string screen = Play.Do("press skip");
        var first = UiManager.UiManager_instance.thing_obj;
        Assert.Contains("thing_box: " + first.GetComponent<SpriteRenderer>().sprite.name, screen);
        // next moves to another item, and prev returns to the very same object.
        Play.Do("press thing_next");
        Assert.NotSame(first, UiManager.UiManager_instance.thing_obj);
        Play.Do("press thing_prev");
        Assert.Same(first, UiManager.UiManager_instance.thing_obj);

        Play.Do("press get");
        // get destroys the picked object and fills one bag slot.
        Assert.True(first == null);
        Assert.Equal(1, UiManager.UiManager_instance.space_skill_num.Count(n => n >= 0));
        Play.Do("press get", "press get");
        Assert.Equal(3, UiManager.UiManager_instance.space_skill_num.Count(n => n >= 0));
        // After all three are taken, the thing box shows empty.
        Assert.Contains("thing_box: empty", Engine.Render());

        Skill(4).skill_times_add();                    // the bag is full now
        Arrange.Cave.resource_generate1(1, here);
        Play.Do("press skip");
        Assert.Contains("背包满！", Play.Do("press get"));
        // A refused get leaves the item on the floor.
        Assert.NotNull(UiManager.UiManager_instance.thing_obj);
    }

    [Fact]
    public void ATreasureBoxGivesAnItemOrPoisons()
    {
        int items = 0, poisoned = 0;
        // Each of the six seeds gives its own cave and box outcome. The test needs at least one
        // item and at least one poisoning among them, so it depends on these seeds.
        for (int seed = 1; seed <= 6; seed++)
        {
            Play.Start(seed: seed);
            Play.Do("press begin");
            Arrange.NoEnemies();
            Arrange.Teleport(Cells.With("resource_box").First());
            string screen = Play.Do("press skip");
            Assert.Contains("thing_box: $", screen);
            Assert.Contains("宝藏箱子！", screen);
            screen = Play.Do("press get");
            // Either way, the box is gone from the player's cell.
            Assert.DoesNotContain(Arrange.Player.map_id, Cells.With("resource_box"));
            if (Arrange.Player.poisoning_turn > 0) poisoned++;
            else { items++; Assert.Contains(Arrange.On(Arrange.Player.transform.position), n => n.StartsWith("resource_") && n != "resource_box"); }
        }
        Assert.True(items > 0 && poisoned > 0);
    }

    [Fact]
    public void TrapsFromTheBagActOnTheEnemyThatStepsOnThem()
    {
        foreach (int id in new[] { 3, 10, 11 })        // fire, death, stun
        {
            Begin();
            var line = Arrange.FloorLine();
            Arrange.Teleport(line.a);
            // The trap is laid on b, between the player on a and the enemy on c.
            UseFromBag(id, line.b);
            var enemy = Arrange.Place(0, line.c, line.face);   // looking away
            enemy.start_map_id = line.b;                         // and going back over the trap
            enemy.go_start = true;
            // Two turns let the enemy walk from c back onto b.
            Play.Do("press skip", "press skip");
            var left = Arrange.On(Arrange.Cave.get_position_by_id(line.b));
            // The stun trap leaves the enemy alive but stunned.
            if (id == 11) Assert.True(enemy.time_stun > 0);
            else
            {
                Assert.True(enemy == null);
                Assert.Equal(id == 10, left.Contains("corpse"));   // fire leaves no corpse
            }
        }
    }

    [Fact]
    public void ScrollsAndPotionsFromTheBag()
    {
        Begin();
        int face = Arrange.FreeFace();
        // Scroll and potion items offer only free neighbours, so a free neighbour is the click
        // target.
        int cell = Arrange.Cave.get_map_id_by_face(Arrange.Player.map_id, face);

        UseFromBag(4, cell);                                   // stealth
        // Stealth and unrivalled each last three turns.
        Assert.Equal(3, Arrange.Player.stealth_turn);
        UseFromBag(6, cell);                                   // unrivalled
        Assert.Equal(3, Arrange.Player.unrivalled_turn);
        Assert.Contains("无效果！", UseFromBag(5, cell));       // antidote, not poisoned
        Arrange.Player.poisoning(3);
        UseFromBag(5, cell);
        Assert.Equal(0, Arrange.Player.poisoning_turn);
        UseFromBag(9, cell);                                   // energy potion at 7
        // At 7 energy the potion leaves 7. From 5 it gives 6.
        Assert.Equal(7, Arrange.Player.power);
        Arrange.Player.power = 5;
        UseFromBag(9, cell);
        Assert.Equal(6, Arrange.Player.power);
        // Each used item has left its slot, so all four slots are -1 again.
        Assert.All(UiManager.UiManager_instance.space_skill_num, n => Assert.Equal(-1, n));
    }

    [Fact]
    public void UnrivalledSurvivesAnAttack()
    {
        Begin();
        int face = Arrange.FreeFace();
        UseFromBag(6, Arrange.Cave.get_map_id_by_face(Arrange.Player.map_id, face));
        // (face + 3) % 6 is the opposite face, so the enemy on the neighbour cell looks back at
        // the player. For face 1 it faces 4.
        var enemy = Arrange.Place(0, Arrange.Cave.get_map_id_by_face(Arrange.Player.map_id, face), (face + 3) % 6);
        Assert.True(enemy.is_attack);
        Play.Do("press skip");
        // The enemy has is_attack set, yet the game is still running after its turn.
        Assert.False(Arrange.Game.Stop);
    }

    [Fact]
    public void FuryKillsTheEnemyBesideAndFlyLandsTwoCellsAway()
    {
        Begin();
        var line = Arrange.FloorLine();
        Arrange.Teleport(line.a);
        var enemy = Arrange.Place(0, line.b, line.face);
        // Fury is aimed at b, the enemy beside the player, and the kill happens on the following
        // skip.
        UseFromBag(7, line.b);
        Play.Do("press skip");
        Assert.True(enemy == null);

        // update_map_id_by_die is called for b, the cell of the fury kill, before flying over it.
        Arrange.Cave.update_map_id_by_die(line.b);
        UseFromBag(8, line.c);
        // Fly lands the player on c, two cells along the line.
        Assert.Equal(line.c, Arrange.Player.map_id);
    }

    [Fact]
    public void APickedBagSkillIsDroppedByGet()
    {
        Begin();
        foreach (var (id, item) in new[] { (8, "resource_fly"), (10, "resource_die"), (11, "resource_stun") })
        {
            // For each item: put it in slot 1, pick it, then get drops it on the player's cell and
            // empties the first slot.
            Skill(id).skill_times_add();
            Play.Do("press bag", "press slot1");
            string screen = Play.Do("press get");
            Assert.Contains("丢下！", screen);
            Assert.Contains(item, Arrange.On(Arrange.Player.transform.position));
            Assert.Equal(-1, UiManager.UiManager_instance.space_skill_num[0]);
        }
    }

    [Fact]
    public void EachSkillOffersItsDirections()
    {
        Begin();
        var line = Arrange.FloorLine();
        Arrange.Teleport(line.a);
        // An enemy two cells away is in gun range but not beside the player.
        var far = Arrange.Place(0, line.c, line.face);
        // attack_range fills face_select with one Vector3 per face, using (-1, -1, -1) for a face
        // that is not offered. The local function returns the offered faces among 0 to 5.
        int[] Offered(int id) { Skill(id).attack_range(); return Enumerable.Range(0, 6).Where(f => Skill(id).face_select[f] != new Vector3(-1, -1, -1)).ToArray(); }

        Assert.Equal(new[] { line.face }, Offered(0));                             // gun: an enemy within two
        Assert.Empty(Offered(2));                                                   // push: nothing stunned beside
        Assert.Empty(Offered(7));                                                   // fury: no one beside
        // Beside moves the enemy next to the player on line.face, and the stun makes it a push
        // target.
        Arrange.Beside(far, line.face);
        far.stun();
        Assert.Equal(new[] { line.face }, Offered(2));
        Assert.Equal(new[] { line.face }, Offered(7));
        Assert.DoesNotContain(line.face, Offered(4));                              // scrolls: free neighbours only
        Assert.Contains(line.face, Offered(1));                                    // door: floor two away
    }

    [Fact]
    public void BoxSpacingFillsTheFirstFreeSlot()
    {
        Begin();
        var ui = UiManager.UiManager_instance;
        // box_spacing returns true when it finds a free slot for the skill.
        Assert.True(ui.box_spacing(Skill(4)));
        Assert.True(ui.box_spacing(Skill(5)));
        // Clearing slot 0 frees it, so skill 6 takes slot 0 ahead of the empty slots 2 and 3.
        ui.box_space_clear(0);
        Assert.True(ui.box_spacing(Skill(6)));
        Assert.Equal(new[] { 6, 5, -1, -1 }, ui.space_skill_num);
        // The slot's sprite follows the skill placed in it.
        Assert.Equal("unrivalled", ui.skill_space[0].sprite.name);
        ui.box_spacing(Skill(7));
        ui.box_spacing(Skill(8));
        // The slots now hold 6, 5, 7 and 8, so skill 9 is refused.
        Assert.False(ui.box_spacing(Skill(9)));
    }
}
