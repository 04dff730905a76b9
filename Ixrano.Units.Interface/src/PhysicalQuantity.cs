/*
 * Represents a physical quantity as nine integer exponents over length, time, mass, temperature,
 * amount of substance, electric current, luminous intensity, plane angle and solid angle. Create
 * builds every instance from exponents and keeps a static registry from exponent sets to names.
 * The static properties register the standard names as they initialize. The arithmetic operators
 * call Create without a name, so their results pick up a registered name when one matches. Aliases
 * made with the public constructor share exponents with a registered quantity but stay out of the
 * registry. Equality and hashing rest on the exponents, with names only able to tell two
 * quantities apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.Units.Interface
{
    public sealed class PhysicalQuantity : IEquatable<PhysicalQuantity>
    {
        /// <summary>
        /// Indexed 0 to 8 in the order of Create's parameters, from length to solid angle, as the
        /// exponent properties read them.
        /// </summary>
        private readonly ExponentCollection _exponents;
        /// <summary>
        /// Shared by every instance; it must stay declared above the static properties, because
        /// static initializers run in textual order and each property calls Create, which reads and
        /// writes this dictionary.
        /// </summary>
        private static readonly Dictionary<ExponentCollection, string> namedQuantities = new Dictionary<ExponentCollection, string>();

        #region Fundamental Quantities
        /// <summary>
        /// Every named Create call registers its exponents, so no two properties in these regions
        /// may share an exponent set, or type initialization throws.
        /// </summary>
        public static PhysicalQuantity Dimensionless { get; } = Create(0, 0, 0, 0, 0, 0, 0, 0, 0, "Dimensionless");

        public static PhysicalQuantity Length { get; } = Create(1, 0, 0, 0, 0, 0, 0, 0, 0, "Length");

        public static PhysicalQuantity Time { get; } = Create(0, 1, 0, 0, 0, 0, 0, 0, 0, "Time");

        public static PhysicalQuantity Mass { get; } = Create(0, 0, 1, 0, 0, 0, 0, 0, 0, "Mass");

        public static PhysicalQuantity MassFlow { get; } = Create(0, -1, 1, 0, 0, 0, 0, 0, 0, "MassFlow");

        public static PhysicalQuantity Temperature { get; } = Create(0, 0, 0, 1, 0, 0, 0, 0, 0, "Temperature");

        public static PhysicalQuantity AmountOfSubstance { get; } = Create(0, 0, 0, 0, 1, 0, 0, 0, 0, "AmountOfSubstance");

        public static PhysicalQuantity ElectricCurrent { get; } = Create(0, 0, 0, 0, 0, 1, 0, 0, 0, "ElectricCurrent");

        public static PhysicalQuantity LuminousIntensity { get; } = Create(0, 0, 0, 0, 0, 0, 1, 0, 0, "LuminousIntensity");

        public static PhysicalQuantity PlaneAngle { get; } = Create(0, 0, 0, 0, 0, 0, 0, 1, 0, "PlaneAngle");

        public static PhysicalQuantity SolidAngle { get; } = Create(0, 0, 0, 0, 0, 0, 0, 0, 1, "SolidAngle");
        #endregion Fundamental Quantities

        #region Derived Quantities
        public static PhysicalQuantity Area { get; } = Create(2, 0, 0, 0, 0, 0, 0, 0, 0, "Area");

        public static PhysicalQuantity Volume { get; } = Create(3, 0, 0, 0, 0, 0, 0, 0, 0, "Volume");

        public static PhysicalQuantity Velocity { get; } = Create(1, -1, 0, 0, 0, 0, 0, 0, 0, "Velocity");

        public static PhysicalQuantity Acceleration { get; } = Create(1, -2, 0, 0, 0, 0, 0, 0, 0, "Acceleration");

        public static PhysicalQuantity Frequency { get; } = Create(0, -1, 0, 0, 0, 0, 0, 0, 0, "Frequency");

        public static PhysicalQuantity Force { get; } = Create(1, -2, 1, 0, 0, 0, 0, 0, 0, "Force");

        public static PhysicalQuantity Pressure { get; } = Create(-1, -2, 1, 0, 0, 0, 0, 0, 0, "Pressure");

        public static PhysicalQuantity Energy { get; } = Create(2, -2, 1, 0, 0, 0, 0, 0, 0, "Energy");

        public static PhysicalQuantity Power { get; } = Create(2, -3, 1, 0, 0, 0, 0, 0, 0, "Power");

        public static PhysicalQuantity Charge { get; } = Create(0, 1, 0, 0, 0, 1, 0, 0, 0, "Charge");

        public static PhysicalQuantity Voltage { get; } = Create(2, -3, 1, 0, 0, -1, 0, 0, 0, "Voltage");

        public static PhysicalQuantity Capacitance { get; } = Create(-2, 4, -1, 0, 0, 2, 0, 0, 0, "Capacitance");

        public static PhysicalQuantity Resistance { get; } = Create(2, -3, 1, 0, 0, -2, 0, 0, 0, "Resistance");

        public static PhysicalQuantity Conductance { get; } = Create(-2, 3, -1, 0, 0, 2, 0, 0, 0, "Conductance");

        public static PhysicalQuantity MagneticFlux { get; } = Create(2, -2, 1, 0, 0, -1, 0, 0, 0, "MagneticFlux");

        public static PhysicalQuantity MagneticFluxDensity { get; } = Create(0, -2, 1, 0, 0, -1, 0, 0, 0, "MagneticFluxDensity");

        public static PhysicalQuantity Inductance { get; } = Create(2, -2, 1, 0, 0, -2, 0, 0, 0, "Inductance");

        public static PhysicalQuantity LuminousFlux { get; } = Create(0, 0, 0, 0, 0, 0, 1, 0, 1, "LuminousFlux");

        public static PhysicalQuantity Illuminance { get; } = Create(-2, 0, 0, 0, 0, 0, 1, 0, 1, "Illuminance");

        public static PhysicalQuantity CatalyticActivity { get; } = Create(0, -1, 0, 0, 1, 0, 0, 0, 0, "CatalyticActivity");
        #endregion Derived Quantities

        #region Derived Quantities, based on others
        /// <summary>
        /// These copy the exponents of an existing quantity under a new name without registering
        /// it, so arithmetic yielding (0,-1,0,...) is named Frequency, never Rotation.
        /// </summary>
        public static PhysicalQuantity Rotation { get; } = new PhysicalQuantity(Frequency, "Rotation");
        public static PhysicalQuantity Percentage { get; } = new PhysicalQuantity(Dimensionless, "Percentage");
        public static PhysicalQuantity Torque { get; } = new PhysicalQuantity(Energy, "Torque");

        #endregion Derived Quantities, based on others

        /// <summary>
        /// Returns a new instance on every call, never the cached static property. Example:
        /// Create(2) finds "Area" and returns a fresh Area; Create(5) finds nothing and returns an
        /// unnamed quantity; Create(5, name: "X") registers X; a second Create(5, name: "Y")
        /// throws.
        /// </summary>
        public static PhysicalQuantity Create(int length = 0, int time = 0, int mass = 0, int temp = 0, int substance = 0, int current = 0, int intensity = 0, int angle = 0, int solidAngle = 0, string name = "")
        {
            var exponents = new ExponentCollection(
                length,
                time,
                mass,
                temp,
                substance,
                current,
                intensity,
                angle,
                solidAngle);

            // A null or empty name means lookup only; the registry is left unchanged.
            if (string.IsNullOrEmpty(name))
            {
                // On a miss, TryGetValue sets name to null, which is why the unnamed constructor
                // below supplies "" itself.
                if (namedQuantities.TryGetValue(exponents, out name))
                {
                    return new PhysicalQuantity(exponents, name);
                }

                return new PhysicalQuantity(exponents);
            }
            
            // Throws whenever the exponents are already registered, even under the same name, so
            // repeating an identical named call also fails.
            if (namedQuantities.TryGetValue(exponents, out var fundamentalQuantity))
            {
                throw new Exception($"A physical quantity named {fundamentalQuantity} with the same exponents is already added. Use public constructor to create a derived physical quantity instead");
            }

            namedQuantities.Add(exponents, name);

            return new PhysicalQuantity(exponents, name);
        }

        private PhysicalQuantity(ExponentCollection exponents, string name)
        {
            _exponents = exponents;
            Name = name;
        }

        /// <summary>
        /// An empty name marks a quantity as unnamed: Equals treats it as matching any name, and
        /// ToString falls back to the exponents.
        /// </summary>
        private PhysicalQuantity(ExponentCollection exponents) : this(exponents, "")
        {
            // This is for all derived physical quantities
        }
        /// <summary>
        /// Takes the base quantity's exponents with a new name and leaves the registry untouched,
        /// so any number of aliases may share one exponent set.
        /// </summary>
        public PhysicalQuantity(PhysicalQuantity baseQuantity, string alias) : this(baseQuantity._exponents, alias)
        {
        }

        public string Name { get; }

        #region Exponent Properties
        /// <summary>
        /// Each property reads one fixed index; reordering Create's parameters or the collection
        /// would shift every one of these.
        /// </summary>
        public int LengthExponent => _exponents[0];
        public int TimeExponent => _exponents[1];
        public int MassExponent => _exponents[2];
        public int TemperatureExponent => _exponents[3];
        public int AmountOfSubstanceExponent => _exponents[4];
        public int ElectricCurrentExponent => _exponents[5];
        public int LuminousIntensityExponent => _exponents[6];
        public int PlaneAngleExponent => _exponents[7];
        public int SolidAngleExponent => _exponents[8];

        public int[] Exponents => _exponents.ToArray();

        #endregion Exponent Properties


        #region Comparisons and equality checks
        /// <summary>
        /// Used to compare PhysicalQuantities internally, e.g. to find converters
        /// </summary>
        public bool InvariantEquals(PhysicalQuantity other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (ReferenceEquals(other, null)) return false;

            // Names are ignored: Torque and Energy compare equal here, though Equals tells them
            // apart.
            return _exponents == other._exponents;
        }

        public bool Equals(PhysicalQuantity other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (ReferenceEquals(other, null)) return false;

            if (_exponents != other._exponents) return false;

            // Names decide only when both are non-empty. Torque equals an unnamed (2,-2,1)
            // quantity, and so does Energy, yet Torque does not equal Energy.
            return Name == "" || other.Name == "" || Name == other.Name;
        }

        public override bool Equals(object obj) => Equals(obj as PhysicalQuantity);

        /// <summary>
        /// Uses exponents only, so any two instances Equals accepts hash alike whatever their
        /// names.
        /// </summary>
        public override int GetHashCode() => _exponents.GetHashCode();
        #endregion Comparisons and equality checks


        #region To string override
        public override string ToString()
        {
            // Named quantities, aliases included, print their name; unnamed ones print the
            // exponent collection's own string form.
            if (Name != "") return Name;

            return _exponents.ToString();
        }
        #endregion To string override

        #region Operators
        /// <summary>
        /// Two nulls are equal; a null left side is unequal to any instance; a non-null left side
        /// defers to Equals, which returns false for null.
        /// </summary>
        public static bool operator ==(PhysicalQuantity q1, PhysicalQuantity q2) => q1?.Equals(q2) ?? q2 is null;
        public static bool operator !=(PhysicalQuantity q1, PhysicalQuantity q2) => !(q1?.Equals(q2) ?? q2 is null);

        /// <summary>
        /// Adds exponents pairwise and names the result through the registry: Velocity * Time gives
        /// (1,0,...), returned as a new Length. Alias names are lost, so Torque * Dimensionless
        /// comes back as Energy. A null operand throws on its first property read.
        /// </summary>
        public static PhysicalQuantity operator *(PhysicalQuantity q1, PhysicalQuantity q2) =>
            Create(
                q1.LengthExponent + q2.LengthExponent,
                q1.TimeExponent + q2.TimeExponent,
                q1.MassExponent + q2.MassExponent,
                q1.TemperatureExponent + q2.TemperatureExponent,
                q1.AmountOfSubstanceExponent + q2.AmountOfSubstanceExponent,
                q1.ElectricCurrentExponent + q2.ElectricCurrentExponent,
                q1.LuminousIntensityExponent + q2.LuminousIntensityExponent,
                q1.PlaneAngleExponent + q2.PlaneAngleExponent,
                q1.SolidAngleExponent + q2.SolidAngleExponent);

        /// <summary>
        /// Subtracts exponents pairwise: Energy / Time gives (2,-3,1,0,...), which the registry
        /// names Power; Length / Length gives all zeros, named Dimensionless.
        /// </summary>
        public static PhysicalQuantity operator /(PhysicalQuantity q1, PhysicalQuantity q2) =>
            Create(
                q1.LengthExponent - q2.LengthExponent,
                q1.TimeExponent - q2.TimeExponent,
                q1.MassExponent - q2.MassExponent,
                q1.TemperatureExponent - q2.TemperatureExponent,
                q1.AmountOfSubstanceExponent - q2.AmountOfSubstanceExponent,
                q1.ElectricCurrentExponent - q2.ElectricCurrentExponent,
                q1.LuminousIntensityExponent - q2.LuminousIntensityExponent,
                q1.PlaneAngleExponent - q2.PlaneAngleExponent,
                q1.SolidAngleExponent - q2.SolidAngleExponent);

        /// <summary>
        /// Multiplies each exponent: Length ^ 3 gives Volume, ^ 0 gives Dimensionless. C# gives ^
        /// lower precedence than arithmetic and equality, so a * b ^ 2 means (a * b) ^ 2 and
        /// comparisons need parentheses.
        /// </summary>
        public static PhysicalQuantity operator ^(PhysicalQuantity q1, int exponent) =>
            Create(
                exponent * q1.LengthExponent,
                exponent * q1.TimeExponent,
                exponent * q1.MassExponent,
                exponent * q1.TemperatureExponent,
                exponent * q1.AmountOfSubstanceExponent,
                exponent * q1.ElectricCurrentExponent,
                exponent * q1.LuminousIntensityExponent,
                exponent * q1.PlaneAngleExponent,
                exponent * q1.SolidAngleExponent);

        // Inverts the quantity
        public static PhysicalQuantity operator -(PhysicalQuantity q) =>
            Create(
                -q.LengthExponent,
                -q.TimeExponent,
                -q.MassExponent,
                -q.TemperatureExponent,
                -q.AmountOfSubstanceExponent,
                -q.ElectricCurrentExponent,
                -q.LuminousIntensityExponent,
                -q.PlaneAngleExponent,
                -q.SolidAngleExponent);

        #endregion Operators
    }
}
