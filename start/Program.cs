// The start: does the host's part as Unity's boot scene would (canvas, boot object, frames) and
// runs typed commands: click PATH, type PATH TEXT, drag PATH DX DY, wait SECONDS, show, quit.
// Usage: dotnet run --project start [-- PERSISTENT_DATA_DIR]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// 33 ms per frame gives about 30 frames a second (1000 / 33 ≈ 30.3). The wait command also
    /// converts seconds to frames with this value.
    /// </summary>
    const int FrameMs = 33;

    /// <summary>
    /// A monotonic clock running from program start. nextFrame is the elapsed millisecond count at
    /// which the current frame's wait ends.
    /// </summary>
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static long nextFrame;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // An optional first argument sets persistentDataPath to an absolute path, resolved
            // against the working directory. This happens before the host reset and before
            // GameManager is created.
            Application.persistentDataPath = System.IO.Path.GetFullPath(args[0]);
        }
        // The order is: host reset, then the Canvas, then GameManager, all before the first frame
        // runs.
        Host.Reset();
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("GameManager").AddComponent<GameManager>();

        // stdin is read on its own thread; commands run on the main loop between frames.
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Add(line);
            }
            // End of input queues a final quit, so closing stdin ends the main loop the same way
            // the command does.
            commands.Add("quit");
        });
        // A background thread does not keep the process alive, so returning from Main ends the
        // program even while ReadLine is blocked.
        reader.IsBackground = true;
        reader.Start();

        while (true)
        {
            string line;
            // Every queued command runs before the next frame. If one returns false (quit), Main
            // returns at once and any later commands are dropped.
            while (commands.TryTake(out line))
            {
                if (!Run(line.Trim()))
                {
                    return;
                }
            }
            Frame();
            // The game side can also stop the loop through Host.QuitRequested.
            if (Host.QuitRequested)
            {
                return;
            }
        }
    }

    // One frame, paced to about 30 a second.
    static void Frame()
    {
        Host.Frame();
        // Frames follow a fixed grid: each one adds 33 ms to the target and sleeps only the
        // remainder. If a frame ran late (target 330, elapsed 340, sleep −10), the target jumps to
        // now, so no burst of catch-up frames follows.
        nextFrame += FrameMs;
        long sleep = nextFrame - clock.ElapsedMilliseconds;
        if (sleep > 0)
        {
            Thread.Sleep((int)sleep);
        }
        else
        {
            nextFrame = clock.ElapsedMilliseconds;
        }
    }

    static bool Run(string line)
    {
        // The line splits into at most three parts, so the third keeps the rest of the line with
        // its spaces; type uses it as TEXT.
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        switch (parts[0])
        {
            case "quit":
                return false;
            case "show":
                Console.WriteLine(Host.Show());
                break;
            case "wait":
                float seconds;
                if (parts.Length < 2 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    Console.WriteLine("usage: wait SECONDS");
                    break;
                }
                // wait 1 runs ceil(1000 / 33) = 31 frames, and wait 0 runs none. Commands typed
                // meanwhile queue up and run afterwards.
                for (int i = 0; i < Math.Ceiling(seconds * 1000 / FrameMs); i++)
                {
                    Frame();
                }
                Console.WriteLine("waited " + seconds + " s");
                break;
            case "click":
                if (parts.Length < 2)
                {
                    Console.WriteLine("usage: click PATH");
                    break;
                }
                // The path is everything after the first space, so a click path may contain
                // spaces, unlike a drag path.
                string clickPath = line.Substring(line.IndexOf(' ') + 1).Trim();
                Console.WriteLine("click " + clickPath + ": " + (Host.Click(clickPath) ? "ok" : "not found"));
                // One frame runs after each click, type or drag, so its effects are processed
                // before the next command.
                Frame();
                break;
            case "drag":
                // drag splits on every space, so exactly four words are required and PATH cannot
                // contain a space.
                string[] drag = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float dx, dy;
                if (drag.Length != 4 || !float.TryParse(drag[2], out dx) || !float.TryParse(drag[3], out dy))
                {
                    Console.WriteLine("usage: drag PATH DX DY");
                    break;
                }
                Console.WriteLine("drag " + drag[1] + ": " + (Host.Drag(drag[1], dx, dy) ? "ok" : "not found"));
                Frame();
                break;
            case "type":
                if (parts.Length < 3)
                {
                    Console.WriteLine("usage: type PATH TEXT");
                    break;
                }
                Console.WriteLine("type " + parts[1] + ": " + (Host.Type(parts[1], parts[2]) ? "ok" : "not found"));
                Frame();
                break;
            default:
                Console.WriteLine("unknown command: " + parts[0] + " (click PATH, type PATH TEXT, drag PATH DX DY, wait SECONDS, show, quit)");
                break;
        }
        return true;
    }
}
