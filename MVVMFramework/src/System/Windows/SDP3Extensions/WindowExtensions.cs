/*
 * Closes a window even while its CanClose attached property is false, by setting it to true (which
 * also re-enables the close menu item) before calling Close.
 */
using Ixrano.Taldanex.UserFramework.UI;

namespace System.Windows.SDP3Extensions
{
  public static class WindowExtensions
  {
    public static void ForceClose(this Window w)
    {
      if (w == null)
        return;
      WindowBehaviours.SetCanClose(w, true);
      w.Close();
    }
  }
}
