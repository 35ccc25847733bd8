using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Game.Tests
{
    /// <summary>One answer of the player stand-in: `stage S | knives K | coins C | open: A, B | screen locked`.</summary>
    public sealed class Status
    {
        public int Stage, Knives, Coins;
        public string[] Open;
        public bool Locked;

        public static Status Parse(string line)
        {
            string[] part = line.Split(" | ");
            return new Status
            {
                Stage = int.Parse(part[0].Substring(6)),
                Knives = int.Parse(part[1].Substring(7)),
                Coins = int.Parse(part[2].Substring(6)),
                Open = part[3].Substring(6) == "-" ? new string[0] : part[3].Substring(6).Split(", "),
                Locked = part[4] == "screen locked",
            };
        }

        public bool IsOpen(string panel) => Open.Any(o => o == panel || o.StartsWith(panel + " "));
    }

    /// <summary>Plays the game as a player does: the player stand-in with typed commands, its save in a folder of its own.</summary>
    public sealed class Player
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        public readonly Dictionary<string, string> Env = new Dictionary<string, string>();
        public List<string> Lines;
        public List<Status> Answers;

        public Player() { Directory.CreateDirectory(DataDir); }

        /// <summary>Runs the game once with these commands (quit is added); Answers holds one status a command.</summary>
        public Player Play(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.Environment["GAME_DATA_DIR"] = DataDir;
            start.Environment["ANALYTICS_SERVER_URL"] = "http://127.0.0.1:9/";
            foreach (var e in Env) start.Environment[e.Key] = e.Value;
            using var game = Process.Start(start);
            var error = game.StandardError.ReadToEndAsync();
            foreach (string c in commands) game.StandardInput.WriteLine(c);
            game.StandardInput.WriteLine("quit");
            game.StandardInput.Close();
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            Lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            Answers = Lines.Where(l => l.StartsWith("stage ")).Select(Status.Parse).ToList();
            if (Lines.Any(l => l.StartsWith("[Exception]")) || error.Result.Length > 0)
                throw new Exception("the game failed:\n" + output + error.Result);
            return this;
        }

        public Status Last => Answers[Answers.Count - 1];

        /// <summary>The saved game as the game wrote it (GameDb.json), to read or to change before the next Play.</summary>
        public JsonNode Save
        {
            get => JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "GameDb.json")));
            set => File.WriteAllText(Path.Combine(DataDir, "GameDb.json"), value.ToJsonString());
        }

        /// <summary>Starts from a saved game at this stage index with these coins (a first run writes the save).</summary>
        public Player At(int stageOrder, int coins = 0)
        {
            if (!File.Exists(Path.Combine(DataDir, "GameDb.json"))) Play();
            JsonNode save = Save;
            save["nowStageOrder"] = stageOrder;
            save["highestStageOrderStay"] = Math.Max(stageOrder, 1);
            save["coinHoldCount"] = coins;
            Save = save;
            return this;
        }

        public bool Printed(string text) => Lines.Any(l => l.Contains(text));
    }
}
