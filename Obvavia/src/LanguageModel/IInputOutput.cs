using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a language input or output.
    /// </summary>
    public interface IInputOutput : ILanguageItem
    {
        /// <summary>
        /// Retrieves all signal representations of this input/output.
        /// </summary>
        ISignalRepresentation[] AllSignalRepresentations { get; }

        /// <summary>
        /// Retrieves the signal representations currently in use by this input/output.
        /// </summary>
        ISignalRepresentation[] CurrentSignalRepresentations { get; }

        /// <summary>
        /// Is true if this input/output supports analogue PWM.
        /// </summary>
        bool HasAnaloguePwmSupport();

        /// <summary>
        /// Retrieves the group this input/output belongs to, if any.
        /// </summary>
        Guid? GroupId { get; }
    }
}
