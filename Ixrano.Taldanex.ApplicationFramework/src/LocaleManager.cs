/*
 * Sets the process-wide default cultures and the current thread's cultures from a language code.
 * It swaps fa-IR for a custom culture name, falls back to en-GB when that name is not among the
 * installed cultures, and uses the invariant culture for UI in developer mode.
 */
using System;
using System.Threading;
using System.Linq;
using System.Windows;
using Ixrano.Taldanex.LogFramework;
using System.Globalization;
using System.Windows.Markup;

namespace Ixrano.Taldanex.ApplicationFramework
{
    public class LocaleManager
    {
         public static void SetupCulture(string taldanex3LanguageReference, bool isInDeveloperMode)
         {
            try
            {
                string currentThreadAndXamlCulture = taldanex3LanguageReference;

                if (taldanex3LanguageReference == "fa-IR")
                {
                    // This name only passes the lookup below if the custom culture is registered
                    // on the machine. Otherwise fa-IR ends up as en-GB.
                    currentThreadAndXamlCulture = "x-fa-IR-TALDANEX3";
                }

                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
                CultureInfo availableCulture = cultures.FirstOrDefault(x => x.Name.Equals(currentThreadAndXamlCulture, StringComparison.OrdinalIgnoreCase));

                if (availableCulture == null)
                {
                    // Both names are reset, so formatting and UI culture become en-GB together.
                    taldanex3LanguageReference = "en-GB";
                    currentThreadAndXamlCulture = "en-GB";
                }

                CultureInfo xamlCurrentCulture = new CultureInfo(currentThreadAndXamlCulture);
                CultureInfo customCultureShortDateTimeFormattedCulture = new CultureInfo(taldanex3LanguageReference);

                if (isInDeveloperMode)
                {
                    // An empty name gives the invariant culture.
                    customCultureShortDateTimeFormattedCulture = new CultureInfo("");
                }

                // Both the defaults and the running thread are set, so this thread matches threads
                // started later.
                CultureInfo.DefaultThreadCurrentCulture = xamlCurrentCulture;
                CultureInfo.DefaultThreadCurrentUICulture = customCultureShortDateTimeFormattedCulture;

                Thread.CurrentThread.CurrentCulture = xamlCurrentCulture;
                Thread.CurrentThread.CurrentUICulture = customCultureShortDateTimeFormattedCulture;
               
            }
            catch (Exception)
            {        
                // Any failure raises this one exception, without the original exception attached.
                throw new ApplicationException("Failed to setup culture of application. Application may have to be re-installed.");
            }
            

         }
    }
}
