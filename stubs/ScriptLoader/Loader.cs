// Stand-in for the game's script loader: loads scripts/*.dll from the folder it runs from, creates
// every GTA.Script subclass, then plays the game's part on the stand-in world, one command a line
// from standard input. Time passes only in frames: one after a key or menu control, many in wait.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Control = GTA.Control;

namespace ScriptLoader
{
    public static class Loader
    {
        public const int FrameMs = 20;
        // Game time after the game has loaded.
        public const int StartTime = 30000;
        public static readonly List<Script> Scripts = new List<Script>();
        private static readonly StringBuilder Errors = new StringBuilder();

        public static void Main()
        {
            List<Assembly> mods = new List<Assembly>();
            // Only compiled assemblies are loaded; the game's loader also compiles .cs and .vb
            // scripts found in that folder.
            foreach (string dll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts"), "*.dll"))
                mods.Add(Assembly.LoadFrom(dll));
            Console.WriteLine(Start(mods));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string reply = Run(line);
                if (reply.Length > 0) Console.WriteLine(reply);
            }
        }

        /// <summary>
        /// Resets the world and creates every script class the assemblies hold.
        /// </summary>
        public static string Start(IEnumerable<Assembly> mods)
        {
            World.Reset();
            Game.GameTime = StartTime;
            Game.IsPaused = false;
            Game.Pressed.Clear();
            GTA.UI.Screen.Drawn.Clear();
            GTA.UI.Screen.Subtitle = null;
            Scripts.Clear();
            List<string> names = new List<string>();
            foreach (Assembly mod in mods)
            {
                foreach (Type t in mod.GetTypes())
                {
                    if (t.IsAbstract || !t.IsSubclassOf(typeof(Script))) continue;
                    try
                    {
                        Scripts.Add((Script)Activator.CreateInstance(t));
                        names.Add(t.FullName);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Errors.AppendLine("error: " + t.FullName + " failed to start: " + ex.InnerException);
                    }
                }
            }
            return Reply("loaded " + names.Count + " script(s): " + string.Join(", ", names));
        }

        /// <summary>
        /// Runs one command and returns its answer.
        /// </summary>
        public static string Run(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            Ped player = Game.Player.Character;
            Keys key;
            int n;
            float x, y;
            switch (w[0].ToLowerInvariant())
            {
                case "key":
                    if (w.Length != 2 || !Enum.TryParse(w[1], true, out key)) break;
                    // Only KeyDown is raised, for every script and before the frame's ticks; no
                    // KeyUp follows.
                    foreach (Script s in Scripts.ToArray()) Guard(s, () => s.RaiseKeyDown(key));
                    Frame();
                    return Reply("ok");
                case "up": return Press(Control.FrontendUp);
                case "down": return Press(Control.FrontendDown);
                case "left": return Press(Control.FrontendLeft);
                case "right": return Press(Control.FrontendRight);
                case "enter": return Press(Control.FrontendAccept);
                case "back": return Press(Control.FrontendCancel);
                case "wait":
                    if (w.Length != 2 || !int.TryParse(w[1], out n) || n < 0) break;
                    // Runs one frame for each 20 ms started: wait 30 runs frames at t 0 and 20, so
                    // game time moves 40 ms, and wait 0 runs none.
                    for (int t = 0; t < n; t += FrameMs) Frame();
                    return Reply("ok, game time " + Game.GameTime);
                case "screen": return Screen();
                case "list": return List();
                case "kill":
                    if (w.Length == 2 && w[1] == "all")
                    {
                        int killed = 0;
                        foreach (Entity e in new List<Entity>(World.Entities.Values))
                        {
                            Ped p = e as Ped;
                            if (p != null && p != player && !p.IsDead) { Kill(p); killed++; }
                        }
                        return "killed " + killed;
                    }
                    Ped victim = w.Length == 2 && int.TryParse(w[1], out n) ? Entity.FromHandle(n) as Ped : null;
                    if (victim == null || victim == player) break;
                    Kill(victim);
                    return "killed " + victim.Handle;
                case "wreck":
                    Vehicle wreck = w.Length == 2 && int.TryParse(w[1], out n) ? Entity.FromHandle(n) as Vehicle : null;
                    if (wreck == null) break;
                    wreck.Health = 0;
                    wreck.DamagedBy.Add(player.Handle);
                    return "wrecked " + wreck.Handle;
                case "goto":
                    if (w.Length != 3 || !TryFloat(w[1], out x) || !TryFloat(w[2], out y)) break;
                    if (player.IsInVehicle()) player.CurrentVehicle.Position = new Vector3(x, y, 0f);
                    else player.Position = new Vector3(x, y, 0f);
                    return "player at " + player.Position;
                case "drive":
                    if (w.Length != 2 || !TryFloat(w[1], out x)) break;
                    Vehicle car = player.CurrentVehicle;
                    if (car == null)
                    {
                        car = World.CreateVehicle(new Model("buffalo"), player.Position, player.Heading);
                        car.SeatPed(player, (int)VehicleSeat.Driver);
                    }
                    car.Velocity = car.ForwardVector * x;
                    return "driving vehicle " + car.Handle + " at " + Num(x) + " m/s";
                case "walk":
                    if (player.IsInVehicle())
                    {
                        player.CurrentVehicle.Velocity = Vector3.Zero;
                        player.LeaveVehicle();
                    }
                    return "on foot at " + player.Position;
                case "shoot":
                    player.Shooting = true;
                    return "shooting next frame";
                case "die":
                    player.Health = 0;
                    return "player dead";
                case "pause":
                    if (w.Length != 2 || (w[1] != "on" && w[1] != "off")) break;
                    Game.IsPaused = w[1] == "on";
                    return "paused " + w[1];
                case "player": return Describe(player);
                default:
                    return "error: unknown command: " + w[0];
            }
            return "error: bad argument: " + line.Trim();
        }

