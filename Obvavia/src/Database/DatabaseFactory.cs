/*
 * Creates the Database for a named ECU and language version. It picks the ECU-specific database by
 * name, asks it for the matching language version and builds it for that version's BIC language.
 * It then parses the comma-separated signal identifier string and passes everything to the
 * Database constructor. The static helpers define which operators each BIC language version offers
 * and check the four-part version text format.
 */
using System;
using System.Collections.Generic;
using Obvavia.Ecus;
using Obvavia.Ecus.Bci1;
using Obvavia.Ecus.Bci2;
using Obvavia.Ecus.Bci3;
using Obvavia.Errors.Exceptions;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Obvavia.LanguageModel.Operators.ArithmeticOperators;
using Obvavia.LanguageModel.Operators.ComparisonOperators;

namespace Obvavia.Database
{
    internal class DatabaseFactory
    {
        public Database CreateInstance(string ecuName, Version ecuLanguageVersion, string availableSignals, IReadOnlyCollection<string> availableOperators)
        {
            EcuDatabase ecuDatabase;
            // Names are matched ignoring case, so "bci1" selects the same database as "BCI1"; any
            // other name throws before anything is built.
            if (ecuName.ToUpper() == "BCI1")
            {
                ecuDatabase = new Bci1Database();
            }
            else if (ecuName.ToUpper() == "BCI2")
            {
                ecuDatabase = new Bci2Database();
            }
            else if (ecuName.ToUpper() == "BCI3")
            {
                ecuDatabase = new Bci3Database();
            }
            else
            {
                throw new BicLanguageManagerException("No support for ECU of name " + ecuName + "!");
            }

            // The language version must be resolved first, because BuildDatabase is given the BIC
            // language version it contains.
            var ecuLanguage = ecuDatabase.CreateEcuLanguageVersion(ecuLanguageVersion);
            ecuDatabase.BuildDatabase(ecuLanguage.BicLanguageVersion);

            LanguageCompiler compiler = new BciLanguageCompiler();
            LanguageDecompiler decompiler = new BciLanguageDecompiler();

            // Format errors in the identifier string surface here as BicLanguageManagerException,
            // after the ECU database has already been built.
            var availableSignalsAsIds = ConvertIdStringToList(availableSignals);

            return new Database(ecuName, ecuLanguage, ecuDatabase, availableSignalsAsIds, compiler, decompiler, availableOperators);
        }

        internal static BicLanguageVersion CreateBicLanguageVersion(string bicLanguageVersion)
        {
            var bicVersion = new Version(bicLanguageVersion);

            var availableOperatorsInLanguageVersion = new List<Operator>
            {
                new NotOperator(),
                new OrOperator(2),
                new AndOperator(2),
                new BranchOperator(2)
            };

            var languageVersion110 = new Version("1.1.0.0");
            if (bicVersion >= languageVersion110)
            {
                availableOperatorsInLanguageVersion.Add(new ToggleOperator());
            }

            var languageVersion120 = new Version("1.2.0.0");
            if (bicVersion >= languageVersion120)
            {
                availableOperatorsInLanguageVersion.Add(new Constant());
                availableOperatorsInLanguageVersion.Add(new SetResetOperator());
                availableOperatorsInLanguageVersion.Add(new TimerOperator());
                availableOperatorsInLanguageVersion.Add(new GreaterThanOperator());
                availableOperatorsInLanguageVersion.Add(new GreaterThanOrEqualToOperator());
                availableOperatorsInLanguageVersion.Add(new LessThanOperator());
                availableOperatorsInLanguageVersion.Add(new LessThanOrEqualToOperator());
                availableOperatorsInLanguageVersion.Add(new NotEqualToOperator());
                availableOperatorsInLanguageVersion.Add(new EqualToOperator());
                availableOperatorsInLanguageVersion.Add(new AddOperator(2));
                availableOperatorsInLanguageVersion.Add(new SubtractOperator());
                availableOperatorsInLanguageVersion.Add(new MultiplyOperator(2));
                availableOperatorsInLanguageVersion.Add(new DivideOperator());
                availableOperatorsInLanguageVersion.Add(new StepwiseLinearConversionOperator());
                availableOperatorsInLanguageVersion.Add(new OnDelayTimerOperator());
                availableOperatorsInLanguageVersion.Add(new OffDelayTimerOperator());
            }

            var languageVersion130 = new Version(1, 3, 0, 0);
            if (bicVersion >= languageVersion130)
            {
                availableOperatorsInLanguageVersion.Add(new SampleAndHoldWithPersistentOperator());
                availableOperatorsInLanguageVersion.Add(new AnalogueSwitchOperator(1));
                availableOperatorsInLanguageVersion.Add(new PulseGeneratorOperator());
                // From 1.3 on, the plain Toggle and SetReset operators are removed by OperatorType
                // and replaced by their persistent variants, so such lists no longer offer the
                // plain ones.
                availableOperatorsInLanguageVersion.RemoveAll(o => o.OperatorType == OperatorType.Toggle);
                availableOperatorsInLanguageVersion.Add(new ToggleWithPersistentOperator());
                availableOperatorsInLanguageVersion.RemoveAll(o => o.OperatorType == OperatorType.SetReset);  
                availableOperatorsInLanguageVersion.Add(new SetResetWithPersistentOperator());
                
            }

            var languageVersion140 = new Version(1, 4, 0, 0);
            if (bicVersion >= languageVersion140)
            {
                availableOperatorsInLanguageVersion.Add(new BooleanSwitchOperator());
            }

            var languageVersion150 = new Version(1, 5, 0, 0);
            if (bicVersion >= languageVersion150)
            {
                availableOperatorsInLanguageVersion.Add(new PushButtonWithPersistentOperator());
            }
            
            // The version is stored as the caller's original text, not as the parsed Version.
            return new BicLanguageVersion(bicLanguageVersion, availableOperatorsInLanguageVersion);
        }

        internal static bool CheckLanguageVersionFormat(string languageVersion)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(languageVersion, "\\A[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\Z");
        }
        
        private static List<uint> ConvertIdStringToList(string idString)
        {
            var idList = new List<uint>();

            // Spaces and every "0x" are removed before splitting on commas, while an uppercase
            // "0X" stays and fails the check below. Example: "0x1A2B, 0x00FF," becomes
            // "1A2B,00FF," and yields 6699 and 255, with the empty last entry skipped.
            var characterList = idString.Replace(" ", string.Empty).Replace("0x", string.Empty).Split(',');
            foreach (var character in characterList)
            {
                // Empty entries from doubled or trailing commas are skipped. An empty input string
                // gives an empty list, which leaves no ECU inputs or outputs available.
                if (character == "") continue;
                
                // Each identifier must be exactly four hex digits, so "FF" must be written "00FF";
                // the whole call fails on the first bad entry.
                if (!System.Text.RegularExpressions.Regex.IsMatch(character, "\\A[0-9a-fA-F]{4}\\Z"))
                {
                    throw new
                        BicLanguageManagerException("Wrong format for signal identifier list!");
                }

                // Any conversion error is rethrown as the same exception type used for format
                // errors, with the original message appended.
                try
                {
                    idList.Add(Convert.ToUInt32(character, 16));
                }
                catch (Exception e)
                {
                    throw new
                        BicLanguageManagerException("Wrong format for signal identifier list: " + e.Message);
                }
            }

            return idList;
        }

    }
}
