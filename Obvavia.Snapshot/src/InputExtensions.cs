/*
 * Builds the message parameter that describes one input's value. Its encoding comes from the
 * input's first signal representation and, for analogue and instrument signals, from the unit of
 * its first output connector. Digital signals become an 8-bit field with no unit. The other
 * handled kinds become 32-bit fields that carry the unit, some with a pair of linear formulas that
 * scale and shift the value between its physical and stored forms. The message definition
 * generator calls it once per input.
 */
using System.Linq;
using Obvavia.LanguageModel;
using Ixrano.Units;
using Ixrano.Units.Repository;
using Ixrano.Message;
using static Ixrano.Units.Repository.UnitRepository;

namespace Obvavia.Snapshot
{
    internal static class InputExtensions
    {
        /// <summary>
        /// The unit is read before the switch, so First() throws InvalidOperationException for an
        /// input with no output connectors, even on the digital branch, which never uses the unit.
        /// An input with no current signal representations throws the same way.
        /// </summary>
        public static ParameterValue GetParameterValue(this Input input)
        {
            string name = input.Name;

            Unit unit = input.OutputConnectors.First().Unit;
            switch (input.CurrentSignalRepresentations.First().Type)
            {
                // Digital values are 8-bit fields with Int32 as both types, no unit and no
                // formulas.
                case SignalRepresentationType.Digital:
                    return new ParameterValue(
                        name,
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null),
                        new StandardLength(8),
                        null);

                case SignalRepresentationType.Analogue:
                case SignalRepresentationType.Instrument:
                    // Units in this group keep a factor and divisor of 1, so only the offset
                    // changes the value. 2147483648 appears in the physical-to-internal formula
                    // and int.MinValue (−2147483648) in the reverse one, so the two formulas
                    // mirror each other.
                    if (unit == GetUnitSystem<RalsaviaSI>().MetresPerHour
                        || unit == GetUnitSystem<RalsaviaSI>().Millivolt
                        || unit == GetUnitSystem<RalsaviaSI>().Milliampere
                        || unit == GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius
                        || unit == GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm
                        || unit == GetUnitSystem<RalsaviaSI>().HundredthOfAPercent
                        || unit == GetUnitSystem<RalsaviaSI>().Millisecond
                        || unit == GetUnitSystem<RalsaviaSI>().Second
                        || unit == GetUnitSystem<RalsaviaSI>().Minute
                        || unit == GetUnitSystem<RalsaviaSI>().Hour
                        || unit == GetUnitSystem<RalsaviaSI>().KilometresPerHour
                        || unit == GetUnitSystem<RalsaviaSI>().MetresPerHour
                        || unit == GetUnitSystem<RalsaviaSI>().Promille
                        || unit == GetUnitSystem<RalsaviaSI>().Litre
                        || unit == GetUnitSystem<RalsaviaSI>().Hectogram
                        || unit == GetUnitSystem<RalsaviaSI>().Pascal)
                    {
                        return new ParameterValue(
                            name,
                            new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null)
                            {
                                PhysicalToInternalComputationalMethod = new LinearFormula(new Numerator(1d, 2147483648d), new Denominator(1d)),
                                InternalToPhysicalComputationalMethod = new LinearFormula(new Numerator(1d, int.MinValue), new Denominator(1d))
                            },
                            new StandardLength(32),
                            null);
                    }

                    // Kilograms use a factor of 10 one way and a divisor of 10 the other, which
                    // keeps one decimal in the integer field. For example, 2.5 kg scales to 25
                    // before the offset, and dividing by 10 on the way back gives 2.5.
                    if (unit == GetUnitSystem<RalsaviaSI>().Kilogram)
                    {
                        return new ParameterValue(
                            name,
                            new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null)
                            {
                                PhysicalToInternalComputationalMethod = new LinearFormula(new Numerator(10d, 2147483648d), new Denominator(1d)),
                                InternalToPhysicalComputationalMethod = new LinearFormula(new Numerator(1d, int.MinValue), new Denominator(10d))
                            },
                            new StandardLength(32),
                            null);
                    }

                    // Percent and hertz keep two decimals the same way, with 100 in place of 10.
                    if (unit == GetUnitSystem<RalsaviaSI>().Percent
                        || unit == GetUnitSystem<RalsaviaSI>().Hertz)
                    {
                        return new ParameterValue(
                            name,
                            new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null)
                            {
                                PhysicalToInternalComputationalMethod = new LinearFormula(new Numerator(100d, 2147483648d), new Denominator(1d)),
                                InternalToPhysicalComputationalMethod = new LinearFormula(new Numerator(1d, int.MinValue), new Denominator(100d))
                            },
                            new StandardLength(32),
                            null);
                    }

                    // Celsius and kilopascal keep three decimals with 1000. For example, 21.375
                    // scales to 21375 before the offset.
                    if (unit == GetUnitSystem<RalsaviaSI>().Celcius
                        || unit == GetUnitSystem<RalsaviaSI>().Kilopascal)
                    {
                        return new ParameterValue(
                            name,
                            new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null)
                            {
                                PhysicalToInternalComputationalMethod = new LinearFormula(new Numerator(1000d, 2147483648d), new Denominator(1d)),
                                InternalToPhysicalComputationalMethod = new LinearFormula(new Numerator(1d, int.MinValue), new Denominator(1000d))
                            },
                            new StandardLength(32),
                            null);
                    }

                    // Any analogue or instrument unit not matched above still gets a 32-bit field
                    // with its unit, but with no formulas, so no offset or scale is set.
                    return new ParameterValue(
                        name,
                        new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null),
                        new StandardLength(32),
                        null);

                // Potentiometers use the same 1:1 formulas with the 2147483648 offset as the first
                // analogue group, whatever their unit.
                case SignalRepresentationType.Potentiometer:
                    return new ParameterValue(
                        name,
                        new Scaling(DataType.Int32, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian, unit, null, null, null, null)
                        {
                            PhysicalToInternalComputationalMethod = new LinearFormula(new Numerator(1d, 2147483648d), new Denominator(1d)),
                            InternalToPhysicalComputationalMethod = new LinearFormula(new Numerator(1d, int.MinValue), new Denominator(1d))
                        },
                        new StandardLength(32),
                        null);

                // Any other representation type throws, which aborts the whole message definition
                // rather than skipping the input.
                default:
                    throw new System.NotImplementedException($"Cannot convert unit {unit} to ParameterValue.");
            }
        }
    }
}
