// Stand-in for the Unity player (not Unity's code): the start program that boots the game and runs its frames.
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>The Unity player's part: boot, run frames at 60 a second, do the typed commands in order.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            GameHost.Boot(args.Length > 0 ? args[0] : null);
            Driver driver = new Driver(true);
            ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
            bool ended = false;
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
                Volatile.Write(ref ended, true);
            });
            reader.IsBackground = true;
            reader.Start();
            while (!Engine.QuitRequested)
            {
                string line;
                if (lines.TryDequeue(out line))
                {
                    if (line.Trim().Length == 0) continue;
                    Engine.Out("> " + line);
                    driver.Execute(line);
                }
                else if (Volatile.Read(ref ended) && lines.IsEmpty)
                {
                    break;
                }
                else
                {
                    driver.Frames(1);
                }
            }
            Engine.Quit();
        }
    }
}
