using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host, on empty prefs in a new data folder, types commands as a user
/// does, and reads what the game holds.
/// </summary>
class Play
{
    public readonly Game Game = new Game();
    public readonly string Data = Path.Combine(Path.GetTempPath(), "knifefruit-tests", Guid.NewGuid().ToString());

    public static string Server
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "ConfigServer"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "ConfigServer");
        }
    }

    /// <summary>Prefs that an earlier session saved, set before Start.</summary>
    public Play Saved(params (string key, object value)[] prefs)
    {
        EngineHost.Reset();
        EngineHost.DataPath = Data;
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        return this;
    }

    public string Start(int seed = 1, bool server = true) => Game.Start(seed, Data, server ? Server : null);
    public string Do(params string[] commands) => string.Concat(commands.Select(Game.Command));

    public static GameObject Obj(string name) => EngineHost.Objects.Last(o => o.name == name);
    public static string Text(string name) => Obj(name).GetComponent<UILabel>().text;
    public static bool Shown(string name) => Obj(name).activeInHierarchy;
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    public static GamePlayCTl GamePlay => Obj("PnlGamePlay").GetComponent<GamePlayCTl>();
    public static Circle Current => Field<Circle>(GamePlayCTl._instance, "_CircleCurrent");
    static bool Holding => !Field<bool>(GamePlayCTl._instance, "_isHaveKnife");

    static IEnumerable<Transform> On<T>() where T : Component => EngineHost.Objects
        .Where(o => o.activeInHierarchy && o.transform.parent == Current.transform && o.GetComponent<T>() != null)
        .Select(o => o.transform);

    /// <summary>Signed degrees between t and the front of the current circle, where thrown knives land.</summary>
    static float Angle(Transform t)
    {
        Vector3 p = t.position - Current.transform.position;
        return MathF.Atan2(p.x, -p.z) * 180 / MathF.PI;
    }

    /// <summary>Throws when the knife is ready and no knife stands near the front now or as the knife lands, and lets it land.</summary>
    public string Throw()
    {
        var before = new Dictionary<Transform, float>();
        for (int frame = 0; frame < 500; frame++)
        {
            var now = On<Knife>().ToDictionary(t => t, Angle);
            bool clear = now.All(k =>
            {
                float turn = (k.Value - before.GetValueOrDefault(k.Key, k.Value) + 540) % 360 - 180, landing = k.Value + 4 * turn;
                return Math.Abs(k.Value) > 8 && Math.Abs(landing) > 8 && (Math.Sign(k.Value) == Math.Sign(landing) || Math.Abs(k.Value) > 90);
            });
            if (Holding && frame > 0 && clear) break;
            before = now;
            Do("wait 0.02");
        }
        return Do("tap", "wait 0.3");
    }

    /// <summary>Throws so that the knife lands on the first T (knife or apple) on the current circle, which turns for frames until it does.</summary>
    public string ThrowAt<T>(int frames) where T : Component
    {
        Transform target = On<T>().First();
        for (float before = Angle(target), frame = 0; frame < 500; frame++)
        {
            Do("wait 0.02");
            float now = Angle(target), turn = (now - before + 540) % 360 - 180;
            if (Holding && Math.Abs(now + frames * turn) < 2.5) break;
            before = now;
        }
        return Do("tap", "wait 0.3");
    }

    public string ThrowAtApple() => ThrowAt<Coin>(3);
    public string ThrowAtKnife() => ThrowAt<Knife>(2);

    public static bool HasApple => On<Coin>().Any();

    /// <summary>Throws until the current circle breaks, then lets the next one come up.</summary>
    public void Break()
    {
        Circle circle = Current;
        for (int i = 0; i < 20 && circle.Health > 0 && !Shown("PnlContinue"); i++) Throw();
        Assert.True(circle.Health <= 0, "health " + circle.Health + " continue " + Shown("PnlContinue") + " stage " + Text("TxtStage") + " " + string.Join(",", On<Knife>().Select(k => Angle(k).ToString("0"))));
        Do("wait 0.5");
    }

    /// <summary>Breaks the five circles up to the boss, and waits for the boss-defeated panel.</summary>
    public void BeatTheBoss()
    {
        for (int circle = 1; circle <= 5; circle++) Break();
        Do("wait 3");
    }

    /// <summary>From a new game: a knife, then a knife on it, and no thanks to continuing.</summary>
    public string Lose()
    {
        Throw();
        ThrowAtKnife();
        return Do("wait 3", "click BtnNoThank NoThank");
    }
}