        private static string Press(Control control)
        {
            Game.Pressed.Add(control);
            Frame();
            return Reply("ok");
        }

        /// <summary>
        /// One frame: time moves on, the player's vehicle moves, every script ticks (also while
        /// paused), then one-frame inputs end.
        /// </summary>
        private static void Frame()
        {
            Game.GameTime += FrameMs;
            GTA.UI.Screen.Drawn.Clear();
            Vehicle car = Game.Player.Character.CurrentVehicle;
            // This is the only movement in this world: the player's current vehicle advances by
            // velocity times 0.02 s, so 10 m/s moves it 0.2 m a frame, with no steering, collision
            // or traffic.
            if (car != null && !Game.IsPaused) car.Position = car.Position + car.Velocity * (FrameMs / 1000f);
            foreach (Script s in Scripts.ToArray()) Guard(s, s.RaiseTick);
            // A pressed control counts as just pressed for exactly one frame, and so does the
            // shoot command.
            Game.Pressed.Clear();
            Game.Player.Character.Shooting = false;
        }

        // As in the game, a script that throws is aborted and the error is reported.
        private static void Guard(Script s, Action a)
        {
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Scripts.Remove(s);
                Errors.AppendLine("error: " + s.GetType().FullName + " aborted: " + ex);
            }
        }

        private static void Kill(Ped victim)
        {
            Ped player = Game.Player.Character;
            victim.Health = 0;
            // Every loader kill is credited to the player, and also to the player's vehicle when
            // seated; GET_PED_SOURCE_OF_DEATH and HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY answer from
            // these records.
            victim.Killer = player.Handle;
            victim.DamagedBy.Add(player.Handle);
            if (player.IsInVehicle()) victim.DamagedBy.Add(player.CurrentVehicle.Handle);
        }

        private static string Reply(string answer)
        {
            string errors = Errors.ToString();
            Errors.Clear();
            return errors + answer;
        }

        private static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string d in GTA.UI.Screen.Drawn) sb.AppendLine(d);
            bool shown = GTA.UI.Screen.Subtitle != null && Game.GameTime <= GTA.UI.Screen.SubtitleUntil;
            return sb.Append("subtitle: " + (shown ? GTA.UI.Screen.Subtitle : "-")).ToString();
        }

        private static string List()
        {
            List<string> lines = new List<string>();
            foreach (Entity e in World.Entities.Values)
            {
                Ped p = e as Ped;
                Vehicle v = e as Vehicle;
                string where;
                if (p != null) where = p.IsInVehicle() ? "seat " + p.Seat + " of " + p.CurrentVehicle.Handle : "on foot";
                else where = "crew [" + string.Join(",", new List<Ped>(v.Occupants.Values).ConvertAll(c => c.Handle.ToString())) + "]";
                lines.Add(e.Handle + " " + (p != null ? (p == Game.Player.Character ? "player" : "ped") : "vehicle") + " " + e.ModelName
                    + " at " + e.Position + " heading " + Num(e.Heading) + " speed " + Num(e.Speed)
                    + " health " + e.Health + " armour " + (p != null ? p.Armor : 0) + (e.IsDead ? " dead " : " alive ") + where
                    + " blip " + (e.AttachedBlip != null ? e.AttachedBlip.Handle + " colour " + e.AttachedBlip.Colour : "-"));
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static string Describe(Ped player)
        {
            List<string> weapons = new List<string>();
            foreach (KeyValuePair<uint, int> kv in player.Weapons.Ammo)
                weapons.Add((Enum.IsDefined(typeof(WeaponHash), kv.Key) ? ((WeaponHash)kv.Key).ToString() : "0x" + kv.Key.ToString("X8")) + " " + kv.Value);
            Vehicle car = player.CurrentVehicle;
            return "player " + player.Handle + " at " + player.Position + " heading " + Num(player.Heading)
                + " health " + player.Health + "/" + player.MaxHealth + " armour " + player.Armor + " money $" + Game.Player.Money
                + (player.IsDead ? " dead" : "") + Environment.NewLine
                + "weapons: " + (weapons.Count > 0 ? string.Join(", ", weapons) : "none") + Environment.NewLine
                + "vehicle: " + (car != null ? car.Handle + " " + car.ModelName + " speed " + Num(car.Speed) : "none");
        }

        private static bool TryFloat(string s, out float value)
        {
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static string Num(float value)
        {
            return value.ToString("0.0", CultureInfo.InvariantCulture);
        }
    }
}
