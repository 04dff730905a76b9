using Ixrano.RALSAVIA.Infrastructure;
using System.Linq.Expressions;

namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the possible status values.
  /// </summary>
  public enum ProjectCompileStatusValues
  {
    /// <summary>
    /// Signifies that the BS Program is valid.
    /// </summary>
    ValidProgram,

    /// <summary>
    /// Signifies that the BS Program can not be compiled due to memory restrictions..
    /// </summary>
    OutOfMemory,

    /// <summary>
    /// Signifies that the BS Program is invalid.
    /// </summary>
    InvalidProgram
  }
}
