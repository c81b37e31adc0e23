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
        Thread input = new Thread(delegate()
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
                try
                {
                    if (words.Length > 1 && words[0] == "wait")
                        waitUntil = now + double.Parse(words[1]);
                    else if (words.Length > 1 && words[0] == "server" && server != null)
                        ServerCommand(server, words);
                    else
                        scene.Command(line);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine(TableScene.Help);
                }
            }
            Thread.Sleep(15);
        }
        if (server != null)
            server.Stop();
    }

    /// <summary>For tries: what only the server decides (seats are server sites 0..3).</summary>
    static void ServerCommand(TableServer server, string[] words)
    {
        int[] n = new int[words.Length - 2];
        for (int i = 0; i < n.Length; i++)
            n[i] = int.Parse(words[i + 2]);
        switch (words[1])
        {
            case "drop": server.DropClient(); break;
            case "leave": server.BotLeave((byte)n[0]); break;
            case "item": server.UseItem(n[0], (byte)n[1], (byte)n[2], n[3], n[4]); break;
            case "away": server.SendAway(); break;
            case "coins": server.Coins[n[0]] = n[1]; break;
            default: Console.WriteLine(TableScene.Help); break;
        }
    }
}
