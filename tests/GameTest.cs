using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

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
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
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

        /// <summary>
        /// Presses Play and taps through the tutorial.
        /// </summary>
        protected static void Play()
        {
            Program.Click("Play");
            Program.Tap(540, 960);
        }

        /// <summary>
        /// Plays a run (with points given on the way) until it falls off, and waits for the game-over panel.
        /// </summary>
        protected static void RunToGameOver(int points = 0)
        {
            Play();
            if (points > 0)
                GameController.Instance.GivePoints(points);
            Program.Wait(5);
        }

        /// <summary>
        /// The promo button that the game-over panel shows, or null.
        /// </summary>
        protected static string Promo()
        {
            string[] promos = { "EarnDiamonds", "PromoShare", "FreeGift", "UnlockCharacter" };
            return UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name).FirstOrDefault(promos.Contains);
        }

        /// <summary>
        /// The effects playing from the pool.
        /// </summary>
        protected static string[] Sounds()
        {
            return AudioSourcePoolManager.Instance.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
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
