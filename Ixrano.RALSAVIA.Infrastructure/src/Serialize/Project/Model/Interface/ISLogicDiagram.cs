using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// This interface defines one Logic diagram
    /// </summary>
    public interface ISLogicDiagram
    {
        /// <summary>
        /// Name of logic diagram
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Alias of logic diagram
        /// </summary>
        string Alias { get; }

        /// <summary>
        /// Name change allowed
        /// </summary>
        bool NameChangeAllowed { get; }

        /// <summary>
        /// Logic diagram is locked
        /// </summary>
        bool Locked { get; }

        /// <summary>
        /// Description of logic diagram
        /// </summary>
        string Description { get; }

        /// <summary>
        /// List of items in this logic diagram
        /// </summary>
        List<ISItem> Items { get; }

        /// <summary>
        /// List of connections in this logic diagram
        /// </summary>
        List<ISConnection> Connections { get; }

        /// <summary>
        /// List of texts in the logic diagram
        /// </summary>
        List<ISCustomCanvasText> CustomCanvasTexts { get; }
    }
}
