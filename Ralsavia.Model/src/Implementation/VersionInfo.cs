/*
 * Holds a product identifier, version and status. Equality, hashing and ordering use only the
 * product and version, while serialization also writes the status.
 */
using System;
using System.Runtime.Serialization;

namespace Ralsavia.Model.Implementation;

/// <summary>
/// Represents a product version.
/// </summary>
internal class VersionInfo : IVersionInfo
{
  public VersionInfo(string productId, Version version, VersionStatus status)
  {
    ProductId = productId;
    Version = version;
    Status = status;
  }

  public string ProductId { get; }

  public Version Version { get; }

  public VersionStatus Status { get; }

  /// <summary>
  /// Status is ignored, so two entries that differ only in status are equal; a null other gives
  /// false.
  /// </summary>
  public bool Equals(IVersionInfo other) => ProductId.Equals(other?.ProductId) && Version.Equals(other?.Version);

  /// <summary>
  /// Entries of different products always compare as 1.
  /// </summary>
  public int CompareTo(IVersionInfo other) => ProductId.Equals(other?.ProductId) ? Version.CompareTo(other?.Version) : 1;

  public override string ToString() => $"{ProductId} {Version}";

  public override int GetHashCode() => (ProductId, Version).GetHashCode();

  void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
  {
    info.AddValue("product", ProductId);
    info.AddValue("version", Version);
    // The status is stored as its enum name.
    info.AddValue("status", Status.ToString());
  }
}
