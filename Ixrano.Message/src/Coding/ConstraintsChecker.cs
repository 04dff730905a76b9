/*
 * Rates a typed value against a set of value constraints: no constraints means valid, a value
 * outside the overall valid range is not valid, and otherwise the first constraint whose range
 * holds the value sets the result.
 */
namespace Ixrano.Message.Coding
{
    internal class ConstraintsChecker
    {
        public static Validity ValidateValue(TypedValue value, ValueConstraints valueConstraints)
        {
            if (valueConstraints == null || valueConstraints.Equals(ValueConstraints.None))
            {
                return Validity.Valid;
            }

            // ValidRange is an outer gate checked before the individual constraints.
            if (valueConstraints.ValidRange != null)
            {
                if (!valueConstraints.ValidRange.IsValueWithinRange(value))
                {
                    return Validity.NotValid;
                }
            }

            foreach (var constraint in valueConstraints.Constraints)
            {
                var range = constraint.Range;

                // Constraints are tried in list order and the first matching range wins, so
                // overlapping ranges depend on order; a value matching none is Valid.
                if (range.IsValueWithinRange(value))
                {
                    return constraint.Validity;
                }
            }

            return Validity.Valid;
        }
    }
}
