using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// engine state is static, as Unity's is: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the host on a fresh install and plays through its commands, as a player would.
public abstract class Play
{
    protected Play()
    {
        // Prefs go to a file under the temp folder and are wiped for each test, so every test
        // starts as a fresh install.
        Environment.SetEnvironmentVariable("BOMBER_PREFS", Path.Combine(Path.GetTempPath(), "bomber-test-prefs"));
        PlayerPrefs.DeleteAll();
        // BuildBackground's statics outlive scenes, as in Unity
        (BuildBackground.stage, BuildBackground.bombRange, BuildBackground.bombTimer, BuildBackground.lifeCount) = (1, 1, 3, 3);
        (BuildBackground.bombTimerControl, BuildBackground.wallPassThrough, BuildBackground.bombPassThrough, BuildBackground.bombProof) = (0, 0, 0, 0);
        Host.Start();
    }

    protected static string Do(params string[] commands)
    {
        // Only the screen after the last command is returned.
        string screen = "";
        foreach (string command in commands)
        {
            screen = Host.Command(command);
        }
        return screen;
    }

    protected static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

    protected static GameObject[] All(Func<GameObject, bool> match) => Engine.Objects.Where(match).ToArray();

    protected static GameObject[] All(string name) => All(o => o.name == name);

    protected static bool Plays(string name, string clip) => GameObject.Find(name).GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);

    protected static GameObject Bomber => GameObject.Find("bomber");

    // the level of the saved stage, opened from the stage selection
    protected static void ToLevel() => Do("click btnHelpClose", "click btnPlay", "wait 2");

    /// <summary>
    /// Column and row count from the first block, so (0, 0) is its cell.
    /// </summary>
    protected static Vector3 Cell(float column, float row) => new Vector3(BuildBackground.first_block_x + column, BuildBackground.first_block_y + row, 0);

    protected static float Column(GameObject obj) => obj.transform.position.x - BuildBackground.first_block_x;

    protected static void Put(GameObject obj, float column, float row) => obj.transform.position = Cell(column, row);

    /// <summary>
    /// Compares in 2D within 0.1, so z is ignored.
    /// </summary>
    protected static bool At(GameObject obj, float column, float row) => Vector3.Distance((Vector2)obj.transform.position, (Vector2)Cell(column, row)) < 0.1f;

    /// <summary>
    /// 1000, 1000 lies far outside the grid.
    /// </summary>
    protected static void Park(GameObject obj) => obj.transform.position = new Vector3(1000, 1000, 0);

    // enemies are parked off the grid and the bottom row is cleared of walls
    protected static void Quiet()
    {
        // && binds tighter than ||, so this takes every enemy plus the non-Block layer 8 objects
        // on row 1.
        foreach (GameObject obj in All(o => o.tag == "Enemy" || o.layer == 8 && o.tag != "Block" && Math.Abs(o.transform.position.y - Cell(0, 1).y) < 0.1f))
        {
            Park(obj);
        }
    }

    // a copy of a template the level holds, placed on a cell
    protected static GameObject Place(GameObject template, float column, float row) => UnityEngine.Object.Instantiate(template, Cell(column, row), Quaternion.identity);

    /// <summary>
    /// Power-up templates are reached through the wall template's WallDestroyer.
    /// </summary>
    protected static wallDestroyerController Behind => Get<BuildBackground>("Main Camera").wall.GetComponent<wallController>().WallDestroyer.GetComponent<wallDestroyerController>();
}
