using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Gives each test a fresh world, as a new run of the program on a new device: no objects, an empty loop,
    /// the game's static state as loaded, and empty prefs in a new folder.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            NewProcess();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            PlayerPrefs.Reload();
            PlayerPrefs.DeleteAll();
            Scenes.Register();
        }

        static readonly Dictionary<FieldInfo, object> loaded = Snapshot();

        /// <summary>
        /// The game's static fields as the program loads them.
        /// </summary>
        static Dictionary<FieldInfo, object> Snapshot()
        {
            var values = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(SoomlaStart).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.Name.StartsWith("<")))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    values[f] = f.GetValue(null);
            }
            return values;
        }

        static void NewProcess()
        {
            Engine.Reset();
            foreach (var field in loaded)
                field.Key.SetValue(null, field.Value);
        }

        /// <summary>
        /// Starts the program and waits for the main scene's menu.
        /// </summary>
        protected static void StartGame()
        {
            Engine.LoadScene(0);
            Program.Wait(4);
        }

        /// <summary>
        /// Quits and starts the program again on the same device.
        /// </summary>
        protected static void Restart()
        {
            Application.Quit();
            NewProcess();
            PlayerPrefs.Reload();
            StartGame();
        }

        protected static T Find<T>(string name) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
        }

        protected static string Texts()
        {
            return Program.ScreenText().Split('\n')[1].Substring("texts: ".Length);
        }
    }
}
