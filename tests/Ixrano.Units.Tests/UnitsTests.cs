/*
 * Tests the units library through its public surface. They cover the repository that finds unit
 * systems by type, name or id and turns units into four-byte codes, how Ralsavia units are defined
 * and combine, exact Fraction arithmetic, and how Measure converts between units. Every test reads
 * its unit systems from UnitRepository. Assert.Same shows that a lookup by type, name or id gives
 * back one shared instance, so the tests share no state beyond what the repository holds.
 */
using System;
using Ixrano.Units;
using Ixrano.Units.Interface;
using Ixrano.Units.Repository;
using Xunit;

namespace Ixrano.Units.Tests
{
    public class UnitsTests
    {
        private static RalsaviaSI Ralsavia => UnitRepository.GetUnitSystem<RalsaviaSI>();

        [Fact]
        public void UnitSystemsAreFoundByTypeNameAndIdAndUnitsByName()
        {
            var si = UnitRepository.GetUnitSystem<SI>();
            Assert.Equal(1, si.Id);
            Assert.Equal("SI", si.Name);
            // The lookups by name and by id must return the very object the generic lookup gave,
            // not just an equal one.
            Assert.Same(si, UnitRepository.GetUnitSystem("SI"));
            Assert.Same(si, UnitRepository.GetUnitSystem(1));
            Assert.Same(Ralsavia, UnitRepository.GetUnitSystem("RALSAVIA-SI"));
            Assert.Same(Ralsavia, UnitRepository.GetUnitSystem(2));
            Assert.True(Ralsavia.TryGetUnit("ms", out var ms));
            Assert.Equal(Ralsavia.Millisecond, ms);
            // The plain SI system has no unit under this symbol, so TryGetUnit reports false.
            Assert.False(si.TryGetUnit("m/h", out _));
            // Assert.Throws matches the exact type, so the repository must throw the base
            // Exception itself for an unknown id or name, not a subclass.
            Assert.Throws<Exception>(() => UnitRepository.GetUnitSystem(3));
            Assert.Throws<Exception>(() => UnitRepository.GetUnitSystem("Imperial"));
        }

        [Fact]
        public void UnitExpressionsGiveUnitsOfTheirQuantity()
        {
            var si = Ralsavia;
            Assert.Equal(PhysicalQuantity.Velocity, si.KilometresPerHour.PhysicalQuantity);
            Assert.Equal("km/h", si.KilometresPerHour.Name);
            // 1 km/h is 1000 m over 3600 s, which reduces to 5/18 m/s.
            Assert.Equal(new Fraction(5, 18), si.KilometresPerHour.Factor);
            Assert.Equal(PhysicalQuantity.Area, si.SquareCentimetre.PhysicalQuantity);
            Assert.Equal("cm²", si.SquareCentimetre.Name);
            Assert.Equal(PhysicalQuantity.Time, si.Millisecond.PhysicalQuantity);
            Assert.Equal(PhysicalQuantity.MassFlow, si.GramPerHour.PhysicalQuantity);
            // 1 g/h is 1/1000 kg over 3600 s, which gives 1/3600000 of the base unit.
            Assert.Equal(new Fraction(1, 3600000), si.GramPerHour.Factor);
            // The expected offset is the whole number 273.
            Assert.Equal(273, si.ThousandthOfADegreeCelcius.Offset);
            Assert.Equal(PhysicalQuantity.Rotation, si.ThousandthOfAnRpm.PhysicalQuantity);
            Assert.Equal(PhysicalQuantity.Velocity, (si.Kilometre / si.Hour).PhysicalQuantity);
            Assert.Equal(PhysicalQuantity.Area, (si.Metre * si.Metre).PhysicalQuantity);
            // Dividing kilometre by hour builds a derived unit, and Clean with FactorComparer must
            // map it back to the named KilometresPerHour unit.
            Assert.Equal(si.KilometresPerHour, (si.Kilometre / si.Hour).Clean(new FactorComparer()));
        }

