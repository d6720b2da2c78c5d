// Stand-in for the game's script API (namespace GTA): scripts, game state and the world, kept in
// memory and driven by the script loader (stubs/ScriptLoader). A flat, open world where every point
// is street and nothing moves by itself; only the members the mod and the LemonUI replacement call.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public int Interval { get; set; }
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        internal void RaiseTick()
        {
            if (Tick != null) Tick(this, EventArgs.Empty);
        }

        internal void RaiseKeyDown(Keys key)
        {
            if (KeyDown != null) KeyDown(this, new KeyEventArgs(key));
        }
    }

    public enum Control { FrontendUp, FrontendDown, FrontendLeft, FrontendRight, FrontendAccept, FrontendCancel }

    public static class Game
    {
        // Controls pressed in the current frame; the loader clears them after the frame.
        internal static readonly HashSet<Control> Pressed = new HashSet<Control>();

        public static int GameTime { get; internal set; }
        public static bool IsPaused { get; set; }
        public static Player Player { get { return World.ThePlayer; } }

        public static bool IsControlJustPressed(Control control)
        {
            return Pressed.Contains(control);
        }
    }

    public sealed class Player
    {
        internal Player(Ped character)
        {
            Character = character;
        }

        public Ped Character { get; private set; }
        public int Money { get; set; }
    }

    public static class GameplayCamera
    {
        // The camera looks where the player faces.
        public static Vector3 Direction { get { return Game.Player.Character.ForwardVector; } }
    }

    [Flags]
    public enum IntersectFlags { Map = 1, Objects = 16 }

    public struct RaycastResult
    {
        public bool DidHit { get; }
        public Vector3 HitPosition { get; }
    }

    public static class World
    {
        internal static readonly SortedDictionary<int, Entity> Entities = new SortedDictionary<int, Entity>();
        internal static readonly Dictionary<int, Blip> Blips = new Dictionary<int, Blip>();
        // Relationship value set from one group toward another, keyed "from>to".
        internal static readonly Dictionary<string, int> Relationships = new Dictionary<string, int>();
        internal static Player ThePlayer;
        internal static int PlayerGroup = 1;
        private static int _nextHandle;
        private static int _nextGroup;

        /// <summary>
        /// Empties the world and places a new player at the origin, facing north (+Y).
        /// </summary>
        internal static void Reset()
        {
            Entities.Clear();
            Blips.Clear();
            Relationships.Clear();
            Model.Loaded.Clear();
            _nextHandle = 0;
            _nextGroup = PlayerGroup;
            Ped player = new Ped("mp_m_freemode_01", Vector3.Zero, 0f);
            player.RelationshipGroup = new RelationshipGroup(PlayerGroup);
            ThePlayer = new Player(player);
        }

        internal static int NewHandle()
        {
            return ++_nextHandle;
        }

        internal static int NewGroup()
        {
            return ++_nextGroup;
        }

        public static Ped CreatePed(Model model, Vector3 position, float heading)
        {
            if (!model.IsInCdImage || model.IsVehicle) return null;
            return new Ped(model.Name, position, heading);
        }

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading)
        {
            if (!model.IsVehicle) return null;
            return new Vehicle(model.Name, position, heading);
        }

        public static Blip CreateBlip(Vector3 position)
        {
            return new Blip(position, 0f, null);
        }

        public static Blip CreateBlip(Vector3 position, float radius)
        {
            return new Blip(position, radius, null);
        }

        public static Vector3 GetNextPositionOnStreet(Vector3 position)
        {
            return position;
        }

        public static RaycastResult Raycast(Vector3 source, Vector3 target, IntersectFlags options, Entity ignoreEntity)
        {
            // Nothing stands in the way in the open world.
            return new RaycastResult();
        }
    }
}
