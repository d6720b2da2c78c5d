using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ScriptLoader;
using Xunit;

// The game API stand-in is one world per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EFS.Tests
{
    /// <summary>
    /// A ped or vehicle as the loader's list command shows it.
    /// </summary>
    public sealed class Unit
    {
        public int Handle;
        public string Kind;
        public string Model;
        public float X;
        public float Y;
        public float Heading;
        public bool Dead;
        public string Where;
    }

    /// <summary>
    /// Each test starts with an empty scripts folder and drives EFS.dll the way the loader does:
    /// key presses, menu controls, frames and world commands.
    /// </summary>
    public abstract class ModTest
    {
        protected static readonly string Scripts = Path.GetDirectoryName(EFConfig.FilePath);
        private static readonly Regex ListLine = new Regex(
            @"^(\d+) (\w+) (\S+) at \(([-\d.]+), ([-\d.]+), [-\d.]+\) heading ([-\d.]+) .* (alive|dead) (.*) blip ");

        protected ModTest()
        {
            if (Directory.Exists(Scripts)) Directory.Delete(Scripts, true);
            Directory.CreateDirectory(Scripts);
        }

        protected static void WriteFile(string name, params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Scripts, name), lines);
        }

        protected static string ReadFile(string name)
        {
            string path = Path.Combine(Scripts, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        protected static string Start()
        {
            return Loader.Start(new[] { typeof(EF_Script).Assembly });
        }

        protected static string Run(params string[] commands)
        {
            return string.Join(Environment.NewLine, commands.Select(Loader.Run));
        }

        protected static string Screen()
        {
            return Loader.Run("screen");
        }

        protected static EFCore Core
        {
            get
            {
                FieldInfo core = typeof(EF_Script).GetField("_core", BindingFlags.NonPublic | BindingFlags.Instance);
                return (EFCore)core.GetValue(Loader.Scripts.OfType<EF_Script>().Single());
            }
        }

        /// <summary>
        /// Opens the main menu when no menu is shown, then moves down to the item.
        /// </summary>
        protected static void Select(string title)
        {
            if (!Screen().Contains("text (60,40) EFS")) Run("wait 300", "key F5");
            for (int i = 0; i < 50; i++)
            {
                string selected = Screen().Split('\n').FirstOrDefault(l => l.Contains(") > ")) ?? "";
                if (Regex.IsMatch(selected, @"\) > (\[.\] )?" + Regex.Escape(title))) return;
                Run("down");
            }
            throw new InvalidOperationException("no menu item " + title + " in" + Environment.NewLine + Screen());
        }

        protected static string GoTo(float x, float y)
        {
            return Loader.Run(string.Format(CultureInfo.InvariantCulture, "goto {0} {1}", x, y));
        }

        protected static void Choose(string title)
        {
            Select(title);
            Run("enter");
        }

        protected static void Options(string title)
        {
            Choose("SETTINGS");
            Select(title);
        }

        protected static void WantedOn()
        {
            Choose("WANTED ACTIVE");
        }

        protected static List<Unit> Units()
        {
            List<Unit> units = new List<Unit>();
            foreach (string line in Loader.Run("list").Split('\n'))
            {
                Match m = ListLine.Match(line.Trim());
                if (!m.Success) continue;
                units.Add(new Unit
                {
                    Handle = int.Parse(m.Groups[1].Value),
                    Kind = m.Groups[2].Value,
                    Model = m.Groups[3].Value,
                    X = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture),
                    Y = float.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture),
                    Heading = float.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture),
                    Dead = m.Groups[7].Value == "dead",
                    Where = m.Groups[8].Value
                });
            }
            return units;
        }

        /// <summary>
        /// Living peds of the mod, in the world and not the player.
        /// </summary>
        protected static List<Unit> LivingPeds()
        {
            return Units().Where(u => u.Kind == "ped" && !u.Dead).ToList();
        }

        /// <summary>
        /// Spawns units through the menu's spawn item until the core reports the composition full.
        /// </summary>
        protected static void FillComposition()
        {
            for (int i = 0; i < 40; i++)
            {
                Choose("SPAWN A UNIT");
                Run("wait 200");
                if (Screen().Contains("Full composition")) return;
            }
            throw new InvalidOperationException("composition never full");
        }
    }
}
