// Stand-in for the game's Main, Login and Game servers: runs the Server with an answers file until Ctrl+C.
// dotnet run --project stubs/GameServer [answers.json]   (default: answers.json beside the executable)
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "answers.json");
            Server server = new Server(File.ReadAllText(path));
            server.Start();
            Console.WriteLine("GameServer: answering from " + path);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.WaitOne();
            server.Stop();
        }
    }
}
