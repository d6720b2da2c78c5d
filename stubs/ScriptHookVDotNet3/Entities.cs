// Stand-in for the game's script API (namespace GTA): entities, blips, models and the enums the mod
// names. Entities live in World.Entities by handle; the loader's commands kill, wreck and move them.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GTA.Math;

namespace GTA
{
    public abstract class Entity
    {
        // Handles of the entities that damaged this one.
        internal readonly HashSet<int> DamagedBy = new HashSet<int>();
        internal readonly string ModelName;
        internal Blip AttachedBlip;
        private Vector3 _position;
        private float _heading;

        internal Entity(string model, Vector3 position, float heading, int health)
        {
            Handle = World.NewHandle();
            ModelName = model;
            _position = position;
            _heading = heading;
            Health = health;
            MaxHealth = health;
            World.Entities[Handle] = this;
        }

        public int Handle { get; private set; }
        public virtual Vector3 Position { get { return _position; } set { _position = value; } }
        public virtual float Heading { get { return _heading; } set { _heading = value; } }
        /// <summary>
        /// Velocity is only stored: each loader frame moves the player's current vehicle by it, and
        /// no other entity ever moves by itself.
        /// </summary>
        public Vector3 Velocity { get; set; }
        public float Speed { get { return Velocity.Length(); } }
        public int Health { get; set; }
        public int MaxHealth { get; set; }
        public bool IsDead { get { return Health <= 0; } }
        public bool IsPersistent { get; set; }

        // Heading h faces (-sin h, cos h): 0 is north (+Y), 90 is west (-X).
        public Vector3 ForwardVector
        {
            get
            {
                // Only the heading is used, so Z is always 0 and a car on a slope still points
                // level, where the game's vector follows the entity's full rotation.
                double r = Heading * System.Math.PI / 180.0;
                return new Vector3((float)-System.Math.Sin(r), (float)System.Math.Cos(r), 0f);
            }
        }

        public Vector3 RightVector
        {
            get
            {
                // Heading 0 gives (1, 0, 0), east; like ForwardVector, this ignores pitch and
                // roll.
                double r = Heading * System.Math.PI / 180.0;
                return new Vector3((float)System.Math.Cos(r), (float)System.Math.Sin(r), 0f);
            }
        }

        public bool Exists()
        {
            Entity e;
            return World.Entities.TryGetValue(Handle, out e) && ReferenceEquals(e, this);
        }

        public virtual void Delete()
        {
            World.Entities.Remove(Handle);
            if (AttachedBlip != null) AttachedBlip.Delete();
        }

        /// <summary>
        /// Only clears the flag; nothing in this world removes entities that are no longer needed,
        /// where the game may clean them up.
        /// </summary>
        public void MarkAsNoLongerNeeded()
        {
            IsPersistent = false;
        }

        public Blip AddBlip()
        {
            if (AttachedBlip == null) AttachedBlip = new Blip(Position, 0f, this);
            return AttachedBlip;
        }

        public static Entity FromHandle(int handle)
        {
            Entity e;
            return World.Entities.TryGetValue(handle, out e) ? e : null;
        }

        public static bool operator ==(Entity a, Entity b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
            return a.Handle == b.Handle;
        }

        public static bool operator !=(Entity a, Entity b) { return !(a == b); }
        public override bool Equals(object obj) { return this == obj as Entity; }
        public override int GetHashCode() { return Handle; }
    }

    public sealed class Ped : Entity
    {
        internal Vehicle InVehicle;
        internal int Seat;
        internal int Killer;
        internal bool Shooting;

        internal Ped(string model, Vector3 position, float heading) : base(model, position, heading, 200)
        {
            Task = new TaskInvoker(this);
            Weapons = new WeaponCollection();
        }

