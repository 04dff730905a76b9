using System;

namespace Ixrano.Units
{
    /// <summary>
    /// The number of a predefined unit within its unit system, used when a unit is encoded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IdAttribute : Attribute
    {
        public IdAttribute(short id)
        {
            Id = id;
        }

        public short Id { get; }
    }
}
