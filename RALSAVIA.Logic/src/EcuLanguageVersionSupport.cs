namespace Ixrano.RALSAVIA.Logic
{

  /// <summary>
  /// Defines the level of support that the connected SystemECU has for the loaded BS-program
  /// </summary>
  public enum EcuLanguageVersionSupport
  {
    /// <summary>
    /// Signifies that the ECU does not support the loaded program
    /// </summary>
    NoSupport,

    /// <summary>
    /// Signifies that the ECU supports the loaded program but that 
    /// the program contains functions/features that are not supported
    /// </summary>
    UnsupportedFeatures,

    /// <summary>
    /// Signifies that the ECU fully supports the loaded program.
    /// </summary>
    FullSupport
  }

}
