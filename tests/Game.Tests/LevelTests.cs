/*
 * Drives the main scene through the same typed commands the program reads, using Play, Arrange and
 * Cells to set up states and read the rendered screen. The tests cover leaving a level and taking
 * a reward, which saves progress; the switch to the second map set after level four and victory
 * after the eighth exit; continue from a save; rebegin after game over; skip, pause and exit; and
 * the skill book and note panels. Play.Start deletes the save file and seeds Random with 1, so
 * each test starts from the same first cave.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>Steps onto the exit from the cell beside it, with the enemies held still.</summary>
    static string LeaveLevel()
    {
        // Single throws unless the cave has exactly one cell holding exit or exit2.
        int exit = Cells.With("exit").Concat(Cells.With("exit2")).Single();
        // A stun of 99 turns keeps every enemy from acting while the player walks out.
        foreach (var enemy in Arrange.Game.Enemy_list) enemy.time_stun = 99;
        // Picks the first face f whose opposite neighbour of the exit, at (f + 3) % 6, is road.
        // For example, f = 1 checks the exit's neighbour at face 4, and one step at face 1 from
        // there lands on the exit.
        int face = Enumerable.Range(0, 6).First(f => Arrange.Cave.is_road(Arrange.Cave.get_map_id_by_face(exit, (f + 3) % 6)));
        Arrange.Teleport(Arrange.Cave.get_map_id_by_face(exit, (face + 3) % 6));
        return Play.Do(Arrange.Step(face));
    }

    [Fact]
    public void TheExitOffersTwoRewardsSavesAndBuildsTheNextCave()
    {
        Play.Start();
        Play.Do("press begin");
        string screen = LeaveLevel();
        Assert.Matches("reward1: \\w+  \\[reward1\\]  reward1_text: \\S+", screen);
        Assert.Matches("reward2: \\w+  \\[reward2\\]  reward2_text: \\S+", screen);
        // Remembers which skill the first reward offers, to find it in the bar afterwards.
        int reward = UiManager.UiManager_instance.reward_space_num[0];

        // Taking a reward saves the game and moves to level 1 with the offered skill in the first
        // skill space.
        screen = Play.Do("press reward1");
        Assert.Contains("数据保存！", screen);
        Assert.DoesNotContain("reward1", screen);
        Assert.Equal(1, Arrange.Game.lever_num);
        Assert.Equal(1, PlayerPrefs.GetInt("lever_save"));
        Assert.Equal(reward, UiManager.UiManager_instance.space_skill_num[0]);
        Assert.Equal(Arrange.Cave.get_a_position_for_player(), Arrange.Player.map_id);
        Assert.Equal(6, Arrange.Game.Enemy_list.Count);
        Assert.True(Arrange.Game.playerturn);
    }

    [Fact]
    public void LevelsFiveToEightUseTheSecondSetAndTheLastEndsInVictory()
    {
        Play.Start();
        Play.Do("press begin");
        for (int level = 1; level < 8; level++)
        {
            LeaveLevel();
            Play.Do("press reward2");
            // After the exit of level 4 the fifth cave begins, and it must hold floor2 tiles and
            // enemy3 kinds; levels 1 to 3 must hold neither.
            bool second = level >= 4;
            Assert.Equal(second, Cells.With("floor2").Length > 0);
            Assert.Equal(second, Arrange.Game.Enemy_list.Any(e => e is fire_Enemy3 || e is water_Enemy3));
        }
        // The eighth exit shows victory and resets the saved level to 0.
        string screen = LeaveLevel();
        Assert.Contains("victory: victory", screen);
        Assert.Contains("[rebegin]", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("lever_save"));
    }

    [Fact]
    public void ContinueAfterARestartRestoresLevelEnergyStatesAndBag()
    {
        Play.Start();
        Play.Do("press begin");
        // One fly use is added before the reward is taken; after continue it is expected in space
        // 0, with the reward in space 1.
        SKILL_manager.skill_instance.skill_list[8].skill_times_add();
        LeaveLevel();
        Arrange.Player.power = 5;
        Arrange.Player.poisoning_turn = 2;
        Arrange.Player.unrivalled_turn = 3;
        Play.Do("press reward1");

        // The scene is rebuilt on a copy of the save file, so the reload reads exactly what the
        // reward step saved.
        Play.Restart();
        Assert.Contains("[continue]", Engine.Render());
        string screen = Play.Do("press continue");
        Assert.Equal(1, Arrange.Game.lever_num);
        Assert.Equal(5, Arrange.Player.power);
        Assert.Equal(2, Arrange.Player.poisoning_turn);
        Assert.Equal(3, Arrange.Player.unrivalled_turn);
        Assert.Contains("energy: 5", screen);
        Assert.Contains("poison: poison  poison_turns: 2", screen);
        Assert.Contains("unrivalled: unrivalled  unrivalled_turns: 3", screen);
        Assert.Equal(8, UiManager.UiManager_instance.space_skill_num[0]);
        Assert.NotEqual(-1, UiManager.UiManager_instance.space_skill_num[1]);

        Arrange.NoEnemies();                                   // the restored fly scroll flies
        var line = Arrange.FloorLine();
        Arrange.Teleport(line.a);
        // Opens the bag, picks the fly in slot 1, then clicks the cell two steps away; the player
        // must land there.
        Play.Do("press bag", "press slot1", Screen.Click(Arrange.Cave.get_position_by_id(line.c)));
        Assert.Equal(line.c, Arrange.Player.map_id);
    }

    [Fact]
    public void RebeginAfterGameOverStartsAFreshGameAndClearsTheSave()
    {
        Play.Start();
        Play.Do("press begin");
        SKILL_manager.skill_instance.skill_list[8].skill_times_add();
        // A saved level 3 and a fly in the bag must both be wiped by rebegin.
        PlayerPrefs.SetInt("lever_save", 3);
        Arrange.Game.lever_num = 3;
        Arrange.Player.power = 2;
        Arrange.Player.checkDie();
        string screen = Play.Do("press skip");
        Assert.Contains("game_over: 游戏结束！", screen);

        screen = Play.Do("press rebegin");
        Assert.DoesNotContain("游戏结束", screen);
        Assert.Equal(0, Arrange.Game.lever_num);
        Assert.Equal(0, PlayerPrefs.GetInt("lever_save"));
        Assert.Equal(7, Arrange.Player.power);
        Assert.All(UiManager.UiManager_instance.space_skill_num, n => Assert.Equal(-1, n));
        Assert.Equal(6, Arrange.Game.Enemy_list.Count);
        Assert.False(Arrange.Game.Stop);
        Vector3 before = Arrange.Player.transform.position;
        Play.Do(Arrange.Step(Arrange.FreeFace()));
        Assert.NotEqual(before, Arrange.Player.transform.position);
    }

    [Fact]
    public void SkipPassesTheTurnPauseHoldsClicksUntilResumeExitEnds()
    {
        Play.Start();
        Play.Do("press begin");
        // Packs each enemy's face (0 to 5) and cell into one number, so cell 37 facing 2 gives
        // 372. A change in any enemy changes the array.
        var patrol = Arrange.Game.Enemy_list.Select(e => e.Face + e.map_id * 10).ToArray();
        Assert.Contains("跳过本回合！", Play.Do("press skip"));
        Assert.NotEqual(patrol, Arrange.Game.Enemy_list.Select(e => e.Face + e.map_id * 10).ToArray());
        Assert.True(Arrange.Game.playerturn);

        Assert.Contains("pause_panel: paused", Play.Do("press pause"));
        Vector3 before = Arrange.Player.transform.position;
        int face = Arrange.FreeFace();
        // While paused, the click on a free neighbour must not move the player.
        Play.Do(Arrange.Step(face));
        Assert.Equal(before, Arrange.Player.transform.position);
        Assert.DoesNotContain("pause_panel", Play.Do("press resume"));
        Play.Do(Arrange.Step(face));
        Assert.NotEqual(before, Arrange.Player.transform.position);

        // Command returns false for the exit button because it sets QuitRequested.
        Assert.False(Program.Command("press exit"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheSkillBookShowsSixSkillsAPageAndTheNoteOpensAndCloses()
    {
        Play.Start();
        Play.Do("press begin");
        string screen = Play.Do("press book");
        // Page one shows skills 0 to 5 and page two shows 6 to 11, in skill_list order.
        Assert.Contains("book1: gun", screen);
        Assert.Contains("book6: antidote", screen);
        Assert.Contains("book1_text: 火球术", screen);
        screen = Play.Do("press book_next");
        Assert.Contains("book1: unrivalled", screen);
        Assert.Contains("book6: stun", screen);
        Assert.Contains("book1: gun", Play.Do("press book_prev"));
        Assert.DoesNotContain("book1", Play.Do("press book_close"));

        Assert.Contains("note_panel: ", Play.Do("press note"));
        Assert.DoesNotContain("note_panel", Play.Do("press note_close"));
    }
}
