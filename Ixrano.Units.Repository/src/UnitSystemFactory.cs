/*
 * Builds, once, a registry of unit system types from the id and name in each type's
 * UnitSystemAttribute, indexes it by id, name and type, and creates system instances from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixrano.Units.Repository
{
	internal class UnitSystemFactory
	{
		private static readonly Lazy<UnitSystemFactory> Instance = new Lazy<UnitSystemFactory>(() => new UnitSystemFactory());
		
		private readonly Dictionary<byte, Type> _unitSystemsById;
		private readonly Dictionary<string, Type> _unitSystemsByName;
		private readonly Dictionary<Type, (string name, byte id)> _unitSystemsByType;

		private UnitSystemFactory()
		{
			// Only SI and RalsaviaSI are registered, so a new system type must be added here before
			// UnitRepository can find it.
			var unitSystems = new[]
			{
				(typeof(SI).GetCustomAttribute<UnitSystemAttribute>().Id,  typeof(SI).GetCustomAttribute<UnitSystemAttribute>().Name,  typeof(SI)),
				(typeof(RalsaviaSI).GetCustomAttribute<UnitSystemAttribute>().Id, typeof(RalsaviaSI).GetCustomAttribute<UnitSystemAttribute>().Name, typeof(RalsaviaSI))
			};

			// ToDictionary throws if two systems share an id or a name, which keeps ids and names
			// unique.
			_unitSystemsById = unitSystems.ToDictionary(x => x.Item1, x => x.Item3);
			_unitSystemsByName = unitSystems.ToDictionary(x => x.Item2, x => x.Item3);

			_unitSystemsByType = unitSystems.ToDictionary(x => x.Item3, x => (x.Item2, x.Item1));
		}
		public static bool TryGetType(string name, out Type type)
		{
			return Instance.Value._unitSystemsByName.TryGetValue(name, out type);
		}

		public static bool TryGetType(byte id, out Type type)
		{
			return Instance.Value._unitSystemsById.TryGetValue(id, out type);
		}

		public static bool Contains(Type type)
		{
			return Instance.Value._unitSystemsByType.ContainsKey(type);
		}

		public static IEnumerable<Type> AllTypes => Instance.Value._unitSystemsByType.Keys;

		public static UnitSystem CreateUnitSystem(Type type)
		{
			if (Instance.Value._unitSystemsByType.TryGetValue(type, out var info))
			{
				// Passes the attribute's id and name to the type's (byte, string) constructor.
				return (UnitSystem) Activator.CreateInstance(type, info.id, info.name);
			}

			throw new Exception("Unknown unit system type: " + type);
		}
	}
}
