using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameServer;

/// <summary>
/// The start: runs the game-server stand-in in-process on GameConfig's port (unless a port is
/// given: then it joins the server already there), builds the table, steps the engine in real
/// time and turns typed lines into the player's clicks.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        TableServer server = null;
        int port = GameConfig.ServerPort;
        if (args.Length > 0)
        {
            port = int.Parse(args[0]);
        }
        else
        {
            server = new TableServer(port);
            server.Start();
        }
        TableScene scene = new TableScene();
        scene.Connect(port);
        Console.WriteLine(TableScene.Help);

        Queue<string> lines = new Queue<string>();
        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lock (lines) lines.Enqueue(line);
            }
            lock (lines) lines.Enqueue("quit");
        });
        input.IsBackground = true;
        input.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            scene.Step((float)(now - last));
            last = now;
            string line = null;
            lock (lines)
            {
                if (now >= waitUntil && lines.Count > 0)
                    line = lines.Dequeue();
            }
            if (line != null)
            {
                Console.WriteLine("> " + line);
                string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && words[0] == "quit")
                    break;
                if (words.Length > 1 && words[0] == "wait")
                    waitUntil = now + double.Parse(words[1]);
                else
                    scene.Command(line);
            }
            Thread.Sleep(15);
        }
        if (server != null)
            server.Stop();
    }
}
