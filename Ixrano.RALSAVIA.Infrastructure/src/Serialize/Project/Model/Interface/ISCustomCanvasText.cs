namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    /// <summary>
    /// Custom text in graph object
    /// </summary>
    public interface ISCustomCanvasText
    {
        /// <summary>
        /// Text data
        /// </summary>
        string CustomText { get; }

        /// <summary>
        /// Text left position in diagram
        /// </summary>
        double Left { get;  }

        /// <summary>
        /// Text top position in diagram
        /// </summary>
        double Top { get;  }

        /// <summary>
        /// UserComment ItemID
        /// </summary>
        string ItemID { get; }

        /// <summary>
        /// Text left position in diagram
        /// </summary>
        double ItemLeft { get; }

        /// <summary>
        /// Text top position in diagram
        /// </summary>
        double ItemTop { get; }
    }
}
