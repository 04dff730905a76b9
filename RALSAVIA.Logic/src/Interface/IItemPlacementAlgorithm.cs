namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// Implemenents an algorithm to be able to help the guided diagnostics
  /// functionality to keep items out of eachothers way using very simple
  /// rules to place them nicely.
  /// </summary>
  public interface IItemPlacementAlgorithm
  {

    /// <summary>
    /// Places the itemes inside the guided diagnostic canvas nicely
    /// using very simple rules to keep them out of eachothers way.
    /// </summary>
    /// <param name="designerCanvas">The designer canvas.</param>
    void PlaceItems(DesignerCanvas designerCanvas);
  }
}
