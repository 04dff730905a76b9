namespace Obvavia.LanguageModel.Inputs
{
    /// <summary>
    /// Represents an input pin of the ECU.
    /// </summary>
    public interface IInputPin : IInput
    {
    }
}
