// Stand-in for the game's script API (namespace GTA.Native): native calls by name. The stand-in
// numbers the names itself; the natives below record their state on the in-memory world and answer
// from it, and any other call (raw hash numbers included) is ignored and gives the default result.
using System;
using System.Globalization;
using GTA.Math;

namespace GTA.Native
{
    public enum Hash : ulong
    {
        ADD_RELATIONSHIP_GROUP = 1,
        CLEAR_VEHICLE_CUSTOM_PRIMARY_COLOUR,
        CLEAR_VEHICLE_CUSTOM_SECONDARY_COLOUR,
        DRAW_RECT,
        GET_CLOSEST_VEHICLE_NODE,
        GET_CLOSEST_VEHICLE_NODE_WITH_HEADING,
        GET_NUMBER_OF_PED_DRAWABLE_VARIATIONS,
        GET_NUMBER_OF_PED_PROP_DRAWABLE_VARIATIONS,
        GET_NUM_VEHICLE_MODS,
        GET_PED_SOURCE_OF_DEATH,
        GET_PLAYER_MAX_ARMOR,
        GET_SAFE_COORD_FOR_PED,
        GET_VEHICLE_MAX_NUMBER_OF_PASSENGERS,
        GIVE_WEAPON_COMPONENT_TO_PED,
        HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY,
        HAS_ENTITY_CLEAR_LOS_TO_ENTITY,
        HAS_PED_GOT_WEAPON,
        PLAYER_ID,
        PLAY_SOUND_FRONTEND,
        SET_BLIP_ALPHA,
        SET_BLIP_AS_SHORT_RANGE,
        SET_BLIP_COLOUR,
        SET_BLIP_FLASHES,
        SET_BLIP_SCALE,
        SET_BLIP_SPRITE,
        SET_DRIVER_ABILITY,
        SET_DRIVER_AGGRESSIVENESS,
        SET_PED_AMMO,
        SET_PED_COMBAT_ABILITY,
        SET_PED_COMBAT_ATTRIBUTES,
        SET_PED_COMBAT_RANGE,
        SET_PED_COMPONENT_VARIATION,
        SET_PED_CONFIG_FLAG,
        SET_PED_DEFAULT_COMPONENT_VARIATION,
        SET_PED_INTO_VEHICLE,
        SET_PED_PROP_INDEX,
        SET_PED_RANDOM_COMPONENT_VARIATION,
        SET_PED_RANDOM_PROPS,
        SET_PED_RELATIONSHIP_GROUP_HASH,
        SET_PED_SHOOT_RATE,
        SET_RELATIONSHIP_BETWEEN_GROUPS,
        SET_TASK_VEHICLE_CHASE_BEHAVIOR_FLAG,
        SET_VEHICLE_COLOURS,
        SET_VEHICLE_EXTRA,
        SET_VEHICLE_EXTRA_COLOURS,
        SET_VEHICLE_FORWARD_SPEED,
        SET_VEHICLE_MOD,
        SET_VEHICLE_MOD_KIT,
        SET_VEHICLE_ON_GROUND_PROPERLY,
        SET_VEHICLE_SIREN,
        SET_VEHICLE_WINDOW_TINT,
        TASK_COMBAT_HATED_TARGETS_AROUND_PED,
        TASK_COMBAT_PED,
        TASK_FOLLOW_NAV_MESH_TO_COORD,
        TASK_LEAVE_VEHICLE,
        TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE
    }

    public sealed class InputArgument
    {
        internal readonly object Value;

        private InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(int value) { return new InputArgument(value); }
        public static implicit operator InputArgument(uint value) { return new InputArgument(value); }
        public static implicit operator InputArgument(float value) { return new InputArgument(value); }
        public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
        public static implicit operator InputArgument(string value) { return new InputArgument(value); }
        public static implicit operator InputArgument(OutputArgument value) { return new InputArgument(value); }
        public static implicit operator InputArgument(RelationshipGroup value) { return new InputArgument(value.Hash); }
    }

