using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Caravan.Host
{
    /// <summary>
    /// Plays the Unity player's part: points the engine stand-in at the game's data and at a data folder, creates the
    /// scene's non-UI objects and runs the typed commands, one for each action a screen offers the player.
    /// </summary>
    public static class Host
    {
        private class Command
        {
            public string Usage;
            public Action<string[]> Run;
        }

        private static readonly SortedDictionary<string, Command> commands = new SortedDictionary<string, Command>();

        /// <summary>
        /// Where <see cref="Print"/> writes; tests may capture it.
        /// </summary>
        public static TextWriter Output = Console.Out;

        /// <summary>
        /// True once the game has asked to quit (Application.Quit).
        /// </summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Starts the game as the Unity player does: data folders, the scene's objects (host/scene.json), the commands
        /// and a first frame.
        /// </summary>
        public static void Boot(string resourcesPath = null, string dataPath = null)
        {
            ResetProcessStatics();
            QuitRequested = false;

            if (resourcesPath != null)
            {
                Engine.ResourcesPath = Path.GetFullPath(resourcesPath);
            }
            if (dataPath != null)
            {
                Engine.DataPath = Path.GetFullPath(dataPath);
            }

            new GameObject("_Host").AddComponent<PlayerLoop>();

            // The database registry of the scene
            GameObject data = Resources.Load<GameObject>("Data");
            if (data != null)
            {
                Object.Instantiate(data).name = data.name;
            }

            CreateSceneObjects();

            commands.Clear();
            Register("help", "help - lists the commands", args => Help());
            StartCommands.Register();
            DuelCommands.Register();
            TravelCommands.Register();
            EconomyCommands.Register();
            HeroCommands.Register();
            StoryCommands.Register();
            ScreenCommands.Register();

            Engine.Step();
        }

        /// <summary>
        /// Adds a typed command; usage is its help line.
        /// </summary>
        public static void Register(string name, string usage, Action<string[]> run)
        {
            commands[name] = new Command { Usage = usage, Run = run };
        }

        /// <summary>
        /// Runs one typed command line; errors are printed.
        /// </summary>
        public static void Execute(string line)
        {
            string[] words = Split(line);
            if (words.Length == 0)
            {
                return;
            }

            Command command;
            if (!commands.TryGetValue(words[0].ToLowerInvariant(), out command))
            {
                Print("Unknown command '" + words[0] + "'. Type 'help' for the list.");
                return;
            }

            string[] args = new string[words.Length - 1];
            Array.Copy(words, 1, args, 0, args.Length);
            try
            {
                command.Run(args);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Print("Usage: " + command.Usage);
            }
            catch (Exception e)
            {
                Print("Error: " + e.GetType().Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// Writes a line of output.
        /// </summary>
        public static void Print(string text)
        {
            Output.WriteLine(text);
        }

        private static void Help()
        {
            foreach (Command command in commands.Values)
            {
                Print("  " + command.Usage);
            }
        }

        // Words separated by spaces; "double quotes" keep spaces.
        private static string[] Split(string line)
        {
            List<string> words = new List<string>();
            if (line == null)
            {
                return words.ToArray();
            }

            int i = 0;
            while (i < line.Length)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i]))
                {
                    i++;
                }
                if (i >= line.Length)
                {
                    break;
                }
                int start;
                if (line[i] == '"')
                {
                    start = ++i;
                    while (i < line.Length && line[i] != '"')
                    {
                        i++;
                    }
                    words.Add(line.Substring(start, i - start));
                    i++;
                }
                else
                {
                    start = i;
                    while (i < line.Length && !char.IsWhiteSpace(line[i]))
                    {
                        i++;
                    }
                    words.Add(line.Substring(start, i - start));
                }
            }
            return words.ToArray();
        }

        /// <summary>
        /// Creates the scene's non-UI objects listed in host/scene.json, in order: one GameObject per entry with the
        /// component named by "$type", its serialized fields set from the entry before it wakes (as Unity does).
        /// </summary>
        private static void CreateSceneObjects()
        {
            string json;
            using (Stream stream = typeof(Host).Assembly.GetManifestResourceStream("scene.json"))
            using (StreamReader reader = new StreamReader(stream))
            {
                json = reader.ReadToEnd();
            }

            using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                foreach (JsonElement entry in document.RootElement.EnumerateArray())
                {
                    Type type = FindType(entry.GetProperty("$type").GetString());
                    GameObject gameObject = new GameObject(type.Name);
                    gameObject.SetActive(false);
                    Component component = gameObject.AddComponent(type);
                    JsonUtility.FromJsonOverwrite(entry.GetRawText(), component);
                    gameObject.SetActive(true);
                }
            }
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new InvalidOperationException("scene.json: unknown type " + name);
        }

        /// <summary>
        /// A new player process starts with empty statics; the host (and every test) may boot several times in one
        /// process, so what a start relies on is set back as a fresh start finds it: the singletons' instances, the
        /// quitting flag and the log files' paths (they lie in the data folder).
        /// </summary>
        private static void ResetProcessStatics()
        {
            const BindingFlags Statics = BindingFlags.Static | BindingFlags.NonPublic;
            foreach (Type type in typeof(LocalPlayer).Assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
                {
                    continue;
                }
                if (typeof(MonoBehaviour).IsAssignableFrom(type))
                {
                    if (typeof(ISingleton).IsAssignableFrom(type))
                    {
                        Type singleton = typeof(MonoBehaviourSingleton<>).MakeGenericType(type);
                        singleton.GetField("instance", Statics).SetValue(null, null);
                        singleton.GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
                    }
                }
                else if (type.GetConstructor(Type.EmptyTypes) != null)
                {
                    typeof(Singleton<>).MakeGenericType(type).GetField("s_instance", Statics).SetValue(null, null);
                }
            }
            typeof(CachedMonoBehaviour).GetProperty("IsApplicationShuttingDown").GetSetMethod(true).Invoke(null, new object[] { false });
            typeof(LogFile).GetField("logFile", Statics).SetValue(null, null);
            typeof(TravelLog).GetField("logFile", Statics).SetValue(null, null);
        }

        /// <summary>
        /// The host's own scene object: learns when the game quits.
        /// </summary>
        private class PlayerLoop : MonoBehaviour
        {
            private void OnApplicationQuit()
            {
                QuitRequested = true;
            }
        }
    }
}
