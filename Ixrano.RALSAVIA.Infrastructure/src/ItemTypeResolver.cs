namespace Ixrano.RALSAVIA.Infrastructure
{
    public static class ItemTypeResolver
    {
        /// <summary>
        /// Check if the ItemType type represents an input.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an input ItemType, false if not.</returns>
        public static bool IsInput(this ItemType type)
        {
            switch (type)
            {
                case ItemType.DIGITAL_INPUT:
                case ItemType.ANALOG_INPUT:
                case ItemType.VALUE_INPUT:
                case ItemType.DIGITAL_INFOSIGNAL:
                case ItemType.ANALOG_INFO_SIGNAL:
                case ItemType.DIGITAL_SOFTWARE_INPUT:
                case ItemType.VALUE_SOFTWARE_INPUT:
                case ItemType.UNKNOWN_INPUT:
                case ItemType.PLACEHOLDER_INPUT:
                case ItemType.VALUE_INFO_SIGNAL:
                case ItemType.INTERNAL_GET_SIGNAL:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type can represent an input pin.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an input pin ItemType, false if not.</returns>
        public static bool IsInputPin(this ItemType type)
        {
            switch (type)
            {
                case ItemType.ANALOG_INPUT:
                case ItemType.DIGITAL_INPUT:
                case ItemType.VALUE_INPUT:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents an output.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an output ItemType, false if not.</returns>
        public static bool IsOutput(this ItemType type)
        {
            switch (type)
            {
                case ItemType.DIGITAL_OUTPUT:
                case ItemType.ANALOG_OUTPUT:
                case ItemType.VALUE_OUTPUT:
                case ItemType.DIGITAL_CONTROL_SIGNAL:
                case ItemType.ANALOG_CONTROL_SIGNAL:
                case ItemType.VALUE_CONTROL_SIGNAL:
                case ItemType.UNKNOWN_OUTPUT:
                case ItemType.PLACEHOLDER_OUTPUT:
                case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                case ItemType.VALUE_SOFTWARE_OUTPUT:
                case ItemType.INTERNAL_SET_SIGNAL:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type can represent an output pin.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an output pin ItemType, false if not.</returns>
        public static bool IsOutputPin(this ItemType type)
        {
            switch (type)
            {
                case ItemType.DIGITAL_OUTPUT:
                case ItemType.ANALOG_OUTPUT:
                case ItemType.VALUE_OUTPUT:
                case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents CONSTANT
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is CONSTANT ItemType, false if not.</returns>
        public static bool IsConstant(this ItemType type)
        {
            return type == ItemType.CONSTANT;
        }

        /// <summary>
        /// Check if the ItemType type represents an operator.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an operator ItemType, false if not.</returns>
        public static bool IsOperator(this ItemType type)
        {
            switch (type)
            {
                case ItemType.AND:
                case ItemType.OR:
                case ItemType.NOT:
                case ItemType.TOGGLE:
                case ItemType.TOGGLEWITHPERSISTENT:
                case ItemType.BRANCH:
                case ItemType.TIMER:
                case ItemType.CONSTANT:
                case ItemType.SETRESET:
                case ItemType.SETRESETWITHPERSISTENT:
                case ItemType.GREATERTHAN:
                case ItemType.GREATERTHANOREQUALTO:
                case ItemType.LESSTHAN:
                case ItemType.LESSTHANOREQUALTO:
                case ItemType.NOTEQUALTO:
                case ItemType.EQUALTO:
                case ItemType.ADD:
                case ItemType.MULTIPLY:
                case ItemType.DIVIDE:
                case ItemType.SUBTRACT:
                case ItemType.UNITSCALING:
                case ItemType.STEPWISELINEARCONVERSION:
                case ItemType.ONDELAYTIMER:
                case ItemType.OFFDELAYTIMER:
                case ItemType.ANALOGUESWITCH:
                case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
                case ItemType.PULSEGENERATOR:
                case ItemType.BOOLEANSWITCH:
                case ItemType.PUSHBUTTON:
                case ItemType.PUSHBUTTONWITHPERSISTENT:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents an input or output which state/value is set by an instrument
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an input or output which is set by an instrument, false if not.</returns>
        public static bool IsInstrument(this ItemType type)
        {
            switch (type)
            {
                case ItemType.ANALOG_INPUT:
                case ItemType.ANALOG_OUTPUT:
                case ItemType.ANALOG_INFO_SIGNAL:
                case ItemType.ANALOG_CONTROL_SIGNAL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents a digital input or output
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is a digital input or output, false if not.</returns>
        public static bool IsDigital(this ItemType type)
        {
            switch (type)
            {
                case ItemType.DIGITAL_INPUT:
                case ItemType.DIGITAL_OUTPUT:
                case ItemType.DIGITAL_INFOSIGNAL:
                case ItemType.DIGITAL_CONTROL_SIGNAL:
                case ItemType.DIGITAL_SOFTWARE_INPUT:
                case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                case ItemType.INTERNAL_GET_SIGNAL:
                case ItemType.INTERNAL_SET_SIGNAL:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents an operator that handles digital signals
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an operator that handles digital signals, false if not.</returns>
        public static bool IsDigitalOperator(this ItemType type)
        {
            switch (type)
            {
                case ItemType.AND:
                case ItemType.OR:
                case ItemType.NOT:
                case ItemType.TOGGLE:
                case ItemType.TOGGLEWITHPERSISTENT:
                case ItemType.TIMER:
                case ItemType.ONDELAYTIMER:
                case ItemType.OFFDELAYTIMER:
                case ItemType.BOOLEANSWITCH:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents an input or output which state/value is an integer value
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an input or output which state/value is an integer value, false if not.</returns>
        public static bool IsAnalog(this ItemType type)
        {
            switch (type)
            {
                case ItemType.VALUE_INPUT:
                case ItemType.VALUE_OUTPUT:
                case ItemType.VALUE_INFO_SIGNAL:
                case ItemType.VALUE_CONTROL_SIGNAL:
                case ItemType.VALUE_SOFTWARE_INPUT:
                case ItemType.VALUE_SOFTWARE_OUTPUT:
                case ItemType.ANALOG_INPUT:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents an operator that handles analog signals
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is an operator that handles analog signals, false if not.</returns>
        public static bool IsAnalogOperator(this ItemType type)
        {
            switch (type)
            {
                case ItemType.GREATERTHAN:
                case ItemType.GREATERTHANOREQUALTO:
                case ItemType.LESSTHAN:
                case ItemType.LESSTHANOREQUALTO:
                case ItemType.NOTEQUALTO:
                case ItemType.EQUALTO:
                case ItemType.ADD:
                case ItemType.MULTIPLY:
                case ItemType.DIVIDE:
                case ItemType.SUBTRACT:
                case ItemType.UNITSCALING:
                case ItemType.STEPWISELINEARCONVERSION:
                case ItemType.ANALOGUESWITCH:
                case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
                case ItemType.PULSEGENERATOR:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Check if the ItemType type represents a function object.
        /// </summary>
        /// <param name="type">ItemType to check</param>
        /// <returns>True if type is a function object, false if not.</returns>
        public static bool IsFunctionObject(this ItemType type)
        {
            switch (type)
            {
                case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED:
                case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsAnalogSoftwareInput(this ItemType type)
        {
            return type == ItemType.VALUE_SOFTWARE_INPUT;
        }

        public static bool IsDigitalSoftwareInput(this ItemType type)
        {
            return type == ItemType.DIGITAL_SOFTWARE_INPUT;
        }
    }
}
