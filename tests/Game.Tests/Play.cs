using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the engine stand-in is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the start does, with a save file of the test's own.</summary>
static class Play
{
    /// <summary>
    /// Each test gets a fresh save file unless keepSave is set. The seed fixes UnityEngine.Random,
    /// so the cave a seed builds is the same on every run.
    /// </summary>
    public static void Start(string scene = "main", int seed = 1, bool keepSave = false)
    {
        // One fixed path is shared by every test, which works only because tests run one at a
        // time.
        Engine.PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        if (!keepSave) File.Delete(Engine.PrefsFile);
        // Cleared here so an assertion on Engine.Errors sees only what this test caused.
        Engine.Errors.Clear();
        UnityEngine.Random.InitState(seed);
        Load(scene);
    }

    /// <summary>As a new run of the program would: the scene built anew, the saves read from their file.</summary>
    public static void Restart()
    {
        // Copies the saves under a new name, so the shared file stays untouched and the new load
        // reads the saves from disk.
        string file = Path.Combine(Path.GetTempPath(), "game-tests-prefs-" + System.Guid.NewGuid() + ".txt");
        File.Copy(Engine.PrefsFile, file);
        Engine.PrefsFile = file;
        Load("main");
    }

    static void Load(string scene)
    {
        // Reset before every load, so a quit asked for in an earlier scene does not carry into
        // this one.
        Engine.QuitRequested = false;
        Scenes.AddAll();
        Engine.LoadScene(scene);
        // Lets the scene's start-up run to the end before the test acts on it.
        Engine.RunUntilIdle();
    }

    /// <summary>
    /// Runs the commands in order and returns only the screen after the last one.
    /// </summary>
    public static string Do(params string[] commands)
    {
        foreach (var command in commands) Program.Command(command);
        return Engine.Render();
    }
}

static class Screen
{
    /// <summary>The screen cell of a world position, as the rulers show it.</summary>
    public static (int column, int row) Cell(Vector3 world)
    {
        // The camera is the screen centre. Screen rows count downward, so y is negated. One cell
        // width right of the camera gives column Columns / 2 + 1.
        Vector3 centre = Camera.main.transform.position;
        return (Engine.Columns / 2 + (int)System.Math.Round((world.x - centre.x) / Engine.CellWidth),
                Engine.Rows / 2 + (int)System.Math.Round(-(world.y - centre.y) / Engine.CellHeight));
    }

    public static string Click(Vector3 world)
    {
        var (column, row) = Cell(world);
        return "click " + column + " " + row;
    }
}

static class Arrange
{
    public static GameManage Game { get { return GameManage.instance; } }
    public static playerMove Player { get { return playerMove.instan; } }
    public static map Cave { get { return map.map_instance; } }

    /// <summary>A click on the player's neighbour in that direction (0 left, then clockwise).</summary>
    public static string Step(int face)
    {
        // facepoint is the world offset to the neighbour that way, so the click lands on the
        // neighbouring cell.
        return Screen.Click(Player.transform.position + Cave.facepoint(face));
    }

    /// <summary>What stands on a cell, by the names of the things there.</summary>
    public static string[] On(Vector3 position)
    {
        // A short linecast across the cell with mask ~0 picks up things on every layer.
        var hits = Physics2D.LinecastAll(position, position + new Vector3(0.1f, 0.1f, 0), ~0);
        return System.Array.ConvertAll(hits, h => h.transform.gameObject.name);
    }

    /// <summary>A direction from the player whose neighbour is plain floor with nothing on it.</summary>
    public static int FreeFace(int from = 0)
    {
        // Tries all six faces from `from` onward, wrapping round: from 3 tries 3, 4, 5, 0, 1, 2.
        // It gives -1 when none is free.
        for (int k = 0; k < 6; k++)
        {
            int face = (from + k) % 6;
            var on = On(Player.transform.position + Cave.facepoint(face));
            // Exactly one hit, the floor itself, means nothing else stands there.
            if (on.Length == 1 && on[0] == "floor") return face;
        }
        return -1;
    }

