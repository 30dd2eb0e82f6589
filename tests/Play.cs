using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a new run of the player on the host's scenes, in a working folder of its own.</summary>
public abstract class Play
{
    static Play() => Program.RegisterScenes();

    protected Play() => NewRun();

    protected static void NewRun()
    {
        Engine.Reset();
        Keyboard.current = new Keyboard();
        Gamepad.current = null;
        Program.Hold();
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static void Frames(int count, params string[] keys)
    {
        Program.Hold(keys);
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Menu, then Game with its scripts started; the difficulty is read after 1.5 s.</summary>
    protected static Player StartGame()
    {
        Load("Menu");
        Load("Game");
        Frames(1);
        return Program.Player;
    }

    /// <summary>Moves the stars to the given places, the rest far from the player's start.</summary>
    protected static GameObject[] PlaceStars(params Vector2[] places)
    {
        GameObject[] stars = Program.Player.stars;
        for (int i = 0; i < stars.Length; i++)
        {
            Vector2 p = i < places.Length ? places[i] : new Vector2(-16 + 8 * i, 7);
            stars[i].transform.position = new Vector3(p.x, p.y, 10);
        }
        return stars;
    }

    protected static string Printed(Action act)
    {
        TextWriter stdout = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        act();
        Console.SetOut(stdout);
        return text.ToString();
    }
}

/// <summary>The headset's far end: a pseudo-terminal of the test's own that the game opens as its port.</summary>
public abstract class Headset : Play
{
    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int write(int fd, byte[] buffer, int count);

    readonly int master = posix_openpt(0x102);

    /// <summary>Starts a game whose menu chose this port.</summary>
    protected Player Connect()
    {
        grantpt(master);
        unlockpt(master);
        Load("Menu");
        Frames(1);
        GameObject.FindGameObjectWithTag("COM").GetComponent<ComScript>().selectedPort = Marshal.PtrToStringAnsi(ptsname(master));
        Load("Game");
        Frames(2);
        return Program.Player;
    }

    protected void Send(params byte[] bytes)
    {
        write(master, bytes, bytes.Length);
        Thread.Sleep(100);
        Frames(1);
    }

    /// <summary>SYNC SYNC, the payload's length, the payload, and its checksum.</summary>
    protected static byte[] Packet(params byte[] payload) =>
        new byte[] { 0xAA, 0xAA, (byte)payload.Length }.Concat(payload).Append((byte)~payload.Sum(b => b)).ToArray();
}
