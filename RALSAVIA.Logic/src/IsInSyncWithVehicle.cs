namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Specifies if the equipment model is in sync with the connected vehicle
  /// </summary>
  public enum IsInSyncWithVehicle
  {
    /// <summary>
    /// Signifies the the program is not connected to a vehicle
    /// </summary>
    Offline,

    /// <summary>
    /// Signifies that the program is connected to the vehicle and that 
    /// the equipment model is not in sync with the vehicle.
    /// </summary>
    No,

    /// <summary>
    /// Signifies that the program is connected to the vehicle and that 
    /// the equipment model is in sync with the vehicle.
    /// </summary>
    Yes,
  }

}
