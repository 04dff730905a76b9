/*
 * Holds one shared, lazily created instance of each unit system and, for each system, a map from
 * its units to their numeric ids. Systems are created on first request through UnitSystemFactory,
 * and their Id-tagged properties are read once by reflection. Encoding and decoding work only
 * against these maps, so a system must have been obtained here before its units can be encoded.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixrano.Units.Repository
{
	public class UnitRepository
	{
		private static readonly Lazy<UnitRepository> Repository = new Lazy<UnitRepository>(() => new UnitRepository());

		private readonly ConcurrentDictionary<Type, UnitSystem> _unitSystems = new ConcurrentDictionary<Type, UnitSystem>();
		private readonly ConcurrentDictionary<UnitSystem, ConcurrentDictionary<Unit, short>> _units = new ConcurrentDictionary<UnitSystem, ConcurrentDictionary<Unit, short>>();

		/// <summary>
		/// Enumerating creates and caches each registered system on first use.
		/// </summary>
		public static IEnumerable<UnitSystem> UnitSystems =>
			UnitSystemFactory
				.AllTypes
				.Select(type => Repository.Value._unitSystems.GetOrAdd(type, CreateUnitSystem));

		public static IEnumerable<Unit> AllUnits => 
			UnitSystems
				.SelectMany(system => system.Units)
				.Distinct();

		public static UnitSystem GetUnitSystem(string name)
		{
			if (UnitSystemFactory.TryGetType(name, out var type))
			{
				return Repository.Value._unitSystems.GetOrAdd(type, CreateUnitSystem);
			}

			throw new Exception("Unknown unit system: " + name);
		}

		public static UnitSystem GetUnitSystem(byte id)
		{
			if (UnitSystemFactory.TryGetType(id, out var type))
			{
				return Repository.Value._unitSystems.GetOrAdd(type, CreateUnitSystem);
			}

			throw new Exception("Unknown unit system: " + id);
		}

		public static TUnitSystem GetUnitSystem<TUnitSystem>() where TUnitSystem : UnitSystem
		{
			if (UnitSystemFactory.Contains(typeof(TUnitSystem)))
			{
				return (TUnitSystem)Repository.Value._unitSystems.GetOrAdd(typeof(TUnitSystem), CreateUnitSystem);
			}

			throw new Exception("Unknown unit system: " + typeof(TUnitSystem));
		}

		public static byte[] EncodeUnit(Unit unit)
		{
			if (Repository.Value._units.TryGetValue(unit.UnitSystem, out var system) &&
			    system.TryGetValue(unit, out var value))
			{
				// Byte 0 is format 1, byte 1 the system id, and bytes 2 and 3 the unit id with the
				// high byte first: MetresPerHour in RALSAVIA-SI, id 500 = 0x01F4, becomes {1, 2, 1,
				// 244}.
				return new[] {(byte) 1, unit.UnitSystem.Id, (byte) (value >> 8), (byte) value};

			}

			throw new Exception("Only pre defined units can be encoded");
		}

		public static Unit DecodeUnit(byte[] code)
		{
			// The system is resolved first, so an unknown system id throws before the format byte
			// is checked, and this call also makes sure the system's unit map exists.
			var unitSystem = GetUnitSystem(code[1]);

			if (code[0] == 1)
			{
				var id = (short) (code[2] << 8 | code[3]);
				if (Repository.Value._units.TryGetValue(unitSystem, out var system))
				{
					// Returns null when no unit has the id, and SingleOrDefault throws if two
					// units share it.
					return system
						.Where(unit => unit.Value == id)
						.Select(unit => unit.Key)
						.SingleOrDefault();
				}
			}

			throw new Exception("Could not resolve unit");
		}

		private static UnitSystem CreateUnitSystem(Type type)
		{
			var unitSystem = UnitSystemFactory.CreateUnitSystem(type);
			// Inherited public properties are included, so RalsaviaSI maps SI's ids as well as its
			// own. ToDictionary throws if two properties yield equal units.
			var units = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
				.Where(p => typeof(Unit).IsAssignableFrom(p.PropertyType))
				.Where(p => p.GetCustomAttribute<IdAttribute>() != null)
				.ToDictionary(p => (Unit)p.GetValue(unitSystem), p => p.GetCustomAttribute<IdAttribute>().Id);
			
			if (Repository.Value._units.TryAdd(unitSystem, new ConcurrentDictionary<Unit, short>(units)))
			{
				return unitSystem;
			}

			throw new Exception("Error creating unit system");
		}
	}
}
