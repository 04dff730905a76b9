namespace Ralsavia.Model.Schematics
{
	/// <summary>
    /// Represents a RALSAVIA Selection
	/// </summary>
	internal interface ISelection : IGate
	{
		int[] Points { get; }
	}
}
