using System.Linq;
using Xunit;

public class MapTests
{
    [Fact]
    public void BreadthFirstPathLeadsRoundACellHeldByAnotherEnemy()
    {
        Play.Start();
        var cave = map.map_instance;
        cave.wOf.Clear();
        // floor inside a border of walls, as creatdun leaves it
        cave.wOf.AddRange(Enumerable.Range(0, 256).Select(i => i < 16 || i >= 240 || i % 16 == 0 || i % 16 == 15 ? 12 : 2));
        int goal = 88, blocker = 89, enemy = 90;         // the goal, another enemy, the enemy in a row
        cave.wOf[blocker] = cave.wOf[enemy] = 8;
        cave.init_map_path_finding();
        cave.creat_map_path_finding(goal);
        cave.select_path(enemy);

        int face = cave.get_path_finding_id(enemy);
        int at = enemy, steps = 0;
        // Five steps bound the walk, so a path that loops fails the test instead of hanging it.
        // Three steps from 90 to 88 means one step off the row to get round 89.
        while (at != goal && steps < 5)
        {
            at = cave.get_map_id_by_face(at, steps == 0 ? face : cave.get_path_finding_id(at));
            Assert.NotEqual(blocker, at);                // never through the other enemy
            steps++;
        }
        Assert.Equal(goal, at);
        Assert.Equal(3, steps);                          // one step round it
    }
}
