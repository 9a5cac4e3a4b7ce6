// Stand-in for the game's Main, Login and Game servers: runs the Server with an answers file until Ctrl+C.
// dotnet run --project stubs/GameServer [other.json ...]
// answers.json beside the executable, each other file's answers replacing those of the same commands.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            JObject answers = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "answers.json")));
            foreach (string path in args)
            {
                answers.Merge(JObject.Parse(File.ReadAllText(path)), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }
            Server server = new Server(answers.ToString());
            server.Start();
            Console.WriteLine("GameServer: answering from answers.json " + string.Join(" ", args));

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
