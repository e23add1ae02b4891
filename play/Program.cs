// The start: boots the game as the Unity player would, then reads typed commands (see README).
using System;
using System.Globalization;
using FairyGUI;
using UnityEngine;

/// <summary>
/// Console driver for the game. It boots the engine once, advances engine time after each command,
/// and prints the UI tree so each step's result is visible.
/// </summary>
static class Program
{
    static int Main()
    {
        // Disposed when Main returns, so the servers also stop on "quit" and at end of input.
        using var servers = Servers.GameServers.Start();
        GameHost.Boot();
        // One second of engine time runs before the first dump, so the tree printed first is the
        // state after boot has been stepped.
        EngineLoop.RunFor(1f);
        Console.WriteLine(UITree.Dump());
        string line;
        // The loop ends on a quit request from the game or when ReadLine returns null at end of
        // input. Either way it exits with 0.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts so the argument keeps its inner spaces, e.g. "click a
            // b" gives command "click" and argument "a b".
            string[] parts = line.Trim().Split(' ', 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "": continue;
                case "quit": return 0;
                case "show": break;
                case "click":
                    try
                    {
                        if (!UITree.Click(arg))
                            Console.WriteLine("nothing to click at " + arg);
                    }
                    catch (Exception e)
                    {
                        // A throwing click is only logged. The engine still runs and the tree is
                        // still printed, so one bad command does not end the session.
                        Debug.LogException(e);
                    }
                    EngineLoop.RunFor(0.5f);
                    break;
                case "drag":
                    string[] drag = arg.Split(' ');
                    int n = drag.Length;
                    // The last three tokens are dx, dy and seconds, and everything before them is
                    // the path, which may hold spaces. E.g. "a b 10 0 0.5" drags path "a b" by
                    // (10, 0) over 0.5 s.
                    if (n < 4 || !UITree.Drag(string.Join(" ", drag, 0, n - 3), new Vector2(Number(drag[n - 3]), Number(drag[n - 2])), Number(drag[n - 1])))
                        Console.WriteLine("nothing to drag at " + arg);
                    break;
                case "drop":
                    string[] ends = arg.Split(' ', 2);
                    if (ends.Length < 2 || !UITree.Drop(ends[0], ends[1].Trim()))
                        Console.WriteLine("nothing to drop at " + arg);
                    EngineLoop.RunFor(0.5f);
                    break;
                case "touch":
                    if (!GameHost.Touch(arg))
                        Console.WriteLine("nothing to touch at " + arg);
                    EngineLoop.RunFor(0.5f);
                    break;
                case "type":
                    string[] typed = arg.Split(' ', 2);
                    if (!UITree.Type(typed[0], typed.Length > 1 ? typed[1] : ""))
                        Console.WriteLine("nothing to type into at " + typed[0]);
                    EngineLoop.RunFor(0.5f);
                    break;
                case "key":
                    Input.PressKey(Input.ToKeyCode(arg));
                    EngineLoop.RunFor(0.5f);
                    break;
                case "wait":
                    EngineLoop.RunFor(Number(arg));
                    break;
                default:
                    Console.WriteLine("commands: show, click <path>, drag <path> <dx> <dy> <seconds>, drop <path> <path>, touch <object>, type <path> <text>, key <name>, wait <seconds>, quit");
                    // Skips the tree dump after printing the usage line.
                    continue;
            }
            Console.WriteLine(UITree.Dump());
        }
        return 0;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every locale. Text that is not a number
    /// throws FormatException.
    /// </summary>
    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
