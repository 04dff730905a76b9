/*
 * Declares an internal interface exposing one read-write boolean persistence flag.
 */
namespace Ixrano.RALSAVIA.Logic
{
  interface IPersistent
  {
    bool IsPersistent { get; set; }
  }
}
