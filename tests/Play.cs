using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: the same scene builders, the same typed commands. Each Open
/// is a new run of the game, in a fresh save folder unless one is given.
/// </summary>
static class Play
{
    public static string Open(int scene, string dataPath = null, Action<string> save = null, int frames = 2)
    {
        dataPath ??= Folder();
        save?.Invoke(dataPath);
        NewRun(dataPath);
        SceneManager.LoadScene(scene);
        Engine.Run(frames * Time.fixedDeltaTime);
        return dataPath;
    }

    /// <summary>A fresh save folder.</summary>
    public static string Folder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>A new process: the engine and the game's static fields start over.</summary>
    public static void NewRun(string dataPath)
    {
        foreach (var field in typeof(PlayerStats).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.NonPublic)))
        {
            field.SetValue(null, null);
        }
        Engine.Reset(dataPath);
        Scenes.Register();
    }

    /// <summary>Writes a save file before the game opens, as an earlier run would have.</summary>
    public static Action<string> Saved(params string[] fileThenJson) => path =>
    {
        for (int i = 0; i < fileThenJson.Length; i += 2) File.WriteAllText(Path.Combine(path, fileThenJson[i]), fileThenJson[i + 1]);
    };

    public static void Do(string command) => Program.Run(command, TextWriter.Null);
    public static void Wait(float seconds) => Engine.Run(seconds);
    public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);
    public static bool Shown(string name) => Find(name).activeInHierarchy;
    public static string Text(string name) => Find(name).GetComponent<Text>().text;
    public static bool Logged(string text) => Engine.log.Any(l => l.Contains(text));
    public static GameObject[] Enemies => Engine.Objects.Where(o => o.CompareTag("Enemy") && o.activeInHierarchy).ToArray();

    /// <summary>A saved checkpoint: the game opens waiting for a power-up, with no enemy about.</summary>
    public const string AtCheckPoint = "{\"playerSavedCheckPoint\":2";

    /// <summary>Claims a free pool slot and shows the enemy there, as EnemyManager spawns one.</summary>
    public static EnemyStats PlaceEnemy(float x, float y, int health, string pool = "Enemy(Clone)")
    {
        var enemy = Engine.Objects.First(o => o.name == pool && !o.GetComponent<EnemyStats>().isActivated);
        var stats = enemy.GetComponent<EnemyStats>();
        stats.isActivated = true;
        stats.enemyHealth = health;
        enemy.transform.position = new Vector3(x, y, 0);
        enemy.SetActive(true);
        return stats;
    }

    /// <summary>Aims the right stick at the nearest enemy, frame after frame, until done.</summary>
    public static void ShootUntil(Func<bool> done, float limit = 60f)
    {
        for (float t = 0; t < limit && !done(); t += Time.fixedDeltaTime)
        {
            var player = PlayerStats.Instance.transform.position;
            var target = Enemies.OrderBy(e => (e.transform.position - player).sqrMagnitude).FirstOrDefault();
            Vector2 aim = target == null ? Vector2.zero : ((Vector2)(target.transform.position - player)).normalized;
            CrossPlatformInputManager.SetAxis("Horizontal_2", aim.x);
            CrossPlatformInputManager.SetAxis("Vertical_2", aim.y);
            Engine.Step();
        }
        Do("aim 0 0");
    }

    /// <summary>Pushes the left stick toward a place until the player stands on it.</summary>
    public static void WalkTo(Vector3 place)
    {
        for (int i = 0; i < 500 && (place - PlayerStats.Instance.transform.position).magnitude > 0.1f; i++)
        {
            Vector2 way = place - PlayerStats.Instance.transform.position;
            Vector2 stick = way.magnitude > 0.1f ? way.normalized : way;
            CrossPlatformInputManager.SetAxis("Horizontal", stick.x);
            CrossPlatformInputManager.SetAxis("Vertical", stick.y);
            Engine.Step();
        }
        Do("move 0 0");
    }
}
