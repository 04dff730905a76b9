/*
 * Wraps one IO service node of the structure tree and reads its values on demand, caching each one
 * in a private field. The constructor only stores the node and sets sentinel values that mark a
 * field as not yet read: NaN for the four numbers and CommandType.None for the command type. A
 * missing attribute leaves its sentinel in place, so NaN also tells callers that a value is
 * absent, which HasTimeLimit relies on. In that case the lookup is repeated on each later access.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.Taldanex.Infrastructure;
using System;

namespace Ixrano.RALSAVIA.Resource.IO
{
    /// <summary>
    ///     Represents an IoService
    /// </summary>
    internal class IoService : IIoService
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal IoService(IPLC plc)
        {
            _plc = plc;
            _commandType = CommandType.None;
            // NaN rather than 0 is the sentinel, so a stored value of 0 still counts as read and
            // is cached.
            _minValue = double.NaN;
            _maxValue = double.NaN;
            _resolution = double.NaN;
            _timeLimit = double.NaN;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name => _name ?? (_name = _plc.GetAttribute("Name").ToString());

        /// <summary>
        /// Gets the name presentation.
        /// </summary>
        public string NamePresentation => _namePresentation ?? (_namePresentation = _plc.GetAttribute("NamePresentation").ToString());

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                if (_description == null)
                {
                    var att = _plc.GetAttribute("Description");
                    if (att != null)
                    {
                        _description = att.ToString();
                    }
                }

                return _description;
            }
        }

        /// <summary>
        /// Gets the min value.
        /// </summary>
        public double MinValue
        {
            get
            {
                if (double.IsNaN(_minValue))
                {
                    var att = _plc.GetAttribute("MinValue")?.ToDouble();
                    if (att != null)
                    {
                        _minValue = (double)att;
                    }
                }

                return _minValue;
            }
        }

        /// <summary>
        /// Gets the max value.
        /// </summary>
        public double MaxValue
        {
            get
            {
                if (double.IsNaN(_maxValue))
                {
                    var att = _plc.GetAttribute("MaxValue")?.ToDouble();
                    if (att != null)
                    {
                        _maxValue = (double)att;
                    }
                }

                return _maxValue;
            }
        }

        /// <summary>
        /// Gets the resolution.
        /// </summary>
        public double Resolution
        {
            get
            {
                if (double.IsNaN(_resolution))
                {
                    var att = _plc.GetAttribute("Resolution")?.ToDouble();
                    if (att != null)
                    {
                        _resolution = (double)att;
                    }
                }

                return _resolution;
            }
        }

        /// <summary>
        /// Gets the type of command.
        /// </summary>
        public CommandType CommandType
        {
            get
            {
                // None means not yet resolved. Only two texts map to other values, so any other or
                // missing CommandType attribute leaves None, and the attribute is read again on
                // every access.
                if (_commandType == CommandType.None)
                {
                    var att = _plc.GetAttribute("CommandType");
                    if (att != null)
                    {
                        string type = att.ToString();
                        // Matching ignores case, so "ReadIO" and "READIO" both give
                        // CommandType.ReadIO.
                        if (type.Equals("readIO", StringComparison.OrdinalIgnoreCase))
                        {
                            _commandType = CommandType.ReadIO;
                        }
                        else if (type.Equals("controlIO", StringComparison.OrdinalIgnoreCase))
                        {
                            _commandType = CommandType.ControlIO;
                        }
                    }
                }

                return _commandType;
            }
        }

        /// <summary>
        /// Gets the time limit for the command.
        /// </summary>
        public double TimeLimit
        {
            get
            {
                if (double.IsNaN(_timeLimit))
                {
                    var att = _plc.GetAttribute("TimeLimit")?.ToDouble();
                    if (att != null)
                    {
                        _timeLimit = (double)att;
                    }
                }

                return _timeLimit;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [adjustable when activated].
        /// </summary>
        public bool AdjustableWhenActivated
        {
            get
            {
                // This value is not cached; the attribute is read on each access. Comparing the
                // nullable result to true gives false for a missing attribute as well as for a
                // false value.
                return _plc.GetAttribute("AdjustableWhenActivated")?.ToBool() == true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether IoService containa TimeLimit parameter or not.
        /// </summary>
        public bool HasTimeLimit
        {
            get
            {
                // Reads through TimeLimit, so this also triggers its lazy lookup. It is true only
                // when a TimeLimit attribute was found and converted. For example, an attribute of
                // 5 gives 5 and true, and no attribute gives NaN and false.
                return !double.IsNaN(TimeLimit);
            }
        }

        /// <summary>
        /// The getters fill these fields. The double fields and _commandType keep the sentinels set
        /// in the constructor until a value is found.
        /// </summary>
        private readonly IPLC _plc;
        private string _name;
        private string _namePresentation;
        private string _description;
        private double _minValue;
        private double _maxValue;
        private double _resolution;
        private double _timeLimit;
        private CommandType _commandType;
    }
}