    public sealed class OutputArgument
    {
        internal object Result;

        public T GetResult<T>()
        {
            return Result is T ? (T)Result : default(T);
        }
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            Run(hash, arguments);
        }

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            object result = Run(hash, arguments);
            return result is T ? (T)result : default(T);
        }

        private static object Run(Hash hash, InputArgument[] a)
        {
            switch (hash)
            {
                case Hash.ADD_RELATIONSHIP_GROUP:
                    Out(a, 1).Result = World.NewGroup();
                    return true;
                case Hash.SET_RELATIONSHIP_BETWEEN_GROUPS:
                    World.Relationships[Int(a, 1) + ">" + Int(a, 2)] = Int(a, 0);
                    return null;
                case Hash.SET_PED_RELATIONSHIP_GROUP_HASH:
                    if (Get<Ped>(a, 0) != null) Get<Ped>(a, 0).RelationshipGroup = new RelationshipGroup(Int(a, 1));
                    return null;
                case Hash.HAS_PED_GOT_WEAPON:
                    return Get<Ped>(a, 0) != null && Get<Ped>(a, 0).Weapons.Ammo.ContainsKey(UInt(a, 1));
                case Hash.SET_PED_AMMO:
                    if (Function.Call<bool>(Hash.HAS_PED_GOT_WEAPON, a)) Get<Ped>(a, 0).Weapons.Ammo[UInt(a, 1)] = Int(a, 2);
                    return null;
                case Hash.GIVE_WEAPON_COMPONENT_TO_PED:
                    if (Function.Call<bool>(Hash.HAS_PED_GOT_WEAPON, a))
                    {
                        WeaponCollection w = Get<Ped>(a, 0).Weapons;
                        if (!w.Components.ContainsKey(UInt(a, 1))) w.Components[UInt(a, 1)] = new System.Collections.Generic.HashSet<uint>();
                        w.Components[UInt(a, 1)].Add(UInt(a, 2));
                    }
                    return null;
                case Hash.SET_BLIP_COLOUR:
                case Hash.SET_BLIP_ALPHA:
                case Hash.SET_BLIP_SPRITE:
                case Hash.SET_BLIP_SCALE:
                case Hash.SET_BLIP_FLASHES:
                case Hash.SET_BLIP_AS_SHORT_RANGE:
                    SetBlip(hash, a);
                    return null;
                case Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY:
                    return Get<Entity>(a, 0) != null && Get<Entity>(a, 0).DamagedBy.Contains(Int(a, 1));
                // Returns the handle that the loader's kill command stored, and 0 for a ped that
                // died any other way.
                case Hash.GET_PED_SOURCE_OF_DEATH:
                    return Get<Ped>(a, 0) != null ? Get<Ped>(a, 0).Killer : 0;
                // Only sets Velocity, and the vehicle moves by it only if it is the player's
                // current one, during the loader's frames.
                case Hash.SET_VEHICLE_FORWARD_SPEED:
                    if (Get<Vehicle>(a, 0) != null) Get<Vehicle>(a, 0).Velocity = Get<Vehicle>(a, 0).ForwardVector * Float(a, 1);
                    return null;
                // Fixed answers that ignore their arguments: player 0, maximum armour 100, 8
                // drawable variations for every ped and slot, and 4 mods for every vehicle and mod
                // type.
                case Hash.PLAYER_ID:
                    return 0;
                case Hash.GET_PLAYER_MAX_ARMOR:
                    return 100;
                case Hash.GET_NUMBER_OF_PED_DRAWABLE_VARIATIONS:
                case Hash.GET_NUMBER_OF_PED_PROP_DRAWABLE_VARIATIONS:
                    return 8;
                case Hash.GET_NUM_VEHICLE_MODS:
                    return 4;
                // 3 for every vehicle, whatever its model.
                case Hash.GET_VEHICLE_MAX_NUMBER_OF_PASSENGERS:
                    return Vehicle.PassengerSeats;
                case Hash.SET_PED_INTO_VEHICLE:
                    if (Get<Ped>(a, 0) != null && Get<Vehicle>(a, 1) != null) Get<Vehicle>(a, 1).SeatPed(Get<Ped>(a, 0), Int(a, 2));
                    return null;
                // The ped is out at once, 2 m to the vehicle's right, with no exit that takes time
                // as in the game.
                case Hash.TASK_LEAVE_VEHICLE:
                    if (Get<Ped>(a, 0) != null) Get<Ped>(a, 0).LeaveVehicle();
                    return null;
                case Hash.GET_CLOSEST_VEHICLE_NODE:
                case Hash.GET_SAFE_COORD_FOR_PED:
                    // Every point is street and safe ground.
                    Out(a, hash == Hash.GET_SAFE_COORD_FOR_PED ? 4 : 3).Result = Point(a);
                    return true;
                case Hash.GET_CLOSEST_VEHICLE_NODE_WITH_HEADING:
                    // The streets run north-south, so every node has heading 0.
                    Out(a, 3).Result = Point(a);
                    Out(a, 4).Result = 0f;
                    return true;
                // True whenever both entities exist and are alive, whatever distance or obstacles
                // lie between them.
                case Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY:
                    return Get<Entity>(a, 0) != null && !Get<Entity>(a, 0).IsDead && Get<Entity>(a, 1) != null && !Get<Entity>(a, 1).IsDead;
                // Nothing is drawn: the rectangle is only recorded as a text line in the screen
                // list, which the next frame clears.
                case Hash.DRAW_RECT:
                    UI.Screen.Drawn.Add(string.Format(CultureInfo.InvariantCulture,
                        "rect ({0:0.000},{1:0.000}) {2:0.000}x{3:0.000} rgba({4},{5},{6},{7})",
                        Float(a, 0), Float(a, 1), Float(a, 2), Float(a, 3), Int(a, 4), Int(a, 5), Int(a, 6), Int(a, 7)));
                    return null;
                default:
                    return null;
            }
        }

        private static void SetBlip(Hash hash, InputArgument[] a)
        {
            Blip b;
            if (!World.Blips.TryGetValue(Int(a, 0), out b)) return;
            if (hash == Hash.SET_BLIP_COLOUR) b.Colour = Int(a, 1);
            else if (hash == Hash.SET_BLIP_ALPHA) b.Alpha = Int(a, 1);
            else if (hash == Hash.SET_BLIP_SPRITE) b.Sprite = Int(a, 1);
            else if (hash == Hash.SET_BLIP_SCALE) b.Scale = Float(a, 1);
            else if (hash == Hash.SET_BLIP_FLASHES) b.Flashes = Int(a, 1) != 0;
            else b.ShortRange = Int(a, 1) != 0;
        }

        private static object Arg(InputArgument[] a, int i)
        {
            return i < a.Length && a[i] != null ? a[i].Value : null;
        }

        private static int Int(InputArgument[] a, int i)
        {
            object v = Arg(a, i);
            if (v is bool) return (bool)v ? 1 : 0;
            if (v is uint) return unchecked((int)(uint)v);
            return v == null || v is string || v is OutputArgument ? 0 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        }

        private static uint UInt(InputArgument[] a, int i)
        {
            return unchecked((uint)Int(a, i));
        }

        private static float Float(InputArgument[] a, int i)
        {
            object v = Arg(a, i);
            return v is float ? (float)v : Int(a, i);
        }

        private static Vector3 Point(InputArgument[] a)
        {
            return new Vector3(Float(a, 0), Float(a, 1), Float(a, 2));
        }

        private static OutputArgument Out(InputArgument[] a, int i)
        {
            return Arg(a, i) as OutputArgument ?? new OutputArgument();
        }

        private static T Get<T>(InputArgument[] a, int i) where T : Entity
        {
            return Entity.FromHandle(Int(a, i)) as T;
        }
    }
}
