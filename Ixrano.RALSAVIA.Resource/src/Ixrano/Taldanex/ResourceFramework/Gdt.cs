using System.Globalization;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ResourceFramework
{
    /// <summary>
    /// An attribute value as written in the data file; the conversions give null when the text does not fit.
    /// </summary>
    internal class Gdt : IGDT
    {
        private readonly string _value;

        internal Gdt(string value)
        {
            _value = value;
        }

        public long? ToLong()
        {
            return long.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : null;
        }

        public double? ToDouble()
        {
            return double.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
        }

        public bool? ToBool()
        {
            return bool.TryParse(_value, out var b) ? b : null;
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
