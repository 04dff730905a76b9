/*
 * Installs, removes or inspects a custom .NET culture, depending on the first argument. Main
 * checks that there are two or three arguments, picks the operation from the first two characters
 * of the mode flag, and dispatches. When Core.IsElevated is false, install and uninstall relaunch
 * this executable through the "runas" verb and return the child's exit code. Installing validates
 * an XML definition against a schema embedded in the assembly, reads the culture settings with
 * XPath and registers a CultureAndRegionInfoBuilder. The static useVerboseLog flag is set once in
 * Main and read by every operation. Each outcome ends as a numeric exit code, grouped by
 * operation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using ValidationEventHandler = System.Xml.Schema.ValidationEventHandler;
using System.Linq;

namespace CustomLanguagesInstaller
{

    /// <summary>
    /// This utility console application will read specified xml file with culture and region definition
    /// and register a culture with the user interface supportive OS with that culture
    /// </summary>    
    class Program
    {
        /// <summary>
        /// Lower bound on args.Length: the mode flag and its operand are both required.
        /// </summary>
        static private int noMinOfArgs = 2;

        /// <summary>
        /// Upper bound on args.Length; the optional third slot may only hold the verbose flag.
        /// </summary>
        static private int noMaxOfArgs = 3;

        /// <summary>
        /// Read by LogError and by every operation to decide whether INFO lines, the test printout
        /// and exception messages are shown; only Main writes it, before dispatching.
        /// </summary>
        static private bool useVerboseLog = false;

        /// <summary>
        /// Returns the process exit code: 0 for success or a no-op, 1 for a wrong argument count, 2
        /// for an unsupported argument, 9 for an exception escaping the dispatched operation, and
        /// each operation's own codes (1x uninstall, 2x install, 3x test).
        /// </summary>
        static int Main(string[] args)
        {

            try
            {

                // Too few and too many arguments both return 1 before any argument is inspected.
                if (args.Length < noMinOfArgs || args.Length > noMaxOfArgs) {
                    Console.WriteLine("ERROR: At least {0} arguments needed.\nSyntax:\nCustomLanguagesInstaller.exe (-i[nstall] cultureAndRegionFile || -u[ninstall] cultureCode || -t[est] cultureCode ) [-v[erbose]]</param>", noMinOfArgs);
                    return 1;
                }
                // 1. Determine mode of operation to perform and get args of operation set
                string mode = args[0];
                // For -i this is the path of the definition file; for -t and -u it is a culture
                // name.
                string arg = args[1];

                useVerboseLog = false;

                if (args.Length == 3)
                {
                    string verboseArg = args[2];
                    // Any third argument that starts with -v (case-insensitive under the current
                    // culture) turns verbose output on, so -v, -verbose and -VERBOSE all work;
                    // anything else returns 2.
                    if(!verboseArg.StartsWith("-v", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Console.WriteLine("ERROR: Argument '{0}' is not supported", verboseArg);
                        return 2;
                    }

                    useVerboseLog = true;
                }

                // Guard so that Substring(0, 2) below cannot throw on a one-character mode.
                if (mode.Length < 2) {
                    Console.WriteLine("ERROR: Argument '{0}' is not supported.\nSyntax:\nCustomLanguagesInstaller.exe (-i[nstall] || -u[ninstall]) [-[verbose]] cultureCode", mode);
                    return 2;
                }

                // Only the first two characters count, so "-Uninstall", "-u" and "-uxyz" all
                // become "-u" and select uninstall.
                switch (mode.Substring(0, 2).ToLower())
                {
                    // Help still needs two arguments to get past the count check above, e.g. "-h
                    // x".
                    case "-?":
                    case "-h":
                        Console.WriteLine("Syntax:\nCustomLanguagesInstaller.exe (-i[nstall] || -u[ninstall]) [-[verbose]] cultureCode");
                        Console.WriteLine("Supported languages: x-fa-IR-TALDANEX3");
                        return 0;
                    case "-i":
                        // Registration needs administrative rights. A non-elevated run does not
                        // install anything itself; it starts an elevated copy with the same
                        // arguments and passes on that copy's exit code.
                        if (!Core.IsElevated) return RepeatCallInElevatedMode(args);
                        return RegisterSupplementalLanguage(arg);    
                    case "-t":
                        // Testing only reads the culture list and runs without elevation.
                        return TestCulture(arg);
                    case "-u":
                        if (!Core.IsElevated) return RepeatCallInElevatedMode(args);
                        return UnregisterSupplementalLanguage(arg);
                    default:
                        Console.WriteLine("ERROR: Argument '{0}' is not supported.\nSyntax:\nCustomLanguagesInstaller.exe -i[nstall] || -u[ninstall]", mode);
                        return 2;
                }
            }
            catch (Exception ex)
            {
                // Prints only the exception message, whatever the verbose setting.
                Console.WriteLine("ERROR: An unexpected error occured when running program with arguments {0}: {1}", string.Join(" ", args), ex.Message);
                return 9;
            }
        }

        /// <summary>
        /// Runs this executable again with the same arguments under the "runas" verb, which
        /// requests elevation, and blocks until it exits. If elevation is refused, Process.Start
        /// throws, and Main's catch returns 9.
        /// </summary>
        static private int RepeatCallInElevatedMode(string[] args)
        {
            // Each argument is wrapped in double quotes, and any inner quotes are
            // backslash-escaped, so a path such as C:\My Files\a.xml reaches the child as one
            // argument.
            var quotedArgs = args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"");
            var startInfo = new System.Diagnostics.ProcessStartInfo(Assembly.GetEntryAssembly().Location, string.Join(" ", quotedArgs)) { Verb = "runas" };
            var process = new System.Diagnostics.Process() { EnableRaisingEvents = true, StartInfo = startInfo };
            process.Start();
            // ExitCode can only be read once the child has exited, so the wait must come first.
            process.WaitForExit();
            return process.ExitCode;
        }


        /// <summary>
        /// Callback for XmlDocument.Validate. An error is printed and then thrown, which stops
        /// validation and reaches RegisterSupplementalLanguage's catch as exit code 21. A warning
        /// is only printed, and validation continues.
        /// </summary>
        static private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            switch (e.Severity)
            {
                case XmlSeverityType.Error:
                    Console.WriteLine("ERROR: {0}", e.Message);
                    throw e.Exception;
                case XmlSeverityType.Warning:
                    Console.WriteLine("WARNING: {0}", e.Message);
                    break;
            }
        }


        /// <summary>
        /// Loads the definition file, validates it against the embedded schema and returns a
        /// navigator over it. Returns null only when the schema resource is missing; load and
        /// validation failures surface as exceptions.
        /// </summary>
        static private XPathNavigator ParseCultureAndRegionFile(string cultureAndRegionFile) 
        { 
  
            // Embedded resources are named default-namespace.file-name, so this is the
            // CultureAndRegion.xsd file built into this assembly.
            var xmlSchemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CustomLanguagesInstaller.CultureAndRegion.xsd");
            if (xmlSchemaStream == null)
            {
                Console.WriteLine("ERROR: Unexpected error when loading file {0}: No Schema found for validating input file with.", cultureAndRegionFile);
                return null;
            }
            // 1. Load XML Schemas for culture and region definition
            var settings = new XmlReaderSettings();
            var reader = XmlReader.Create(xmlSchemaStream, settings);
            if(reader == null)
            {
                Console.WriteLine("ERROR: Unexpected error when loading file {0}: No Schema for validating input file could be loaded.", cultureAndRegionFile);
                return null;
            }

            // 2. Load and validate xml file with culture and region definition   
            var doc = new XmlDocument();
            // With no resolver, Load fetches no external resources such as DTDs or external
            // entities.
            doc.XmlResolver = null;
            var readerSettings = new XmlReaderSettings();
            readerSettings.ValidationType = ValidationType.Schema;
            ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationEventHandler);
            try
            {
                // The empty target namespace means the schema applies to definition files whose
                // elements carry no namespace.
                doc.Schemas.Add("", reader);
            }
            finally
            {
                // The schema reader and the resource stream are released even if the schema fails
                // to compile; Schemas.Add has already read the schema by then.
                reader.Close();
                xmlSchemaStream.Dispose();
            }
            // Load only parses the file. The Validate call that follows checks it against
            // doc.Schemas and reports each problem to the handler.
            doc.Load(cultureAndRegionFile);
            doc.Validate(eventHandler);

            // 3. Extract definition of culture and region of xml file
            return doc.CreateNavigator();
        }

        /// <summary>
        /// Puts refInfo into {0}, adds the exception message on a new line only when verbose mode
        /// is on and the exception is not null, prints the result and returns errorCode. Callers
        /// can therefore write "return LogError(...)". Example: LogError(23, "xx", "ERROR: {0} was
        /// not found", null) prints "ERROR: xx was not found" and returns 23.
        /// </summary>
        static private int LogError(int errorCode, string refInfo, string message, Exception exception)
        {
            message = string.Format(message, refInfo);
            if(useVerboseLog && exception != null)
            {
                message = message + "\n" + exception.Message;
            }
            Console.WriteLine(message);

            return errorCode;
        }


        /// <summary>
        /// Exit codes: 0 when installed or already present; 21 when the file is missing or invalid;
        /// 22 when Name or BasedOn is missing or DigitSubstitution is unsupported; 23 when the base
        /// culture is unknown or Register fails; 29 for anything else. The steps run in order:
        /// parse, require Name and BasedOn, stop if already installed, find the base, build,
        /// register.
        /// </summary>
        static private int RegisterSupplementalLanguage(string cultureAndRegionFile)
        {
            try
            {
                if (useVerboseLog) Console.WriteLine("INFO: Attempting installation of culture defined in {0}...", cultureAndRegionFile);

                XPathNavigator navigator = null;
                try
                {
                    navigator = ParseCultureAndRegionFile(cultureAndRegionFile);
                }
                catch (Exception ex)
                {
                    // Catches missing files, malformed XML and schema errors thrown by
                    // ValidationEventHandler.
                    return LogError(21, cultureAndRegionFile, "ERROR: CultureAndRegion definition file {0} could not be found or parsed", ex);
                }

                // The paths are absolute, so each element must sit directly under a
                // CultureAndRegion root element.
                var cultureCode = navigator.SelectSingleNode("/CultureAndRegion/Name");
                if(cultureCode == null)
                {
                    return LogError(22, cultureAndRegionFile, "ERROR: CultureAndRegion defined in {0} does not define a culture code (Name) for the culture", null);
                }

                var basedOnName = navigator.SelectSingleNode("/CultureAndRegion/BasedOn");
                if (basedOnName == null)
                {
                    return LogError(22, cultureAndRegionFile, "ERROR: CultureAndRegion defined in {0} does not define which existing culture to base it on (BasedOn)", null);
                }

                // 2. Check if culture code has been installed
                var definedCultures = CultureInfo.GetCultures(CultureTypes.UserCustomCulture);
                // Compared case-insensitively against user-defined cultures only. An existing name
                // counts as success (exit code 0), not as an error.
                CultureInfo foundInstalledCultureFor_cultureCode = definedCultures.Where(x => x.Name.Equals(cultureCode.Value, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (foundInstalledCultureFor_cultureCode != null)
                {
                    Console.WriteLine("WARNING: The supplemental culture {0} has already been installed. Installation cancelled.", cultureCode);
                    return 0;
                }

                // 3. Check if "based on" culture code has been installed
                var availableInstalledCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
                // The base may be any culture the system knows, built-in or custom, again matched
                // case-insensitively.
                CultureInfo foundInstalledCultureFor_basedOnCulture = availableInstalledCultures.Where(x => x.Name.Equals(basedOnName.Value, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (foundInstalledCultureFor_basedOnCulture == null)
                {
                    return LogError(23, basedOnName.Value, "ERROR: The culture to base the supplemental culture on {0} was not found", null);
                }


                // 4. Generate supplemental culture
                var builder = new CultureAndRegionInfoBuilder(cultureCode.Value, CultureAndRegionModifiers.None);
                // RegionInfo needs a specific culture, so a neutral base is first turned into a
                // specific one. For example, "en" becomes "en-US", and the region is built from
                // that name.
                var baseCulture = new RegionInfo(CultureInfo.CreateSpecificCulture(foundInstalledCultureFor_basedOnCulture.Name).Name);
                // Culture data is copied first and region data second. The base then becomes
                // Parent, so resource lookups fall back to it.
                builder.LoadDataFromCultureInfo(foundInstalledCultureFor_basedOnCulture);
                builder.LoadDataFromRegionInfo(baseCulture);
                builder.Parent = foundInstalledCultureFor_basedOnCulture;                
                
                // Each of these optional elements overrides a value only when it is present;
                // otherwise the value copied from the base culture stays.
                var propertyValue = navigator.SelectSingleNode("/CultureAndRegion/ThreeLetterWindowsLanguageName");
                if (propertyValue != null) builder.ThreeLetterWindowsLanguageName = propertyValue.Value;

                propertyValue = navigator.SelectSingleNode("/CultureAndRegion/CultureEnglishName");
                if (propertyValue != null) builder.CultureEnglishName = propertyValue.Value;

                propertyValue = navigator.SelectSingleNode("/CultureAndRegion/CultureNativeName");
                if (propertyValue != null) builder.CultureNativeName = propertyValue.Value;

                var propertyNode = navigator.SelectSingleNode("/CultureAndRegion/NumberFormat");
                if (propertyNode != null)
                {
                    propertyValue = propertyNode.SelectSingleNode("./DigitSubstitution");
                    if(propertyValue != null) 
                    { 
                        // Names must match exactly, including case. For example, "nativeNational"
                        // falls to the default branch and returns 22 before anything is
                        // registered.
                        switch(propertyValue.Value) 
                        { 
                            case "None":
                                builder.NumberFormat.DigitSubstitution = DigitShapes.None;
                                break;
                            case "Context":
                                builder.NumberFormat.DigitSubstitution = DigitShapes.Context;
                                break;
                            case "NativeNational":
                                builder.NumberFormat.DigitSubstitution = DigitShapes.NativeNational;
                                break;
                            default:
                                return LogError(22, propertyValue.Value, "ERROR: CultureAndRegion refers to unsupported digitshape {0} for DigitSubstitution", null);
                        }
                    }
                }

                try
                {
                    // Register writes the culture to the system, and this is the step that needs
                    // elevation. Each of the three exception types below returns 23; any other
                    // exception reaches the outer catch and returns 29.
                    builder.Register();
                    if (useVerboseLog) Console.WriteLine("INFO: The supplemental culture {0} was installed.", cultureCode);
                }
                catch (InvalidOperationException ex)
                {
                    return LogError(23,cultureCode.Value,"ERROR: Culture {0} has already been registered or the culture is incompletely defined.", ex);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    return LogError(23, cultureCode.Value, "ERROR: Culture {0} could not be installed as definition contains too much data.", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    return LogError(23, cultureCode.Value, "ERROR: Registering culture {0} requires administrative privileges.", ex);
                }

            }
            catch(Exception ex)
            {
                Console.WriteLine("ERROR: Unexpected error when attempting registration of supplemental culture {0}: {1}", cultureAndRegionFile, ex.Message);
                return 29;
            }

            return 0;
        }


        /// <summary>
        /// Returns 0 when a culture with this name exists among all cultures, 31 when it does not,
        /// and 39 on any exception. Outside verbose mode the 0 and 31 paths print nothing, so the
        /// exit code is the only result.
        /// </summary>
        static private int TestCulture(string cultureCode)
        {
            try
            {
                // 1. Check if all cultures are installed as required
                var availableInstalledCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
                // Case-insensitive, so "EN-us" finds "en-US".
                var foundInstalledCulture = availableInstalledCultures.Where(x => x.Name.Equals(cultureCode, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (foundInstalledCulture == null)
                {
                    if (useVerboseLog) Console.WriteLine("INFO: Culture with culture code {0} was not found and needs to be installed.", cultureCode);
                    return 31;
                }

                // 2. Print all culture information of installed culture
                if (useVerboseLog) Console.WriteLine("INFO: Culture with culture code {0} is properly installed.", cultureCode);

                // Each row pads the label to 33 characters and the value to 25, both left-aligned.
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "CompareInfo", foundInstalledCulture.CompareInfo);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "DisplayName", foundInstalledCulture.DisplayName);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "EnglishName", foundInstalledCulture.EnglishName);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "IsNeutralCulture", foundInstalledCulture.IsNeutralCulture);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "IsReadOnly", foundInstalledCulture.IsReadOnly);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "LCID", foundInstalledCulture.LCID);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "Name", foundInstalledCulture.Name);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "NativeName", foundInstalledCulture.NativeName);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "Parent", foundInstalledCulture.Parent);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "TextInfo", foundInstalledCulture.TextInfo);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "ThreeLetterISOLanguageName", foundInstalledCulture.ThreeLetterISOLanguageName);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "ThreeLetterWindowsLanguageName", foundInstalledCulture.ThreeLetterWindowsLanguageName);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "TwoLetterISOLanguageName", foundInstalledCulture.TwoLetterISOLanguageName);
                if (useVerboseLog) Console.WriteLine();

                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "Calendar", foundInstalledCulture.Calendar);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "DigitSubstitution", foundInstalledCulture.NumberFormat.DigitSubstitution);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "ShortDatePattern", foundInstalledCulture.DateTimeFormat.ShortDatePattern);
                if (useVerboseLog) Console.WriteLine("{0,-33}{1,-25}", "LongDatePattern", foundInstalledCulture.DateTimeFormat.LongDatePattern);

            }
            catch (Exception)
            {
                Console.WriteLine("ERROR: Unexpected error when testing culture {0}", cultureCode);
                return 39;
            }
            return 0;
        }


        /// <summary>
        /// Exit codes: 0 when removed or not found; 11 for an invalid name; 12 when the culture is
        /// in use or cannot be removed; 13 without administrative rights; 14 for anything else.
        /// Only user-defined cultures are searched, so a built-in name is reported as not found and
        /// returns 0 without any attempt to unregister it.
        /// </summary>
        static private int UnregisterSupplementalLanguage(string cultureCode)
        {
            try
            {              
                if (useVerboseLog) Console.WriteLine("INFO: Attempting uninstallation of culture {0}...", cultureCode);

                // 1. Check if culture code has been installed
                var definedCultures = CultureInfo.GetCultures(CultureTypes.UserCustomCulture);
                CultureInfo foundInstalledCultureFor_cultureCode = definedCultures.Where(x => x.Name.Equals(cultureCode, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (foundInstalledCultureFor_cultureCode != null)
                {
                    CultureAndRegionInfoBuilder.Unregister(cultureCode);
                }
                else
                {
                    Console.WriteLine("WARNING: Provided culture code {0} was not found. Uninstallation cancelled.", cultureCode);
                    // A missing culture counts as success, just as installing an existing one
                    // does.
                    return 0;
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                return LogError(13,cultureCode, "ERROR, uninstalling supplemental culture code {0} requires administrative privileges.", ex);
            }
            catch (ArgumentException ex)
            {
                // The specific exception types are caught before the catch-all below; C# rejects a
                // general catch placed ahead of them.
                return LogError(11, cultureCode, "ERROR: Provided culture code {0} is unknown or invalid.", ex);
            }
            catch (InvalidOperationException ex)
            {
                return LogError(12, cultureCode, "ERROR: Failed to uninstall culture {0}. It may be in use or is a parent culture or console fallback user interface culture. Only custom, supplemental, cultures not in use can be uninstalled. Also, ensure you run this program with administrative privileges!", ex);
            }
            catch (Exception ex)
            {
                return LogError(14, cultureCode, "ERROR, an unexpected error occured when attempting uninstallation of culture {0}", ex);
            }

            if (useVerboseLog) Console.WriteLine("INFO: Successfully uninstalled culture {0}", cultureCode);
            return 0;
        }


    }
}
