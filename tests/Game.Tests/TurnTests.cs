/*
 * Plays turns of the game loop and checks the enemies' alert states, the player's timed states,
 * terrain effects and the cave layout. Most tests start a game, arrange cells and units, then
 * advance with skip presses, each passing one turn. A few drive Engine directly to inspect the
 * middle of the enemies' turn. The terrain set with fire and ice comes from Arrange.SecondSet.
 * Path finding runs as init, then creat from a goal cell, then get_path_finding_id from a cell,
 * which gives the face to step or -2 when the goal can't be reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TurnTests
{
    [Fact]
    public void EnemiesThatSeeThePlayerAlertTheOthersCloseInAndKill()
    {
        Play.Start();
        Play.Do("press begin");
        var game = Arrange.Game;
        bool alerted = false;
        // The loop runs at most 30 turns and ends early once the game stops.
        for (int turn = 0; turn < 30 && !game.Stop; turn++)
        {
            // Once any enemy is in danger state every enemy must be, and the player just waits.
            if (game.Enemy_list.Any(e => e.danger))
            {
                alerted = true;
                Assert.All(game.Enemy_list, e => Assert.True(e.danger));
                Play.Do("press skip");
                continue;
            }
            // Otherwise the player steps once along the path toward the nearest enemy, found by
            // squared distance. The path map is rebuilt each turn from that enemy's current cell.
            var nearest = game.Enemy_list.OrderBy(e => (e.transform.position - Arrange.Player.transform.position).sqrMagnitude).First();
            Arrange.Cave.init_map_path_finding();
            Arrange.Cave.creat_map_path_finding(nearest.map_id);
            Play.Do(Arrange.Step(Arrange.Cave.get_path_finding_id(Arrange.Player.map_id)));
        }
        Assert.True(alerted);
        Assert.True(game.Stop);
        Assert.Contains("游戏结束", Engine.Render());
        Assert.Contains("[rebegin]", Engine.Render());
        Assert.Contains("!", Engine.Render());            // danger marks
    }

    [Fact]
    public void ACorpseInViewPutsTheEnemiesOnWarn()
    {
        Play.Start();
        Play.Do("press begin");
        // Picks an enemy with at least one cell in view. A corpse dropped on the first of those
        // cells must put every enemy on warn by the next turn.
        var watcher = Arrange.Game.Enemy_list.First(e => e.eyeView.Count > 0);
        Object.Instantiate(watcher.die_enemy, watcher.eyeView[0].transform.position, Quaternion.identity);
        Play.Do("press skip");
        Assert.All(Arrange.Game.Enemy_list, e => Assert.True(e.warn));
        Assert.Contains("?", Engine.Render());
    }

    [Fact]
    public void BumpingAnUnalertedEnemyStunsItForFiveTurns()
    {
        Play.Start();
        Play.Do("press begin");
        var enemy = Arrange.Game.Enemy_list.First(e => !e.danger && !e.warn);
        int face = Arrange.FreeFace();
        Arrange.Beside(enemy, face);
        Vector3 before = Arrange.Player.transform.position;
        // Stepping into the unalerted enemy bumps it instead of moving the player.
        Play.Do(Arrange.Step(face));
        Assert.Equal(before, Arrange.Player.transform.position);   // back to its cell
        Assert.Equal(4, enemy.time_stun);                           // the bump's turn already counted
        Assert.True(enemy.is_can_be_push);
        Assert.Empty(enemy.eyeView);
        // Four more turns bring the stun to 0. The enemy then can no longer be pushed and has its
        // view back.
        for (int turn = 0; turn < 4; turn++) Play.Do("press skip");
        Assert.Equal(0, enemy.time_stun);
        Assert.False(enemy.is_can_be_push);
        Assert.NotEmpty(enemy.eyeView);
    }

    [Fact]
    public void PoisonCostsEnergyEachTurnAndKillsAtNone()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        Arrange.Player.poisoning(3);
        string screen = Play.Do("press skip");
        // One poisoned turn costs one energy: 7 drops to 6, with two poison turns left.
        Assert.Equal(6, Arrange.Player.power);
        Assert.Contains("poison: poison  poison_turns: 2", screen);
        screen = Play.Do("press skip", "press skip");
        // Two more turns leave 4 energy and end the poison.
        Assert.Equal(4, Arrange.Player.power);
        Assert.Contains("poison: empty", screen);

        // With no energy left, a poisoned turn ends the game.
        Arrange.Player.power = 0;
        Arrange.Player.poisoning(3);
        Play.Do("press skip");
        Assert.True(Arrange.Game.Stop);
        Assert.Contains("游戏结束", Engine.Render());
    }

    [Fact]
    public void StealthAndUnrivalledCountDownAndEnd()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        Arrange.Player.stealth(3);
        Arrange.Player.unrivalled(3);
        string screen = Play.Do("press skip");
        Assert.Contains("unrivalled: unrivalled  unrivalled_turns: 2", screen);
        Assert.Equal(0.5f, Arrange.Player.player_sprite.color.a);   // drawn as 'p'
        Play.Do("press skip", "press skip");
        // After three turns stealth is over and the sprite is fully opaque again.
        Assert.Equal(0, Arrange.Player.stealth_turn);
        Assert.Equal(1f, Arrange.Player.player_sprite.color.a);
        Assert.Contains("unrivalled: empty", Engine.Render());
    }

    [Fact]
    public void GrassHidesThePlayerFromEnemies()
    {
        Play.Start();
        Play.Do("press begin");
        // A grass cell whose face-3 neighbour is road. The player is put on that neighbour and
        // clicks the grass.
        int grass = Cells.With("grass").First(id => Arrange.Cave.is_road(Arrange.Cave.get_map_id_by_face(id, 3)));
        Arrange.Teleport(Arrange.Cave.get_map_id_by_face(grass, 3));
        Engine.Click(Screen.Cell(Arrange.Cave.get_position_by_id(grass)).column, Screen.Cell(Arrange.Cave.get_position_by_id(grass)).row);
        while (!Arrange.Game.enemy_is_action) Engine.Step();
        // the enemies' turn: no linecast finds the player
        var cell = Arrange.Cave.get_position_by_id(grass);
        // A short linecast on the unit layer at the grass cell hits nothing while the player hides
        // there.
        Assert.Null(Physics2D.Linecast(cell, cell + new Vector3(0.1f, 0.1f, 0), 1 << Scenes.Unit).transform);
        Engine.RunUntilIdle();
        Assert.Equal(grass, Arrange.Player.map_id);
        Assert.Contains("草丛隐身！", Engine.Render());
        Assert.Equal(0.5f, Arrange.Player.player_sprite.color.a);
    }

    [Fact]
    public void MonitorsTurnEachTurnAndAlertTheEnemies()
    {
        Play.Start();
        Play.Do("press begin");
        var monitors = Arrange.Game.action_thing.Select(g => g.GetComponent<Monitor>()).Where(m => m != null).ToList();
        Play.Do("press skip");
        // After one turn every monitor faces 1.
        Assert.All(monitors, m => Assert.Equal(1, m.Face));
        // the player on a floor cell that a monitor looks at next
        var monitor = monitors.First(m => Arrange.Cave.is_road(Arrange.Cave.get_map_id_by_face(m.map_id, 1)));
        Arrange.Teleport(Arrange.Cave.get_map_id_by_face(monitor.map_id, 1));
        Play.Do("press skip");
        Assert.True(monitor.danger);
        // Stunned enemies are left out of the check, and every other enemy is alerted.
        Assert.True(Arrange.Game.Enemy_list.Where(e => e.time_stun <= 0).All(e => e.danger));
    }

    [Fact]
    public void FireMarksThePlayerBesideItThenBurnsItIfStillThere()
    {
        Arrange.SecondSet();
        var line = Arrange.Line((a, b, c) => Arrange.Floor(a) && Cells.With("fire").Contains(b));
        Arrange.Teleport(line.a);
        Arrange.NoEnemies();
        bool warned = false;
        // Waits up to 60 turns for the '!' mark that fire puts on the player beside it. The game
        // must still be running at that point, and the following turn burns the player.
        for (int turn = 0; turn < 60 && !warned; turn++) warned = Play.Do("press skip").Contains("!");
        Assert.True(warned);
        Assert.False(Arrange.Game.Stop);
        Play.Do("press skip");
        Assert.True(Arrange.Game.Stop);
    }

    [Fact]
    public void IceSlidesWhatStepsOnItOneMoreCell()
    {
        Arrange.SecondSet();
        Arrange.NoEnemies();
        var line = Arrange.Line((a, b, c) => Arrange.Floor(a) && Cells.With("ice").Contains(b) && Arrange.Floor(c));
        Arrange.Teleport(line.a);
        Play.Do(Arrange.Step(line.face));
        // The player ends on c, both in map_id and in drawn position, one cell past the ice.
        Assert.Equal(line.c, Arrange.Player.map_id);
        Assert.Equal(Arrange.Cave.get_position_by_id(line.c), Arrange.Player.transform.position);
        Assert.Contains("冰滑！", Engine.Render());
    }

    [Fact]
    public void AnEnemyPushedIntoWaterDies()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        var line = Arrange.Line((a, b, c) => Arrange.Floor(a) && Arrange.Floor(b) && Cells.With("water").Contains(c));
        Arrange.Teleport(line.a);
        // The enemy on b faces back toward a. Once stunned, it can be pushed on into c, the water.
        var enemy = Arrange.Place(0, line.b, (line.face + 3) % 6);
        enemy.stun();
        Play.Do("press push", Screen.Click(enemy.transform.position));
        Assert.True(enemy == null);                        // gone
        Assert.Empty(Arrange.Game.Enemy_list);
        Assert.Equal(line.b, Arrange.Player.map_id);       // the player followed
    }

    [Fact]
    public void Enemy3KindsShootFireKillsWaterPoisons()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        int face = Arrange.FreeFace();
        var water = Arrange.Place(4, Arrange.Cave.get_map_id_by_face(Arrange.Player.map_id, face), (face + 3) % 6);
        Assert.True(water.is_attack);
        Play.Do("press skip");
        Assert.Equal(2, Arrange.Player.poisoning_turn);    // poisoned for 3 turns, the first already spent
        // Energy is 6 after one poisoned turn.
        Assert.Equal(6, Arrange.Player.power);
        Assert.False(Arrange.Game.Stop);

        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        face = Arrange.FreeFace();
        // Enemy kind 3 in the same place ends the game after one turn.
        Arrange.Place(3, Arrange.Cave.get_map_id_by_face(Arrange.Player.map_id, face), (face + 3) % 6);
        Play.Do("press skip");
        Assert.True(Arrange.Game.Stop);
    }

    [Fact]
    public void TheCameraFollowsThePlayer()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        float start = Camera.main.transform.position.x;
        for (int i = 0; i < 4; i++) Play.Do(Arrange.Step(Arrange.FreeFace(3)));
        // The camera has moved right by more than half a unit and stays within about one unit of
        // the player's x.
        Assert.True(Camera.main.transform.position.x > start + 0.5f);
        Assert.True(Mathf.Abs(Camera.main.transform.position.x - Arrange.Player.transform.position.x) <= 1.01f);
    }

    [Fact]
    public void EveryCaveConnectsEntranceAndExit()
    {
        for (int seed = 1; seed <= 8; seed++)
        {
            Play.Start(seed: seed);
            Play.Do("press begin");
            int exit = Cells.With("exit").Single();
            Arrange.Cave.init_map_path_finding();
            Arrange.Cave.creat_map_path_finding(exit);
            // A result of -2 would mean the entrance has no path to the exit.
            Assert.NotEqual(-2, Arrange.Cave.get_path_finding_id(Arrange.Cave.get_a_position_for_player()));
            Assert.Equal(Arrange.Cave.road.Count, Arrange.Cave.road.Distinct().Count());   // each cell once: no two enemies or boxes on one
        }
    }

    [Fact]
    public void IsMoveLetsOnlyFloorThroughButAPushIntoWaterOrFire()
    {
        Play.Start();
        Play.Do("press begin");
        var cave = Arrange.Cave;
        int[] kinds = { 0, 2, 8, 12, 16 };   // water or fire, floor, someone, border wall, exit
        // Cells 40 to 44 each get one kind through wOf.
        for (int i = 0; i < kinds.Length; i++) cave.wOf[40 + i] = kinds[i];
        // Without the push flag only floor lets a move through. With it, water or fire also
        // passes.
        Assert.Equal(new[] { false, true, false, false, false }, kinds.Select((k, i) => cave.is_move(40 + i, false)));
        Assert.Equal(new[] { true, true, false, false, false }, kinds.Select((k, i) => cave.is_move(40 + i, true)));
        // An id of -1, off the map, is refused.
        Assert.False(cave.is_move(-1, false));
    }

    [Fact]
    public void AClickOnEachNeighbourFacesThePlayerThatWay()
    {
        Play.Start();
        Play.Do("press begin");
        Arrange.NoEnemies();
        // The player goes to any middle cell b that is floor.
        Arrange.Teleport(Arrange.Line((a, b, c) => Arrange.Floor(b)).b);
        for (int face = 0; face < 6; face++)
        {
            // Each click on a neighbour turns the player to that face.
            Play.Do(Arrange.Step(face));
            Assert.Equal(face, Arrange.Player.Face);
        }
    }
}