        /// <summary>
        /// The rejected forms are an unclosed bracket, two bracketed parts joined by an operator,
        /// three comma-separated parts and empty brackets, and each one must give a
        /// FormatException.
        /// </summary>
        [Theory]
        [InlineData("[m")]
        [InlineData("[m]+[s]")]
        [InlineData("[k,m,x]")]
        [InlineData("[]")]
        public void MalformedExpressionsAreRefused(string expression)
        {
            Assert.Throws<FormatException>(() => Ralsavia.Metre.Parse(expression));
        }

        [Fact]
        public void UnknownSymbolIsRefused()
        {
            // The two-part form is accepted, but the symbol after the comma is not a unit of the
            // system, so the result is still a FormatException.
            Assert.Throws<FormatException>(() => Unit.Parse(Ralsavia, "[k,parsec]", 1000));
        }

        [Fact]
        public void MeasuresConvertWithFactorAndOffsetWithinOneQuantity()
        {
            var si = Ralsavia;
            // 25 °C plus the offset of 273 gives 298 K.
            Assert.Equal((Fraction)298, new Measure(si.Celcius, 25)[si.Kelvin].Value);
            // 597/2 K is 298.5 K. Taking away 273 gives 25.5 °C, which is 25500 thousandths of a
            // degree.
            Assert.Equal((Fraction)25500, new Measure(si.Kelvin, new Fraction(597, 2))[si.ThousandthOfADegreeCelcius].Value);
            // 36 km/h times 5/18 gives 10 m/s.
            Assert.Equal((Fraction)10, new Measure(si.KilometresPerHour, 36)[si.MetresPerSecond].Value);
            // 2 s less 500 ms is 1500 ms, because measures of one quantity can be added and
            // subtracted across units.
            Assert.Equal((Fraction)1500, (2 * si.Second.One - si.Millisecond.One * 500)[si.Millisecond].Value);
            Assert.Equal((Fraction)50, new Measure(si.Percent, 5)[si.Promille].Value);
            // 5/2 percent times 100 gives 250 hundredths of a percent.
            Assert.Equal((Fraction)250, new Measure(si.Percent, new Fraction(5, 2))[si.HundredthOfAPercent].Value);
            // Comparisons convert both sides first, so one minute equals sixty one-second
            // measures.
            Assert.True(si.Minute.One == 60 * si.Second.One);
            Assert.True(si.Hour.One > si.Minute.One);
            // Converting or adding across quantities throws. Rpm and Hertz are kept as separate
            // quantities here, and so are Percent and Dimensionless.
            Assert.Throws<InvalidOperationException>(() => si.Metre.One[si.Second]);
            Assert.Throws<InvalidOperationException>(() => si.Rpm.One[si.Hertz]);
            Assert.Throws<InvalidOperationException>(() => si.Percent.One[si.Dimensionless]);
            Assert.Throws<InvalidOperationException>(() => si.Metre.One + si.Second.One);
            // Equality across quantities returns false instead of throwing, unlike conversion and
            // addition.
            Assert.False(si.Metre.One == si.Second.One);
        }

        [Fact]
        public void MeasureProductsAndQuotientsCombineUnits()
        {
            var si = Ralsavia;
            // 9 km over 2 h is 9/2 km/h, and 9/2 times 5/18 gives 5/4 m/s.
            var speed = new Measure(si.Kilometre, 9) / new Measure(si.Hour, 2);
            Assert.Equal(PhysicalQuantity.Velocity, speed.Unit.PhysicalQuantity);
            Assert.Equal(new Fraction(5, 4), speed[si.MetresPerSecond].Value);
            // The base value is 5/4, so times 1000 it gives 1250.
            Assert.Equal((Fraction)1250, speed.ToBase().Value * 1000);
        }

