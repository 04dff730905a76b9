using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Specifies the type of operator that is provided by the compilable item.
    /// </summary>
    [Serializable]
    public enum OperatorType
    {
        // NOTE to implementers: If you change this file you probably 
        // need to change the SPL TABLE in BodyworkInterfaceProgramProtocolVersions.json!
    
        /// <summary>
        /// An And operator.
        /// </summary>
        And,

        /// <summary>
        /// An or operator.
        /// </summary>
        Or,

        /// <summary>
        /// A not operator.
        /// </summary>
        Not,

        /// <summary>
        /// A branch operator.
        /// </summary>
        Branch,

        /// <summary>
        /// A toggle operator.
        /// </summary>
        Toggle,

        /// <summary>
        /// A set reset operator.
        /// </summary>
        SetReset,

        /// <summary>
        /// A constant operator.
        /// </summary>
        Constant,

        /// <summary>
        /// A timer operator.
        /// </summary>
        Timer,

        /// <summary>
        /// A greater than operator.
        /// </summary>
        GreaterThan,
        
        /// <summary>
        /// A greater than or equal to operator.
        /// </summary>
        GreaterThanOrEqualTo,
        
        /// <summary>
        /// A less than operator.
        /// </summary>
        LessThan,
        
        /// <summary>
        /// A less than or equal to operator.
        /// </summary>
        LessThanOrEqualTo,
        
        /// <summary>
        /// A not equal to operator.
        /// </summary>
        NotEqualTo,

        /// <summary>
        /// A equal to operator.
        /// </summary>
        EqualTo,

        /// <summary>
        /// A multiplication operator.
        /// </summary>
        Multiply,
       
        /// <summary>
        /// A division operator.
        /// </summary>
        Divide,
        
        /// <summary>
        /// A add operator.
        /// </summary>
        Add,
        
        /// <summary>
        /// A subtraction operator.
        /// </summary>
        Subtract,

        /// <summary>
        /// A stepwise linear conversion operator.
        /// </summary>
        StepwiseLinearConversion,

        /// <summary>
        /// A on delay timer operator.
        /// </summary>
        OnDelayTimer,

        /// <summary>
        /// An off delay timer operator.
        /// </summary>
        OffDelayTimer,

        /// <summary>
        /// A switch operator.
        /// </summary>
        Switch,

        /// <summary>
        /// A pulse generator operator.
        /// </summary>
        PulseGenerator,

        /// <summary>
        /// A toggle with persistent operator.
        /// </summary>
        ToggleWithPersistent,

        /// <summary>
        /// A sample and hold with persistent operator.
        /// </summary>
        SampleAndHoldWithPersistent,

        /// <summary>
        /// A set reset with persistent operator.
        /// </summary>
        SetResetWithPersistent,

        /// <summary>
        /// A boolean switch operator.
        /// </summary>
        BooleanSwitch,
        
        /// <summary>
        /// A push button with persistent operator.
        /// </summary>
        PushButtonWithPersistent
    }
}