        public int Accuracy { get; set; }
        public int Armor { get; set; }
        public bool KeepTaskWhenMarkedAsNoLongerNeeded { get; set; }
        public RelationshipGroup RelationshipGroup { get; set; }
        public TaskInvoker Task { get; private set; }
        public WeaponCollection Weapons { get; private set; }
        /// <summary>
        /// True only during the frame after the loader's shoot command, not when the ped actually
        /// fires.
        /// </summary>
        public bool IsShooting { get { return Shooting; } }
        public Vehicle CurrentVehicle { get { return InVehicle; } }

        // A seated ped is where its vehicle is and faces its way.
        public override Vector3 Position
        {
            get { return InVehicle != null ? InVehicle.Position : base.Position; }
            set { base.Position = value; }
        }

        public override float Heading
        {
            get { return InVehicle != null ? InVehicle.Heading : base.Heading; }
            set { base.Heading = value; }
        }

        public bool IsInVehicle()
        {
            return InVehicle != null;
        }

        public bool IsInVehicle(Vehicle vehicle)
        {
            return InVehicle != null && InVehicle == vehicle;
        }

        public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            vehicle.SeatPed(this, (int)seat);
        }

        public override void Delete()
        {
            LeaveVehicle();
            base.Delete();
        }

        /// <summary>
        /// Gets out and stands 2 m to the right of the vehicle.
        /// </summary>
        internal void LeaveVehicle()
        {
            if (InVehicle == null) return;
            base.Position = InVehicle.Position + InVehicle.RightVector * 2f;
            base.Heading = InVehicle.Heading;
            InVehicle.Occupants.Remove(Seat);
            InVehicle = null;
        }
    }

    public sealed class Vehicle : Entity
    {
        // Every vehicle has a driver seat (-1) and this many passenger seats (0, 1, 2).
        internal const int PassengerSeats = 3;
        internal readonly SortedDictionary<int, Ped> Occupants = new SortedDictionary<int, Ped>();

        internal Vehicle(string model, Vector3 position, float heading) : base(model, position, heading, 1000)
        {
        }

        public bool IsEngineRunning { get; set; }
        public bool NeedsToBeHotwired { get; set; }

        public Ped Driver
        {
            get
            {
                Ped p;
                return Occupants.TryGetValue((int)VehicleSeat.Driver, out p) ? p : null;
            }
        }

        public bool IsSeatFree(VehicleSeat seat)
        {
            int s = (int)seat;
            return s >= (int)VehicleSeat.Driver && s < PassengerSeats && !Occupants.ContainsKey(s);
        }

        internal bool SeatPed(Ped ped, int seat)
        {
            if (!IsSeatFree((VehicleSeat)seat)) return false;
            ped.LeaveVehicle();
            Occupants[seat] = ped;
            ped.InVehicle = this;
            ped.Seat = seat;
            return true;
        }

        public override void Delete()
        {
            foreach (Ped p in new List<Ped>(Occupants.Values)) p.LeaveVehicle();
            base.Delete();
        }
    }

    public sealed class Blip
    {
        internal readonly Vector3 Position;
        internal readonly float Radius;
        internal readonly Entity Entity;
        internal int Colour;
        internal int Alpha = 255;
        internal int Sprite = 1;
        internal float Scale = 1f;
        internal bool Flashes;
        internal bool ShortRange;

        internal Blip(Vector3 position, float radius, Entity entity)
        {
            Handle = World.NewHandle();
            Position = position;
            Radius = radius;
            Entity = entity;
            World.Blips[Handle] = this;
        }

        public int Handle { get; private set; }
        public string Name { get; set; }

        public bool Exists()
        {
            return World.Blips.ContainsKey(Handle);
        }

        public void Delete()
        {
            World.Blips.Remove(Handle);
            if (Entity != null && Entity.AttachedBlip == this) Entity.AttachedBlip = null;
        }
    }

    public struct Model
    {
        // Names requested so far; a model stays loaded once requested.
        internal static readonly HashSet<string> Loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // The game's ped models are named letters, then _m_ or _f_: s_m_y_cop_01, g_f_y_vagos_01.
        private static readonly Regex PedName = new Regex("^[a-z]+_[mf]_", RegexOptions.IgnoreCase);
        private readonly string _name;

        public Model(string name)
        {
            _name = name;
        }

        internal string Name { get { return _name ?? ""; } }
        /// <summary>
        /// Any non-empty name counts as present, whether or not the game has such a model.
        /// </summary>
        public bool IsInCdImage { get { return Name.Length > 0; } }
        public bool IsLoaded { get { return Loaded.Contains(Name); } }
        /// <summary>
        /// Decided by the name alone: any name that does not match the ped pattern is taken as a
        /// vehicle, where the game asks the model data.
        /// </summary>
        public bool IsVehicle { get { return IsInCdImage && !PedName.IsMatch(Name); } }

        public void Request()
        {
            // The model counts as loaded at once, while the game loads a requested model over
            // later frames.
            if (IsInCdImage) Loaded.Add(Name);
        }

        /// <summary>
        /// Does nothing, so a requested model stays loaded for good.
        /// </summary>
        public void MarkAsNoLongerNeeded()
        {
        }
    }

    public sealed class TaskInvoker
    {
        private readonly Ped _ped;

        internal TaskInvoker(Ped ped)
        {
            _ped = ped;
        }

        // Driving and shooting tasks have no effect: nothing moves by itself.
        public void VehicleShootAtPed(Ped target)
        {
        }

        public void VehicleChase(Ped target)
        {
        }

        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            vehicle.SeatPed(_ped, (int)seat);
        }
    }

    public sealed class WeaponCollection
    {
        // Ammo by weapon hash for every weapon the ped has, and components given to each.
        internal readonly SortedDictionary<uint, int> Ammo = new SortedDictionary<uint, int>();
        internal readonly Dictionary<uint, HashSet<uint>> Components = new Dictionary<uint, HashSet<uint>>();
        internal uint Current;

        public void Give(WeaponHash weapon, int ammoCount, bool equipNow, bool isAmmoLoaded)
        {
            int have;
            Ammo.TryGetValue((uint)weapon, out have);
            Ammo[(uint)weapon] = have + ammoCount;
            if (equipNow) Current = (uint)weapon;
        }
    }

    public struct RelationshipGroup
    {
        internal RelationshipGroup(int hash)
        {
            Hash = hash;
        }

        internal int Hash { get; private set; }
    }

    /// <summary>
    /// Only two seats are named; back seats 1 and 2 exist only as int casts, while
    /// ScriptHookVDotNet names more seats.
    /// </summary>
    public enum VehicleSeat { Driver = -1, Passenger = 0 }

    /// <summary>
    /// Each value is the game's name hash of weapon_ and the lower-case member name, computed as
    /// EFCore.Joaat does.
    /// </summary>
    public enum WeaponHash : uint
    {
        Pistol = 453432689u,
        CombatPistol = 1593441988u,
        APPistol = 584646201u,
        Pistol50 = 2578377531u,
        SNSPistol = 3218215474u,
        HeavyPistol = 3523564046u,
        VintagePistol = 137902532u,
        MicroSMG = 324215364u,
        SMG = 736523883u,
        AssaultSMG = 4024951519u,
        CombatPDW = 171789620u,
        MachinePistol = 3675956304u,
        Gusenberg = 1627465347u,
        PumpShotgun = 487013001u,
        SawnOffShotgun = 2017895192u,
        BullpupShotgun = 2640438543u,
        AssaultShotgun = 3800352039u,
        HeavyShotgun = 984333226u,
        CompactRifle = 1649403952u,
        AssaultRifle = 3220176749u,
        CarbineRifle = 2210333304u,
        AdvancedRifle = 2937143193u,
        SpecialCarbine = 3231910285u,
        BullpupRifle = 2132975508u,
        MG = 2634544996u,
        CombatMG = 2144741730u,
        HeavySniper = 205991906u,
        MarksmanRifle = 3342088282u
    }
}
