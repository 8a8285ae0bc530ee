/*
 * Checks the home screen and the first moves of a new game through the rendered text. A saved
 * level in PlayerPrefs is what makes continue appear, so the second start keeps saves. The new
 * game test counts what the cave holds, then steps the player once and checks that the turn comes
 * back to the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void HomeShowsTitleAndBeginAndContinueOnlyWithASave()
    {
        Play.Start();
        string home = Engine.Render();
        Assert.Contains("title: title", home);
        Assert.Contains("[begin]", home);
        Assert.DoesNotContain("[continue]", home);

        // keepSave carries this saved level across the restart, which brings back continue.
        PlayerPrefs.SetInt("lever_save", 2);
        Play.Start(keepSave: true);
        Assert.Contains("[continue]", Engine.Render());
    }

    [Fact]
    public void NewGameBuildsTheCaveAndAClickMovesOneCellAndTheTurnComesBack()
    {
        Play.Start();
        string screen = Play.Do("press begin");
        // A new cave has six enemies, two monitors among the action things, and two treasure boxes
        // across the 256 cell ids.
        Assert.Equal(6, Arrange.Game.Enemy_list.Count);
        Assert.Equal(2, Arrange.Game.action_thing.Count(g => g.GetComponent<Monitor>() != null));
        Assert.Equal(2, Enumerable.Range(0, 256).Count(id => Arrange.On(Arrange.Cave.get_position_by_id(id)).Contains("resource_box")));
        // The player starts on the cell that get_a_position_for_player picks.
        Assert.Equal(Arrange.Cave.get_a_position_for_player(), Arrange.Player.map_id);
        Assert.Contains("energy: 7", screen);
        Assert.Contains("skill1: door", screen);
        Assert.Contains("skill2: push", screen);
        Assert.Contains("skill3: gun", screen);
        Assert.DoesNotContain("title: title", screen);

        int face = Arrange.FreeFace();
        Vector3 before = Arrange.Player.transform.position;
        Play.Do(Arrange.Step(face));
        // One step moves the player by exactly facepoint(face).
        Assert.Equal(before + Arrange.Cave.facepoint(face), Arrange.Player.transform.position);
        Assert.True(Arrange.Game.playerturn);

        // the border wall below the entrance row blocks
        before = Arrange.Player.transform.position;
        Play.Do(Arrange.Step(4));
        Assert.Equal(before, Arrange.Player.transform.position);
        // No engine errors are recorded during the whole run.
        Assert.Empty(Engine.Errors);
    }
}
