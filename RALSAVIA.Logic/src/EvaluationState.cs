using System.Windows;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.Message;


namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the current evaluation state of a simulation item, such 
  /// as the state of a switch or the state of a diagnostic signal.
  /// </summary>
  public enum EvaluationState
  {
    /// <summary>
    /// Signifies that the evaluation state is active (e.g. switch is closed / diagnostic signals values are being written).
    /// </summary>
    Active,

    /// <summary>
    /// Signifies that the evaluation state is not active (e.g. switch is opened / diagnostic signals values are not being written).
    /// </summary>
    NotActive,

    /// <summary>
    /// Signifies that the evaluation state is being set.
    /// </summary>
    SetState
  }
}