    /// <summary>Moves a unit (enemy, corpse) onto the player's neighbour in that direction.</summary>
    public static void Beside<T>(T unit, int face) where T : movObj
    {
        // The map is told of the move while unit.map_id still holds the old cell. The transform is
        // moved too, so linecasts find the unit on its new cell.
        int id = Cave.get_map_id_by_face(Player.map_id, face);
        Cave.update_map_id_by_move(unit.map_id, id);
        unit.map_id = id;
        unit.transform.position = Cave.get_position_by_id(id);
    }

    public static void NoEnemies()
    {
        foreach (var enemy in Arrange.Game.Enemy_list)
        {
            // Each enemy's cell is freed on the map before the enemy goes.
            Arrange.Cave.update_map_id_by_die(enemy.map_id);
            Object.Destroy(enemy.gameObject);
        }
        // Object.Destroy takes effect later in Unity, so the list is emptied here rather than left
        // to the destroyed objects.
        Arrange.Game.Enemy_list.Clear();
    }

    public static void Teleport(int id)
    {
        Arrange.Cave.update_map_id_by_move(Arrange.Player.map_id, id);
        Arrange.Player.map_id = id;
        Arrange.Player.transform.position = Arrange.Cave.get_position_by_id(id);
        // The camera follows the player at z -10, so Screen.Cell turns world positions into the
        // cells that get clicked.
        Camera.main.transform.position = Arrange.Player.transform.position + new Vector3(0, 0, -10);
    }

    /// <summary>An enemy of that prefab on a cell, started and looking that way.</summary>
    public static Enemy Place(int prefab, int id, int face)
    {
        var enemy = Object.Instantiate(Arrange.Cave.enemy_obj[prefab], Arrange.Cave.get_position_by_id(id), Quaternion.identity).GetComponent<Enemy>();
        enemy.init(id);
        // A move from a cell to itself marks that cell as taken.
        Arrange.Cave.update_map_id_by_move(id, id);
        // One engine step runs before the facing is set. The face list and eye() come after it, so
        // the view looks the given way.
        Engine.Step();
        enemy.face_list = new[] { face, face, face };
        enemy.eye();
        return enemy;
    }

    /// <summary>Three cells of plain floor in a line.</summary>
    public static (int a, int b, int c, int face) FloorLine()
    {
        return Line((a, b, c) => Floor(a) && Floor(b) && Floor(c));
    }

    /// <summary>Three cells in a line (a, b, c, each the next one's neighbour that way) for which the test holds.</summary>
    public static (int a, int b, int c, int face) Line(System.Func<int, int, int, bool> fits)
    {
        // A cave is 16 cells a row. b from 17 to 238 keeps b off the first and last rows. a > 0
        // and c < 256 drop neighbours that fall off the grid.
        for (int b = 17; b < 239; b++)
            for (int face = 0; face < 6; face++)
            {
                // a is the neighbour the opposite way, (face + 3) % 6, so a, b and c run in one
                // direction.
                int a = Arrange.Cave.get_map_id_by_face(b, (face + 3) % 6), c = Arrange.Cave.get_map_id_by_face(b, face);
                if (a > 0 && c > 0 && c < 256 && fits(a, b, c)) return (a, b, c, face);
            }
        throw new System.InvalidOperationException("no such cells");
    }

    /// <summary>
    /// Wall kind 2 and a single thing whose name starts with "floor".
    /// </summary>
    public static bool Floor(int id) { return Arrange.Cave.wOf[id] == 2 && Arrange.On(Arrange.Cave.get_position_by_id(id))is { Length: 1 } on && on[0].StartsWith("floor"); }

    /// <summary>
    /// Saves lever 4 with all four bag slots empty (-1), then continues from that save. The fire
    /// and ice tests use the cave this gives.
    /// </summary>
    public static void SecondSet()
    {
        PlayerPrefs.SetInt("lever_save", 4);
        for (int i = 1; i <= 4; i++) PlayerPrefs.SetInt("space" + i + "_save", -1);
        Play.Start(keepSave: true);
        Play.Do("press continue");
    }
}

static class Cells
{
    /// <summary>Every cell of the cave whose things include one named so.</summary>
    public static int[] With(string name)
    {
        // Scans all 256 cells. An empty result makes First or Single throw in the callers.
        return Enumerable.Range(0, 256).Where(id => Arrange.On(Arrange.Cave.get_position_by_id(id)).Contains(name)).ToArray();
    }
}
