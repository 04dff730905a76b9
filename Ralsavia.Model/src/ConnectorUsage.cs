/*
 * Names the role a connector plays on its node, such as set, reset, select or true case, with
 * explicit values from 0 to 14.
 */
namespace Ralsavia.Model
{
    public enum ConnectorUsage
    {
        Implied = 0,
        Left = 1,
        Right = 2,
        Set = 3,
        Reset = 4,
        Time = 5,
        Switch = 6,
        Store = 7,
        DutyCycle = 8,
        Frequency = 9,
        Default = 10,
        Select = 11,
        Sample = 12,
        TrueCase = 13,
        FalseCase = 14
    }
}