        [Fact]
        public void FractionArithmeticIsExactAndReduced()
        {
            // 1/3 plus 1/6 is 3/6, which is stored reduced as 1/2, as the numerator and
            // denominator checks confirm.
            var f = new Fraction(1, 3) + new Fraction(1, 6);
            Assert.Equal(new Fraction(1, 2), f);
            Assert.Equal(1, f.Numerator);
            Assert.Equal(2, f.Denominator);
            // A negative denominator moves its sign to the numerator, so both fractions are equal.
            Assert.Equal(new Fraction(-3, 4), new Fraction(3, -4));
            Assert.Equal(new Fraction(1, 12), new Fraction(1, 3) * new Fraction(1, 4));
            Assert.Equal(new Fraction(4, 3), new Fraction(1, 3) / new Fraction(1, 4));
            Assert.Equal(new Fraction(-1, 6), new Fraction(1, 6) - new Fraction(1, 3));
            // The cast to int truncates toward zero, so -7/3, which is about -2.33, becomes -2.
            Assert.Equal(-2, (int)new Fraction(-7, 3));
            Assert.Equal(0.25, (double)new Fraction(1, 4));
            Assert.True(new Fraction(2, 3) > new Fraction(3, 5));
            Assert.True(new Fraction(7, 2) <= 4);
            Assert.Equal(0, default(Fraction));
            // 14/4 is reduced to 7/2 before it is formatted.
            Assert.Equal("7/2", new Fraction(14, 4).ToString());
        }

        [Fact]
        public void FractionErrorsAreFractionExceptions()
        {
            // A zero denominator, division by zero and any result that does not fit Int32 all
            // throw FractionException. The overflow cases are int.MaxValue+1, 2·int.MaxValue, a
            // denominator of 2·int.MaxValue, and the negation of int.MinValue, which has no
            // positive Int32.
            Assert.Throws<FractionException>(() => new Fraction(1, 0));
            Assert.Throws<FractionException>(() => new Fraction(1, 2) / 0);
            Assert.Throws<FractionException>(() => (Fraction)int.MaxValue + 1);
            Assert.Throws<FractionException>(() => (Fraction)int.MaxValue * 2);
            Assert.Throws<FractionException>(() => new Fraction(1, int.MaxValue) * new Fraction(1, 2));
            Assert.Throws<FractionException>(() => -(Fraction)int.MinValue);
        }

        [Fact]
        public void UnitsEncodeToFourBytesAndDecodeBack()
        {
            // The unit encodes to the four bytes given here, and decoding those bytes gives back
            // an equal unit.
            var code = UnitRepository.EncodeUnit(Ralsavia.MetresPerHour);
            Assert.Equal(new byte[] { 1, 2, 1, 244 }, code);
            Assert.Equal(Ralsavia.MetresPerHour, UnitRepository.DecodeUnit(code));
            var si = UnitRepository.GetUnitSystem<SI>();
            Assert.Equal(new byte[] { 1, 1, 0, 100 }, UnitRepository.EncodeUnit(si.Celcius));
            var decoded = UnitRepository.DecodeUnit(new byte[] { 1, 1, 0, 100 });
            Assert.Equal(si.Celcius, decoded);
            // Decoding resolves the unit system through the repository, so the decoded unit
            // carries the same SI instance.
            Assert.Same(si, decoded.UnitSystem);
            Assert.Equal(Ralsavia.Promille, UnitRepository.DecodeUnit(UnitRepository.EncodeUnit(Ralsavia.Promille)));
        }

        [Fact]
        public void UnitCodingRefusesUnknownUnitsAndCodes()
        {
            // A product unit has no code, so encoding it throws.
            Assert.Throws<Exception>(() => UnitRepository.EncodeUnit(Ralsavia.Metre * Ralsavia.Second));
            // A code of this shape whose unit is not known decodes to null. The codes on the next
            // two lines, which differ in their first or second byte, throw instead.
            Assert.Null(UnitRepository.DecodeUnit(new byte[] { 1, 1, 0, 103 }));
            Assert.Throws<Exception>(() => UnitRepository.DecodeUnit(new byte[] { 2, 1, 0, 1 }));
            Assert.Throws<Exception>(() => UnitRepository.DecodeUnit(new byte[] { 1, 9, 0, 1 }));
        }

        /// <summary>
        /// Orders units by Factor alone, so two units with the same factor compare as equal no
        /// matter what their quantity is.
        /// </summary>
        private sealed class FactorComparer : System.Collections.Generic.IComparer<Unit>
        {
            public int Compare(Unit x, Unit y) => x.Factor.CompareTo(y.Factor);
        }
    }
}
