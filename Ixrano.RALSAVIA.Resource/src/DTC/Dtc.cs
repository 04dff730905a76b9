/*
 * Turns a hexadecimal id string, such as "1A2B" giving 6699, into a fixed unsigned identifier.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;
using System;

namespace Ixrano.RALSAVIA.Resource.DTC
{
    internal class Dtc : IDtc
    {
        internal Dtc(string id)
        {
            // A "0x" prefix, non-hex characters or more than eight hex digits make parsing throw.
            Id = UInt32.Parse(id, System.Globalization.NumberStyles.HexNumber);
        }

        public uint Id { get; }
    }
}
