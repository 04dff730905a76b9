using System;

namespace Ixrano.Units
{
    /// <summary>
    /// The id and name a unit system is registered and created with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UnitSystemAttribute : Attribute
    {
        public UnitSystemAttribute(byte id, string name)
        {
            Id = id;
            Name = name;
        }

        public byte Id { get; }

        public string Name { get; }
    }
}
