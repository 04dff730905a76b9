/*
 * Builds the Bci2 signal catalogue. CreateEcuLanguageVersion maps an ECU language version to a
 * support level plus a BIC language version. BuildDatabase stores the BIC version it is given,
 * then registers inputs, signals and output pins through private helpers. Each helper wraps a name
 * and numeric identifier in SignalRepresentation objects of a fixed type and passes the built
 * object to the base class's AddInput or AddOutput. The stored version is the only shared state:
 * the output-pin helpers with analogue PWM support read it, so it must be set before they run.
 * AddPhysicalIOGroup links pins by giving them a shared GroupId.
 */
using Obvavia.Database;
using Obvavia.Ecus.Bci2.Inputs;
using Obvavia.Ecus.Bci2.Outputs;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;
using Ixrano.Units;
using Ixrano.Units.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvavia.Ecus.Bci2
{
    /// <summary>
    /// Overrides two EcuDatabase members and adds only private helpers. The one instance field is
    /// the BIC version captured by BuildDatabase. Everything else is built from literals inside
    /// BuildDatabase and handed straight to the base class, so the class keeps no collections of
    /// its own.
    /// </summary>
    internal class Bci2Database : EcuDatabase
    {
        /// <summary>
        /// Threshold for the extra analogue PWM representations; the three builders named
        /// ...WithAnaloguePwmSupport compare the stored BIC version against it. All four parts are
        /// given, so it equals new Version(1, 2, 0, 0). It is parsed once, when the type is
        /// initialised.
        /// </summary>
        private static readonly Version VersionWithAnaloguePwmSupport = new Version("1.2.0.0");

        /// <summary>
        /// BIC language version passed to BuildDatabase, kept so the output-pin builders can read
        /// it while BuildDatabase is still running. It is null until the first BuildDatabase call
        /// and is overwritten by each later call, so the builders see the version the current build
        /// was given.
        /// </summary>
        private BicLanguageVersion _bicLanguageVersion;

        public override EcuLanguageVersion CreateEcuLanguageVersion(Version ecuLanguageVersion)
        {
            // Start from full support and downgrade only if a check below matches. Any 1.0 to 1.3
            // version keeps this value, whatever its build and revision.
            var fidelity = VersionStatus.FullSupport;
            if (ecuLanguageVersion.Major > 1)
            {
                fidelity = VersionStatus.NoSupport;
            }
            else if (ecuLanguageVersion.Minor > 3)
            {
                fidelity = VersionStatus.UnsupportedFeatures;
            }

            // Every branch of the chain below assigns this variable, so the null initialiser never
            // reaches the constructor.
            BicLanguageVersion bicLanguageVersion = null;
            if (ecuLanguageVersion >= new Version("1.3.0.0"))
            {
                bicLanguageVersion = DatabaseFactory.CreateBicLanguageVersion("1.4.0.0");
            }
            else if (ecuLanguageVersion >= new Version("1.2.0.0"))
            {
                bicLanguageVersion = DatabaseFactory.CreateBicLanguageVersion("1.3.0.0");
            }
            else if (ecuLanguageVersion >= new Version("1.1.0.0"))
            {
                bicLanguageVersion = DatabaseFactory.CreateBicLanguageVersion("1.2.0.0");
            }
            else
            {
                bicLanguageVersion = DatabaseFactory.CreateBicLanguageVersion("1.1.0.0");
            }

            // The requested ECU version is passed through unchanged alongside the derived support
            // level and BIC version.
            return new EcuLanguageVersion(ecuLanguageVersion, fidelity, bicLanguageVersion);
        }

        /// <summary>
        /// Fills the base database with the complete Bci2 signal set for one BIC language version.
        /// The order is: store the version, then digital input pins, grouped analogue inputs,
        /// information and instrument signals, control signals, and finally output pins. Only the
        /// output-pin builders read the stored version. The inputs and signals therefore come out
        /// the same for every BIC version, and output pins differ only in whether the analogue PWM
        /// representations are present.
        /// </summary>
        public override void BuildDatabase(BicLanguageVersion languageVersion)
        {
            // Must come first. The ...WithAnaloguePwmSupport builders called near the end read
            // this field. Without this assignment they would test null on a first build, or the
            // previous build's version on a later one.
            _bicLanguageVersion = languageVersion;

            // Active-high digital inputs for the master module: ten pins, each with a single
            // Digital representation named like the pin. Identifiers step by one from 63297 to
            // 63306, so input n uses 63296 + n.
            AddDigitalInputPin("BWE-MasterDigitalInput1High", 63297, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput2High", 63298, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput3High", 63299, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput4High", 63300, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput5High", 63301, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput6High", 63302, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput7High", 63303, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput8High", 63304, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput9High", 63305, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-MasterDigitalInput10High", 63306, SwitchActivation.ActiveHigh);

            // Expansion A, same shape, identifiers 63317 to 63326. These sit directly above A's
            // active-low block further down (63307 to 63316), so A as a whole runs 63307 to 63326
            // without a gap.
            AddDigitalInputPin("BWE-ExpansionADigitalInput1High", 63317, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput2High", 63318, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput3High", 63319, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput4High", 63320, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput5High", 63321, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput6High", 63322, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput7High", 63323, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput8High", 63324, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput9High", 63325, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionADigitalInput10High", 63326, SwitchActivation.ActiveHigh);

            // Expansion B active-high, 63337 to 63346. They are 20 above A's active-high block and
            // directly above B's active-low range 63327 to 63336.
            AddDigitalInputPin("BWE-ExpansionBDigitalInput1High", 63337, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput2High", 63338, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput3High", 63339, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput4High", 63340, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput5High", 63341, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput6High", 63342, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput7High", 63343, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput8High", 63344, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput9High", 63345, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput10High", 63346, SwitchActivation.ActiveHigh);

            // Expansion C active-high, 63357 to 63366, again directly above C's active-low range
            // 63347 to 63356.
            AddDigitalInputPin("BWE-ExpansionCDigitalInput1High", 63357, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput2High", 63358, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput3High", 63359, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput4High", 63360, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput5High", 63361, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput6High", 63362, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput7High", 63363, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput8High", 63364, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput9High", 63365, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput10High", 63366, SwitchActivation.ActiveHigh);

            // Expansion D breaks the step-of-20 spacing: active-high 63568 to 63577, directly
            // above D's active-low range 63558 to 63567. When adding a module, check the actual
            // ranges rather than extending the earlier pattern.
            AddDigitalInputPin("BWE-ExpansionDDigitalInput1High", 63568, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput2High", 63569, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput3High", 63570, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput4High", 63571, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput5High", 63572, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput6High", 63573, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput7High", 63574, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput8High", 63575, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput9High", 63576, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput10High", 63577, SwitchActivation.ActiveHigh);

            AddDigitalInputPin("BWE-ExpansionIDigitalInput1High", 63668, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput2High", 63669, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput3High", 63670, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput4High", 63671, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput5High", 63672, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput6High", 63673, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput7High", 63674, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput8High", 63675, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput9High", 63676, SwitchActivation.ActiveHigh);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput10High", 63677, SwitchActivation.ActiveHigh);

            // Active-low counterparts of the inputs above. Each call differs from its active-high
            // twin only in name suffix, identifier and SwitchActivation.ActiveLow. The master
            // range 63233 to 63242 lies well apart from the master active-high range 63297 to
            // 63306.
            AddDigitalInputPin("BWE-MasterDigitalInput1Low", 63233, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput2Low", 63234, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput3Low", 63235, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput4Low", 63236, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput5Low", 63237, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput6Low", 63238, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput7Low", 63239, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput8Low", 63240, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput9Low", 63241, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-MasterDigitalInput10Low", 63242, SwitchActivation.ActiveLow);

            // Expansion A active-low, 63307 to 63316. It ends one below A's first active-high
            // identifier, 63317.
            AddDigitalInputPin("BWE-ExpansionADigitalInput1Low", 63307, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput2Low", 63308, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput3Low", 63309, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput4Low", 63310, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput5Low", 63311, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput6Low", 63312, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput7Low", 63313, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput8Low", 63314, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput9Low", 63315, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionADigitalInput10Low", 63316, SwitchActivation.ActiveLow);

            // Expansion B active-low, 63327 to 63336. It ends one below B's first active-high
            // identifier, 63337.
            AddDigitalInputPin("BWE-ExpansionBDigitalInput1Low", 63327, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput2Low", 63328, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput3Low", 63329, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput4Low", 63330, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput5Low", 63331, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput6Low", 63332, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput7Low", 63333, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput8Low", 63334, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput9Low", 63335, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionBDigitalInput10Low", 63336, SwitchActivation.ActiveLow);

            // Expansion C active-low, 63347 to 63356. It ends one below C's first active-high
            // identifier, 63357.
            AddDigitalInputPin("BWE-ExpansionCDigitalInput1Low", 63347, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput2Low", 63348, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput3Low", 63349, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput4Low", 63350, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput5Low", 63351, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput6Low", 63352, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput7Low", 63353, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput8Low", 63354, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput9Low", 63355, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionCDigitalInput10Low", 63356, SwitchActivation.ActiveLow);

            // Expansion D active-low, 63558 to 63567, just under D's active-high run.
            AddDigitalInputPin("BWE-ExpansionDDigitalInput1Low", 63558, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput2Low", 63559, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput3Low", 63560, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput4Low", 63561, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput5Low", 63562, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput6Low", 63563, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput7Low", 63564, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput8Low", 63565, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput9Low", 63566, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionDDigitalInput10Low", 63567, SwitchActivation.ActiveLow);

            AddDigitalInputPin("BWE-ExpansionIDigitalInput1Low", 63658, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput2Low", 63659, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput3Low", 63660, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput4Low", 63661, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput5Low", 63662, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput6Low", 63663, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput7Low", 63664, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput8Low", 63665, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput9Low", 63666, SwitchActivation.ActiveLow);
            AddDigitalInputPin("BWE-ExpansionIDigitalInput10Low", 63667, SwitchActivation.ActiveLow);

            // Each group links the readings of one analogue input. The inner Add calls run first
            // as arguments, so every pin has already been handed to AddInput before
            // AddPhysicalIOGroup stamps the shared GroupId on it. Master input 1 has three
            // members: a millivolt reading, a high-range resistance reading in centiohm and a
            // potentiometer reading with no unit.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-MasterAnalogueInput1", 65256, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-MasterAnalogueInput1Resistance", 62880, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm),
                AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlMasterAnalogueInput1", 64227)
            );

            // Master input 2 has no potentiometer member, so its group holds just two pins. Its
            // analogue identifier 65249 is below master input 1's 65256, so analogue identifiers
            // do not follow input order.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-MasterAnalogueInput2", 65249, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-MasterAnalogueInput2Resistance", 62881, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm)
            );

            // Expansion A input 1 mirrors master input 1 with all three readings. Resistance
            // identifiers run 62880 to 62887, one per group in registration order; this group
            // takes 62882.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionAAnalogueInput1", 65257, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionAAnalogueInput1Resistance", 62882, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm),
                AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionAAnalogueInput1", 64229)
            );

            // Expansion B input 1, three members. Potentiometer identifiers of the three-member
            // groups rise by two (64227, 64229, 64231, 64233) until expansion D breaks the step
            // with 64241.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionBAnalogueInput1", 65258, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionBAnalogueInput1Resistance", 62883, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm),
                AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionBAnalogueInput1", 64231)
            );

            // Expansion C input 1, three members. Its analogue identifier 65259 belongs to the run
            // 65257 to 65260 used by expansions A to D.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionCAnalogueInput1", 65259, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionCAnalogueInput1Resistance", 62884, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm),
                AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionCAnalogueInput1", 64233)
            );

            // Expansion D input 1 is the last group with a potentiometer member, so five of the
            // eight groups carry one.
            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionDAnalogueInput1", 65260, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionDAnalogueInput1Resistance", 62885, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm),
                AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionDAnalogueInput1", 64241)
            );

            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionIAnalogueInput1", 65530, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionIAnalogueInput1Resistance", 62886, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm)
            );

            AddPhysicalIOGroup(
                AddAnalogueInputPin("BWE-ExpansionIAnalogueInput2", 65531, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                AddResistanceInputPin("BWE-ExpansionIAnalogueInput2Resistance", 62887, ResistanceRange.High, UnitRepository.GetUnitSystem<RalsaviaSI>().Centiohm)
            );

            // Information signals begin. From here to BWE-BehindPassengerWindowOpen every call
            // except BWE-UreaLevel passes Digital without a unit. AddInformationSignal therefore
            // builds one Digital representation for each and their unit stays null.
            AddInformationSignal("BWE-EG1PTOEngaged", 62703, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EG2PTOEngaged", 62704, PossibleSignalType.Digital);
            // Solenoid-valve and engaged flags pair up per PTO variant, with the engaged
            // identifier ten above the solenoid one. Examples: ED1 62691 and 62701, ED2 62692 and
            // 62702, EK 62698 and 62708, AWD 62700 and 62710, split shaft 62699 and 62709. EG1 and
            // EG2 have only engaged flags.
            AddInformationSignal("BWE-ED1PTOSolenoidValve", 62691, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ED1PTOEngaged", 62701, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ED2PTOSolenoidValve", 62692, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ED2PTOEngaged", 62702, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EKPTOSolenoidValve", 62698, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EKPTOEngaged", 62708, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AWDPTOSolenoidValve", 62700, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AWDPTOEngaged", 62710, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SplitShaftPTOSolenoidValve", 62699, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SplitShaftPTOEngaged", 62709, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AcceleratorPedalInIdlingPosition", 62639, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AcceleratorPedalInKickdownPosition", 62640, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BrakePedalDepressed", 62641, PossibleSignalType.Digital);
            AddInformationSignal("BWE-TractionControlInUse", 63994, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ParkingBrakeCircuitPressureLow", 63000, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ParkingBrakeApplied", 62999, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineCoolantTemperatureHigh", 62638, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineCoolantLevelLow", 62637, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineOilPressureLow", 62636, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EXTSwitchActive", 62489, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SafetyBeltWarningActive", 62653, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowRangeEngaged", 62654, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowSplitEngaged", 62644, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockRearAxle1Engaged", 62646, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockRearAxle2Engaged", 62647, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LongitudinalDifferentialLockEngaged", 62648, PossibleSignalType.Digital);
            AddInformationSignal("BWE-TorqueConverterLocked", 62643, PossibleSignalType.Digital);
            // Digital threshold flag only. The numeric vehicle speed is registered further down
            // through AddVehicleSpeed and as BWE-AnalogueVehicleSpeed.
            AddInformationSignal("BWE-VehicleSpeedAbove5kph", 63003, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison1PTOSolenoidValve", 62696, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison1PTOEngaged", 62706, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison2PTOSolenoidValve", 62697, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison2PTOEngaged", 62707, PossibleSignalType.Digital);
            AddInformationSignal("BWE-NormalVehicleLevel", 63974, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternativeVehicleLevelActive", 63975, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSMalfunction", 63993, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSMalfunctionTrailer", 63992, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSControlInUse", 62649, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RetarderBrakeBlendingSwitchActive", 64037, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RetarderActive", 63988, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ServiceBrakeCircuitPressureLow", 63997, PossibleSignalType.Digital);
            // These three flags (64136 to 64138) sit three above the
            // ActivateConditionalOutputSignal control signals 64133 to 64135 registered later.
            AddInformationSignal("BWE-ConditionalOutputSignal1Active", 64136, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ConditionalOutputSignal2Active", 64137, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ConditionalOutputSignal3Active", 64138, PossibleSignalType.Digital);
            // Digital flag only. A separate analogue BWE-UreaLevel in Percent is registered near
            // the end of this run.
            AddInformationSignal("BWE-LowUreaLevel", 64032, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LoadTransferActive", 63971, PossibleSignalType.Digital);
            AddInformationSignal("BWE-StarterKeyInDrivePosition", 62777, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchOverloadDetectionActive", 64038, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchDisengaged", 63991, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchEngaged", 63990, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineSpeedControlActive", 64042, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternatorCharging", 64036, PossibleSignalType.Digital);
            // Digital threshold flag. The numeric engine speed comes from AddEngineSpeed and
            // BWE-AnalogueEngineSpeed below.
            AddInformationSignal("BWE-EngineSpeedAbove300Rpm", 63996, PossibleSignalType.Digital);
            AddInformationSignal("BWE-GearboxInNeutralPosition", 62620, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ReverseGearEngaged", 63150, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DirectGearEngaged", 63001, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ForwardGearEngaged", 63987, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ForwardGearRequestActive", 63984, PossibleSignalType.Digital);
            AddInformationSignal("BWE-GearboxInNeutralPositionRequestActive", 63985, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ReversGearRequestActive", 63986, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RotationalSpeedOfTheOutputShaftAbove50rpm", 63983, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PowertrainEngaged", 62652, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PowertrainDisengaged", 63989, PossibleSignalType.Digital);
            AddInformationSignal("BWE-TagAxle1Raised", 64039, PossibleSignalType.Digital);
            AddInformationSignal("BWE-TagAxle2Raised", 64040, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LeverPositionForLeftDirectionIndicatorActive", 63998, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LeverPositionForRightDirectionIndicatorActive", 63999, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DrivingLightActive", 64041, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HornRequestActive", 64033, PossibleSignalType.Digital);
            AddInformationSignal("BWE-WindscreenWiperActive", 64035, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PositionLightActive", 64034, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticNeutralActive", 63010, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelLoweringActive", 64274, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelRaisingActive", 64273, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineStartRequestActive", 64275, PossibleSignalType.Digital);
            // Two separate digital signals on consecutive identifiers, 64807 and 64808, rather
            // than one signal and its inverse.
            AddInformationSignal("BWE-EngineOn", 64807, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineStopped", 64808, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ManualVehicleLevelControlInhibited", 64007, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticVehicleLevelControlInhibited", 64008, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BellowsEmptied", 65044, PossibleSignalType.Digital);
            // Each PBMBB switch input in this run has an acknowledgement control signal registered
            // later, usually at the next identifier: 64963 and 64964 for the air-condition switch,
            // 65074 and 65075 for the truck tailboard spreader. Exceptions exist, such as
            // LoadTippingRight 65066 with acknowledgement 65109 and CraneCabFan 65100 with 65093.
            // Check both lists when adding one.
            AddInformationSignal("BWE-PBMBBSwitchForAirConditionActive", 64963, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTailLiftActive", 64965, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForReverseAlarmActive", 64967, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCargoAreaLightingActive", 64969, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForReversingLightActive", 64971, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBMainSwitchForCraneActive", 64973, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTowingEquipmentActive", 64975, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFunction1Active", 64977, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFunction2Active", 64979, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFunction3Active", 64981, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningTrailerTailboardSpreaderActive", 64983, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningTruckTailboardSpreaderActive", 65074, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCargoAreaHeatingActive", 65076, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHighMountedHeadlampsActive", 65078, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAutomaticTyreChainsActive", 65080, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLoadTippingLeftActive", 65064, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLoadTippingRightActive", 65066, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForWorkingLampActive", 65068, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForSprinklerActive", 65070, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTipperBodyHeatingActive", 65072, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCentralLubricationActive", 65082, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTipperBodyVibratorActive", 65084, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAirHornActive", 65086, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForReadingLightActive", 65088, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCargoAreaRefridgerationActive", 65090, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCraneCabHeatingActive", 65092, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCraneCabFanActive", 65100, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHydraulicFlow35LActive", 65102, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHydraulicFlow70LActive", 65104, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFanActive", 65106, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMirrorHeatingActive", 65108, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForWarningSoundIndicationActive", 64935, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRoofSignLampActive", 64937, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRotatingBeaconActive", 64939, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAcknowledgingTrailerLockIndicationActive", 64941, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFlashingWarningLightActive", 64943, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRearFlashingWarningLightActive", 64945, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTruckCargoAreaLightingActive", 64947, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForBogieDriveRollerActive", 64949, PossibleSignalType.Digital);
            // Rocker inputs occupy consecutive identifiers 64951 to 64962 in up/down or in/out
            // pairs. No acknowledgement control signals are registered for them.
            AddInformationSignal("BWE-PBMBBRockerForTrailerLoadTippingUpActive", 64951, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForTrailerLoadTippingDownActive", 64952, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForClosingTrailerTailboardSpreaderActive", 64953, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForOpeningTrailerTailboardSpreaderActive", 64954, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForHookliftArmUpActive", 64955, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForHookliftArmDownActive", 64956, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForWinchOutActive", 64957, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForWinchInActive", 64958, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForLoadTippingUpActive", 64959, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForLoadTippingDownActive", 64960, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForClosingTruckTailboardSpreaderActive", 64961, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForOpeningTruckTailboardSpreaderActive", 64962, PossibleSignalType.Digital);
            // These report lamp state. The remote main-beam and work-light activations in the
            // control section are separate outputs with their own identifiers.
            AddInformationSignal("BWE-MainBeamActive", 65129, PossibleSignalType.Digital);
            AddInformationSignal("BWE-WorkLightActive", 65132, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ReducedAmbientLightSignalActive", 65131, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HazardWarningSignalActive", 65130, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelControlActive", 64001, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternativeVehicleLevelActiveBus", 63976, PossibleSignalType.Digital);
            // Kneeling state inputs are read-only here. Requests go through ActivateKneeling,
            // ActivateAutomaticKneeling and the two kneel inhibits registered later.
            AddInformationSignal("BWE-KneelingActive", 64000, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticKneelingSwitchActive", 64002, PossibleSignalType.Digital);
            AddInformationSignal("BWE-KneelingLevelReached", 63972, PossibleSignalType.Digital);
            AddInformationSignal("BWE-KneelingEmergencyStopSwitchActive", 64003, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DoorOpeningAllowed", 64006, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SidewalkDetected", 64004, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticHillHoldActive", 63196, PossibleSignalType.Digital);
            // Pairs with the ActivateBusStopBrake control signal one identifier higher, at 65211.
            AddInformationSignal("BWE-BusStopBrakeActive", 65210, PossibleSignalType.Digital);
            // Each body-request brake has an ActivationPossible flag and an Active flag. The
            // ActivationPossible identifiers are consecutive (65339 to 65341), while the Active
            // ones step by three (64278, 64281, 64284).
            AddInformationSignal("BWE-LowSpeedBodyRequestBrakeActivationPossible", 65339, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowSpeedBodyRequestBrakeActive", 64278, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake1ActivationPossible", 65340, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake1Active", 64281, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake2ActivationPossible", 65341, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake2Active", 64284, PossibleSignalType.Digital);
            AddInformationSignal("BWE-OverloadWarningActive", 64005, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PassengerAreaFireAlarmActive", 62602, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineRoomFireAlarmActive", 62631, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowFrontAxleWeightWarning", 65155, PossibleSignalType.Digital);
            // The two tank-disconnection switches, 65236 and 65237, sit two above their
            // acknowledgement control signals 65234 and 65235.
            AddInformationSignal("BWE-SwitchForDisconnectionOfLeftFuelTank", 65236, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SwitchForDisconnectionOfRightFuelTank", 65237, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DriverDoorStatus", 65226, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PassengerDoorStatus", 65227, PossibleSignalType.Digital);
            // Zone flags use 65251 to 65254, not listed in identifier order. BodyworkZoneActive at
            // 65254 is followed by the analogue BodyworkZoneData at 65255, registered further
            // down.
            AddInformationSignal("BWE-SpeedLimitZoneActive", 65253, PossibleSignalType.Digital);
            AddInformationSignal("BWE-NoiseLimitZoneActive", 65251, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EmissionsLimitZoneActive", 65252, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BodyworkZoneActive", 65254, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineSwitchedOff", 65244, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleStartActive", 65245, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockCentralEngaged", 65299, PossibleSignalType.Digital);
            AddInformationSignal("BWE-FrontLongitudinalDifferentialLockEngaged", 65300, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockFrontAxle1Engaged", 65301, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockFrontAxle2Engaged", 65302, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DifferentialLockFrontAxelGroupEngaged", 65303, PossibleSignalType.Digital);
            AddInformationSignal("BWE-GasLeakAlarmActive", 65163, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AccessoryModeActive", 65322, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ImminentBatteryDisconnectionActive", 65375, PossibleSignalType.Digital);
            // Bus-body PBMBB switches from here on pair with acknowledgements in the 65377 to
            // 65502 range, but the offsets vary: switch 65445 pairs with acknowledgement 65472.
            // Match pairs by name rather than by arithmetic.
            AddInformationSignal("BWE-PBMBBSwitchForAutomaticDoorControlInitiationActive", 65445, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfRearDoorActive", 65449, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForForcedClosingActive", 65512, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForResetEmergencyOpeningOfDoorsActive", 65510, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfFrontLeafOfFrontDoorActive", 65446, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfRearLeafOfFrontDoorActive", 65447, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLeftLuggageCompartmentDoorActive", 65459, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLeftLuggageCompartmentDoorLockActive", 65460, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRightLuggageCompartmentDoorActive", 65462, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRightLuggageCompartmentDoorLockActive", 65461, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfPassengerSignalsActive", 65423, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForResetStopRequestSignalActive", 65508, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForResetWheelchairSignalActive", 65509, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfWheelchairSignalActive", 65424, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForElectricalWheelchairLiftActive", 65450, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForExtensionOfElectricalWheelchairRampActive", 65514, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForRetractionOfElectricalWheelchairRampActive", 65513, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForControlOfWheelchairRampDoorEnabledActive", 65448, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTicketMachineActive", 65409, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForBusStopBrakeActive", 65511, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverAreaFanActive", 65467, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverAreaHeatingFanActive", 65468, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriversSeatHeatingActive", 65471, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCashierDeskLightActive", 65499, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCashierDeskLightWithOpenDoorActive", 65379, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverAreaLightingActive", 65500, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverAreaLightingWithOpenDoorActive", 65380, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForElectricWindowWinderUpActive", 65504, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForElectricWindowWinderDownActive", 65503, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForSunBlindActive", 65506, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerSwitchForSunBlindDownActive", 65505, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverMicrophoneActive", 65427, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMutingDriverRadioLoudspeakerActive", 65431, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDoorFanActive", 65465, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForReducedSpeedForDoorFanActive", 65466, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForFloorHeatingActive", 65469, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForNightLightingActive", 65381, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForPassengerReadingLampActive", 65410, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDriverActivatedPassengerReadingLampsActive", 65388, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRoofLight1", 65382, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDimmedRoofLight1Active", 65383, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRoofLight2Active", 65384, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDimmedRoofLight2Active", 65385, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRoofLight3", 65386, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDimmedRoofLight3Active", 65387, PossibleSignalType.Digital);
            // Roof-hatch switches come in front-edge and rear-edge pairs. For hatches 3 and 4 the
            // front identifiers (65457, 65458) are above the rear ones (65455, 65456).
            AddInformationSignal("BWE-PBMBBSwitchForOpeningFrontEdgeOfRoofHatch1Active", 65451, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningRearEdgeOfRoofHatch1Active", 65452, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningFrontEdgeOfRoofHatch2Active", 65453, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningRearEdgeOfRoofHatch2Active", 65454, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningFrontEdgeOfRoofHatch3Active", 65457, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningRearEdgeOfRoofHatch3Active", 65455, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningFrontEdgeOfRoofHatch4Active", 65458, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpeningRearEdgeOfRoofHatch4Active", 65456, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMutingPassengerRadioLoudspeakerActive", 65432, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForPassengerMonitorActive", 65430, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForPassengerUSBPortActive", 65433, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForToiletCabinActive", 65420, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForCoffeeMakerActive", 65411, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAirDehumidificationActive", 65464, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAuxiliaryHeaterActive", 65376, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMicrowaveOwenActive", 65412, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMutingInternalAnnouncementActive", 65429, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForRefrigeratorActive", 65419, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForShortStopHeaterActive", 65470, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchFor230VoltElectricalSocketActive", 65425, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForResetAlcolockActive", 65507, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAuxiliaryReversingLightActive", 65389, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForBusStopBrakeLighting", 65390, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForSchoolTransportSignActive", 65392, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForTurningOffDestinationSignActive", 65391, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForMutingExternalAnnouncementActive", 65428, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForBusFullMessageActive", 65426, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHeatedWindscreenActive", 65408, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHeatedWindscreenWiperActive", 65407, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForDisengagementOfPassengerServiceRequestActive", 62470, PossibleSignalType.Digital);
            // RadioMuted (62919) sits one above the MuteRadio control signal 62918.
            AddInformationSignal("BWE-TrailerDetected", 62933, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RadioMuted", 62919, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForControlOfAllDoorsActive", 62592, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForAutomaticDoorControlDisengageActive", 62660, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForNightEntryModeDoorsActive", 62623, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForWaitingRoomModeDoorsActive", 62598, PossibleSignalType.Digital);
            // Sits just above the RemotePowertrainEngage and Disengage control signals at 62929
            // and 62930.
            AddInformationSignal("BWE-RemotePowertrainEngagementAllowed", 62931, PossibleSignalType.Digital);
            // Nine automatic-control flags, one per PTO variant. Each variant also has
            // EngagementCondition and DisengagementCondition control signals registered later.
            AddInformationSignal("BWE-EG1PTOAutomaticControlActive", 64617, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EG2PTOAutomaticControlActive", 64618, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison1PTOAutomaticControlActive", 64695, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison2PTOAutomaticControlActive", 64735, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ED1PTOAutomaticControlActive", 64613, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ED2PTOAutomaticControlActive", 64614, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EKPTOAutomaticControlActive", 64736, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SSPTOAutomaticControlActive", 64615, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AWDPTOAutomaticControlActive", 64616, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForSSAWDPTOActive", 62665, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForEKPTOActive", 62684, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForEG1Allison1PTOActive", 62693, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForEG2Allison2PTOActive", 62694, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForED1PTOActive", 62685, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForED2PTOActive", 62675, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DogClutchRearEngaged", 62987, PossibleSignalType.Digital);
            // Contactor status inputs 62961 to 62964 complement the three EPTO contactor request
            // control signals 62957 to 62959.
            AddInformationSignal("BWE-EPTOContactorReadyToClose", 62961, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EPTOContactorEmergencyOpenActivated", 62962, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EPTOContactorOpening", 62963, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EPTOContactorClosed", 62964, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PropulsionBatteryLowChargeIndication", 64114, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLuggageCompartmentDoorLHRActive", 62966, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForLuggageCompartmentDoorRHRActive", 64115, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForKitchenModuleActive", 64081, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForHeatedDriversWindowActive", 64080, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForSunBlindRHUpActive", 64116, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForSunBlindRHDownActive", 64145, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForOpenAutoDoorModeActive", 64113, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBSwitchForEmergencyOpenFrontDoorFrontLeafDisabledActive", 64173, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForCombinedWheelchairRampAndKneelingUpActive", 64149, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PBMBBRockerForCombinedWheelchairRampAndKneelingDownActive", 64151, PossibleSignalType.Digital);
            // EG1 position-speed inputs use identifiers between 61826 and 61850, far below the
            // other information signals. Their requests are control signals further down.
            AddInformationSignal("BWE-PTOEG1PositionSpeedControlActive", 61840, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RollbackDetectedActive", 61828, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PTOEG1IndependentlyRotatingModeActive", 61839, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PTOEG1PositionSpeedControlConditionFulfilled", 61850, PossibleSignalType.Digital);
            AddInformationSignal("BWE-FootboardAvailable", 61826, PossibleSignalType.Digital);
            AddInformationSignal("BWE-FootboardOccupied", 61827, PossibleSignalType.Digital);
            // Split-gear state flags. RequestSplitGearHigh and RequestSplitGearLow later are the
            // matching requests.
            AddInformationSignal("BWE-SplitGearInNeutral", 62683, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SplitGearinHigh", 62695, PossibleSignalType.Digital);
            // VCB inputs 63869 to 63872 are not listed in identifier order; VCBNominalVoltage in
            // the analogue block below uses 63899.
            AddInformationSignal("BWE-CoolantFluidLevelForElectricPropulsionLow", 63871, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VCBInterlockSystemClosed", 63872, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VCBChargingInterfaceConnected", 63869, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VCBChargingOngoing", 63870, PossibleSignalType.Digital);
            // The one analogue entry in this run. It gets an Analogue representation and the
            // Percent unit, whereas the fuel and load levels further down use Promille.
            AddInformationSignal("BWE-UreaLevel", 62321, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Percent);
            // Door and window status flags are consecutive, 63909 to 63918. Lock and unlock
            // requests for the same four doors are control signals between 62907 and 62916.
            AddInformationSignal("BWE-BehindDriverDoorOpen", 63909, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BehindPassengerDoorOpen", 63910, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DriverDoorLocked", 63911, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PassengerDoorLocked", 63912, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BehindDriverDoorLocked", 63913, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BehindPassengerDoorLocked", 63914, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DriverWindowOpen", 63915, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PassengerWindowOpen", 63916, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BehindDriverWindowOpen", 63917, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BehindPassengerWindowOpen", 63918, PossibleSignalType.Digital);

            // Three dedicated instrument inputs. Each helper builds one Instrument representation
            // and wraps it in its own input type rather than a generic InformationSignal. Unlike
            // AddInformationSignal, each takes a unit argument with no default; the distance
            // counter's is Dimensionless.
            AddDistanceCounter("BWE-DistanceCounter", 62634, UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
            // Instrument vehicle speed. An Analogue vehicle speed with the same unit is registered
            // below as BWE-AnalogueVehicleSpeed (65189).
            AddVehicleSpeed("BWE-VehicleSpeed", 62621, UnitRepository.GetUnitSystem<RalsaviaSI>().MetresPerHour);
            // ThousandthOfAnRpm is shared with BWE-AnalogueEngineSpeed and the EG1 position
            // speeds. The EngineSpeedAnalogueControl1 control signal uses Rpm instead.
            AddEngineSpeed("BWE-EngineSpeed", 61458, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            // Nine instrument information signals. PossibleSignalType.Instrument gives each one
            // Instrument representation, and each keeps the unit given here.
            AddInformationSignal("BWE-EngineOilPressure", 62573, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            // Temperatures use ThousandthOfADegreeCelcius throughout: in these instrument signals,
            // the analogue ones and the indoor-temperature control signals.
            AddInformationSignal("BWE-EngineCoolantTemperature", 62574, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-FuelLevel", 62578, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-EngineLoad", 62575, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-PressureInServiceBrakeCircuit1", 62576, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-PressureInServiceBrakeCircuit2", 62577, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-TransmissionOilTemperature", 62580, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-RetarderOilTemperature", 62581, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            // Hectogram here and for the analogue axle weights. CalculatedGrossTrainWeight at the
            // end of this block uses Kilogram instead.
            AddInformationSignal("BWE-TrailerWeight", 62579, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            // Analogue counterparts of the instrument signals begin here, each with one Analogue
            // representation. Their identifiers fill 65188 to 65199. AnalogueSupplyVoltage (65188)
            // has no instrument twin.
            AddInformationSignal("BWE-AnalogueEngineCoolantTemperature", 65192, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-AnalogueEngineLoad", 65194, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-AnalogueEngineOilPressure", 65191, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-AnalogueEngineSpeed", 65190, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            AddInformationSignal("BWE-AnalogueFuelLevel", 65193, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-AnaloguePressureInServiceBrakeCircuit1", 65196, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-AnaloguePressureInServiceBrakeCircuit2", 65197, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-AnalogueRetarderOilTemperature", 65199, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-AnalogueSupplyVoltage", 65188, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt);
            AddInformationSignal("BWE-AnalogueTrailerWeight", 65195, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            AddInformationSignal("BWE-AnalogueTransmissionOilTemperature", 65198, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-AnalogueVehicleSpeed", 65189, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().MetresPerHour);
            // Per-sensor fuel levels in Promille, on 65238 and 65239, next to the
            // tank-disconnection switches at 65236 and 65237.
            AddInformationSignal("BWE-FuelLevelAccordingToSensor1", 65238, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-FuelLevelAccordingToSensor2", 65239, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            // Clock values use UTC hours 65225, UTC minutes 65224, seconds 65223, local hours
            // 65279 and local minutes 65280. Each carries its own time unit.
            AddInformationSignal("BWE-AnalogueUTCHours", 65225, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hour);
            AddInformationSignal("BWE-AnalogueUTCMinutes", 65224, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Minute);
            // Five axle weights on consecutive identifiers 65218 to 65222, all in Hectogram.
            AddInformationSignal("BWE-AnalogueAxleWeight1", 65218, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            AddInformationSignal("BWE-AnalogueAxleWeight2", 65219, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            AddInformationSignal("BWE-AnalogueAxleWeight3", 65220, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            AddInformationSignal("BWE-AnalogueAxleWeight4", 65221, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            AddInformationSignal("BWE-AnalogueAxleWeight5", 65222, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);
            // Dimensionless, one identifier above the digital BodyworkZoneActive flag.
            AddInformationSignal("BWE-BodyworkZoneData", 65255, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
            AddInformationSignal("BWE-AnalogueAmbientTemperature", 65281, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-AnalogueTimeSeconds", 65223, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Second);
            AddInformationSignal("BWE-AnalogueLocalTimeHours", 65279, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Hour);
            AddInformationSignal("BWE-AnalogueLocalTimeMinutes", 65280, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Minute);
            // Promille, alongside the digital PropulsionBatteryLowChargeIndication registered
            // earlier.
            AddInformationSignal("BWE-PropulsionBatteryStateOfCharge", 62965, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-PTOEG1PositionSpeed", 61838, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            // Registered as Dimensionless, like the distance counter and BodyworkZoneData.
            AddInformationSignal("BWE-CurrentGearNumber", 61846, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
            // Power, current and voltage use Kilowatt, Ampere and Volt on 63896 to 63898, not
            // listed in identifier order. The requested PTOEL powers among the control signals use
            // Watt.
            AddInformationSignal("BWE-PTOELAvailablePower", 63898, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Kilowatt);
            AddInformationSignal("BWE-PTOELActualCurrent", 63896, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Ampere);
            AddInformationSignal("BWE-PTOELActualVoltage", 63897, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Volt);
            AddInformationSignal("BWE-VCBNominalVoltage", 63899, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Volt);
            AddInformationSignal("BWE-CalculatedGrossTrainWeight", 63866, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Kilogram);

            // Control signals begin. Up to BWE-InhibitAcceleratorPedal every AddControlSignal call
            // passes Digital. Each therefore gets one Digital representation, a null unit and
            // false as the ControlSignal's fourth argument. Only the AddMultipleUseControlSignal
            // block passes true there.
            AddControlSignal("BWE-ActivateEngineStartRemotely", 62494, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivatePassengerAreaFireAlarm", 62582, PossibleSignalType.Digital);
            // For ED1, ED2, EK, AWD and split shaft, the acknowledgement identifier is twenty
            // above the activation identifier, for example 62661 and 62681. EG1 and EG2 have no
            // acknowledgement.
            AddControlSignal("BWE-ActivateEG1PTO", 62663, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEG2PTO", 62664, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateED1PTO", 62661, PossibleSignalType.Digital);
            AddControlSignal("BWE-ED1PTOAcknowledgement", 62681, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateED2PTO", 62662, PossibleSignalType.Digital);
            AddControlSignal("BWE-ED2PTOAcknowledgement", 62682, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEKPTO", 62668, PossibleSignalType.Digital);
            AddControlSignal("BWE-EKPTOAcknowledgement", 62688, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAWDPTO", 62670, PossibleSignalType.Digital);
            AddControlSignal("BWE-AWDPTOAcknowledgement", 62690, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSplitShaftPTO", 62669, PossibleSignalType.Digital);
            AddControlSignal("BWE-SplitShaftPTOAcknowledgement", 62689, PossibleSignalType.Digital);
            // One of three engine-start inhibits. The others, EngineStartInhibitAnyActivation and
            // InhibitEngineStartWithKey, use 62585 and 62587, so the three step by two.
            AddControlSignal("BWE-EngineStartInhibitRemoteActivation", 62589, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAllison1PTO", 62666, PossibleSignalType.Digital);
            AddControlSignal("BWE-Allison1PTOAcknowledgement", 62686, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAllison2PTO", 62667, PossibleSignalType.Digital);
            AddControlSignal("BWE-Allison2PTOAcknowledgement", 62687, PossibleSignalType.Digital);
            AddControlSignal("BWE-FootPlateSensorActive", 63149, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal1", 64133, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal2", 64134, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal3", 64135, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateFifthWheelLockIndicator", 63774, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateTheTorqueUsageIndicator", 63007, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAutomaticNeutral", 63009, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConstantEngineSpeedLimiter", 64140, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConstantEngineTorqueLimiter", 64143, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineShutdownRemotely", 64150, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSpeedLimiter2", 63135, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSpeedLimiter3", 63136, PossibleSignalType.Digital);
            AddControlSignal("BWE-DeactivateDrivingLight", 63074, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHornRemotely", 63068, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateMainBeamRemotely", 63066, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHazardWarningSignalRemotely", 63076, PossibleSignalType.Digital);
            // Four numbered activations on 64046 to 64049. The step controls that follow
            // (Increase, Decrease, InitializeIdlingSpeed, Resume) use 64181 to 64184 and are not
            // listed in identifier order.
            AddControlSignal("BWE-ActivateEngineSpeedControl1", 64046, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl2", 64047, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl3", 64048, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl4", 64049, PossibleSignalType.Digital);
            AddControlSignal("BWE-IncreaseEngineSpeed", 64184, PossibleSignalType.Digital);
            AddControlSignal("BWE-DecreaseEngineSpeed", 64183, PossibleSignalType.Digital);
            AddControlSignal("BWE-InitializeIdlingSpeed", 64181, PossibleSignalType.Digital);
            AddControlSignal("BWE-ResumeEngineSpeedControl", 64182, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateRaisedidlingSpeed", 64176, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWorkLightRemotely", 63115, PossibleSignalType.Digital);
            AddControlSignal("BWE-DeactivateWorkLightRemotely", 63079, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateExteriorLightingCheck", 64271, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEmergencyEngineShutdownRemotely", 64189, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStop", 64805, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStopWhenEngineRunning", 64806, PossibleSignalType.Digital);
            // Lamp activations for eight positions, three lamps each. Within a position the
            // identifiers are consecutive with the alarm lamp highest, and each position starts
            // five above the previous one: position 1 uses 64819 to 64821, position 8 uses 64854
            // to 64856. Position 3 names its lowest lamp Status rather than Information.
            AddControlSignal("BWE-ActivateAlarmLampInPosition1", 64821, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition1", 64819, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition1", 64820, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition2", 64826, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition2", 64824, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition2", 64825, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition3", 64831, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateStatusLampInPosition3", 64829, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition3", 64830, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition4", 64836, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition4", 64834, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition4", 64835, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition5", 64841, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition5", 64839, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition5", 64840, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition6", 64846, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition6", 64844, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition6", 64845, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition7", 64851, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition7", 64849, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition7", 64850, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmLampInPosition8", 64856, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationLampInPosition8", 64854, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningLampInPosition8", 64855, PossibleSignalType.Digital);
            // Alarm message activations, 64873 to 64878, listed alphabetically by name rather than
            // by identifier.
            AddControlSignal("BWE-ActivateAlarmMessageBodyworkUnlocked", 64874, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageCraneExtended", 64876, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageFifthWheelUnlocked", 64875, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageSupportingLegsUnlocked", 64877, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageTailLiftLowered", 64878, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageTowUnitUnlocked", 64873, PossibleSignalType.Digital);
            // Information message activations, 64895 to 64908, also alphabetical. The two
            // SandSpreader entries differ only in their -1 and -2 name suffixes.
            AddControlSignal("BWE-ActivateInformationMessageBodyworkFilled", 64904, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageBodyworkLocked", 64901, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageBogiDriveRollerActive", 64895, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageExternalEquipmentEnabled", 64906, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageFifthWheelLocked", 64902, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageMessageRecived", 64908, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageMixerActive", 64905, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessagePlatformLocked", 64900, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessagePloughFloating", 64896, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageSandSpreaderActive-1", 64897, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageSandSpreaderActive-2", 64898, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageTowUnitLocked", 64899, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageWinchActive", 64903, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageWorkingLampActive", 64907, PossibleSignalType.Digital);
            // Warning message activations, 64879 to 64894. Alarms, warnings and information
            // messages together fill 64873 to 64908 without gaps, and the water-tank messages at
            // 64909 and 64910 continue the run.
            AddControlSignal("BWE-ActivateWarningMessageBodyworkTempOutsideLimits", 64892, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageBodyworkWarning", 64879, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageBoxBodyOpen_Unlocked", 64886, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageBoxBodyRaised", 64887, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageDemountableBodyUnlocked", 64890, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageMaxTrailerAngle", 64889, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageOverload", 64888, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessagePlatformCoverOpen", 64891, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageTagAxleTrailerRaised", 64894, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageRearSteerAxleTrailerLocked", 64893, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageTrailerTailboardSpreaderOpen", 64885, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageTrailerTipperBodyRaised", 64881, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageTruckTailboardSpreaderOpen", 64884, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageTruckTipperBodyRaised", 64880, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageUnderrunProtectionLowered", 64883, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageUnderrunProtectionRaised", 64882, PossibleSignalType.Digital);
            // Main-beam flashing and remote wiper speeds use 64987 to 64990. The next number,
            // 64991, belongs to the multiple-use WarningSound2 signal.
            AddControlSignal("BWE-ActivateAlternatingMainBeamFlashing1", 64987, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlternatingMainBeamFlashing2", 64988, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWindscreenWipersRemotelyHighSpeed", 64989, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWindscreenWipersRemotelyLowSpeed", 64990, PossibleSignalType.Digital);
            // Four memory levels plus the empty-bellows, abort and alternative-level requests use
            // consecutive identifiers 65047 to 65053. The level-control inhibits and the
            // return-to-normal request that follow use 64011, 64014 and 64026.
            AddControlSignal("BWE-ActivateMemoryLevelRequest1", 65047, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateMemoryLevelRequest2", 65048, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateMemoryLevelRequest3", 65049, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateMemoryLevelRequest4", 65050, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEmptyBellowsRequest", 65051, PossibleSignalType.Digital);
            AddControlSignal("BWE-AbortCurrentLevellingActivity", 65052, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlternativeLevelRequest", 65053, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitAutomaticVehicleLevelControl", 64026, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitManualVehicleLevelControl", 64011, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateReturnToNormalLevel", 64014, PossibleSignalType.Digital);
            // Tool-compartment warnings step by three, 65021 to 65033.
            AddControlSignal("BWE-ActivateWarningMessageRightToolCompartment1Open", 65021, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageLeftToolCompartment1Open", 65024, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageRightToolCompartment2Open", 65027, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageLeftToolCompartment2Open", 65030, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageRearToolCompartmentOpen", 65033, PossibleSignalType.Digital);
            // Acknowledgements for the PBMBB switch inputs registered earlier. Nothing in code
            // ties a switch to its acknowledgement; they are separate calls linked only by naming
            // and nearby identifiers. Renaming or renumbering one side does not touch the other.
            AddControlSignal("BWE-PBMBBAcknowledgementForAirConditon", 64964, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTailLift", 64966, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForReverseAlarm", 64968, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCargoAreaLighting", 64970, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForReversingLight", 64972, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMainSwitchForCrane", 64974, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTowingEquipment", 64976, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFunction1", 64978, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFunction2", 64980, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFunction3", 64982, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpeningTrailerTailboardSpreader", 64984, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpeningTruckTailboardSpreader", 65075, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCargoAreaHeating", 65077, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHighMountedHeadlamps", 65079, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAutomaticTyreChains", 65081, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForLoadTippingLeft", 65065, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForLoadTippingRight", 65109, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForWorkingLamp", 65067, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForSprinkler", 65069, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTipperBodyHeating", 65071, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCentralLubrication", 65073, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTipperBodyVibrator", 65083, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAirHorn", 65085, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForReadingLight", 65087, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCargoAreaRefridgeration", 65089, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCraneCabHeating", 65091, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCraneCabFan", 65093, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHydraulicFlow35L", 65101, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHydraulicFlow70L", 65103, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFan", 65105, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMirrorHeating", 65107, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForWarningSoundIndication", 64936, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRoofSignLamp", 64938, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRotatingBeacon", 64940, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAcknowledgingTrailerLockIndication", 64942, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFlashingWarningLight", 64944, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRearFlashingWarningLight", 64946, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTruckCargoAreaLighting", 64948, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForBogieDriveRoller", 64950, PossibleSignalType.Digital);
            // With EngineStartInhibitRemoteActivation at 62589, these three inhibits step by two.
            AddControlSignal("BWE-EngineStartInhibitAnyActivation", 62585, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStartWithKey", 62587, PossibleSignalType.Digital);
            // Kneeling controls use 64017, 64020 and 64023, and sidewalk detection uses 64029.
            // 64026 between them belongs to InhibitAutomaticVehicleLevelControl.
            AddControlSignal("BWE-ActivateAutomaticKneeling", 64017, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitBothKneelAndRetToNormLvlUsingSwitch", 64020, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitOnlyKneelingUsingSwitch", 64023, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSidewalkDetection", 64029, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateBusStopBrake", 65211, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateOpenDoorIndication", 65169, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageForOpeningDoorWhileDriving", 63770, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageForLowAirPressureInDoor", 63771, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForTheDoorMalfunction", 63773, PossibleSignalType.Digital);
            // Pram, stop-request, wheelchair and visually-impaired signals come in light, acoustic
            // and information-message variants with no common identifier pattern. For example, the
            // pram light indication is 63852 while its acoustic indication is 63844.
            AddControlSignal("BWE-ActivatePramSignal", 63833, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForPramSignal", 63852, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForPramSignal", 63844, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateStopRequestSignal", 63835, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForStopRequestSignal", 63845, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForStopRequestSignal", 63841, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateFunctionIndicationForWheelchairSignal", 63834, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForWheelchairSignal", 63831, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForToiletAlarm", 63838, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForLuggageCompartmentAlarm", 63830, PossibleSignalType.Digital);
            // The low-speed brake uses 65282 and the high-speed brakes 65306 and 65308. Their
            // ActivationPossible and Active status flags are information signals registered
            // earlier.
            AddControlSignal("BWE-ActivateLowSpeedBodyRequestBrake", 65282, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHighSpeedBodyRequestBrake1", 65306, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHighSpeedBodyRequestBrake2", 65308, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageExtEmergencyOpenerActivated", 65160, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageInternalEmergencyOpenerActivated", 65161, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageHighLevelInWasteWaterTank", 64909, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageLowLevelInFreshWaterTank", 64910, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageClimateSystemFault", 64913, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageDriversBerthAlarm", 65178, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageDriversGateOpen", 65171, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageSystemFaultBody", 64912, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageExtEmergencyOpenerDisabled", 65168, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForWheelchairSignal", 63849, PossibleSignalType.Digital);
            // Acknowledgements sit two below the tank-disconnection switch inputs 65236 and 65237.
            AddControlSignal("BWE-AcknowledgementOfLeftFuelTankDisconnection", 65234, PossibleSignalType.Digital);
            AddControlSignal("BWE-AcknowledgementOfRightFuelTankDisconnection", 65235, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageEmergencyDoorMalfunction", 65158, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageDoorSensingStrip", 65159, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageRampExtended", 65172, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateOpenHatchIndication", 63767, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageStopRequestSignal", 63846, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageWheelchairSignal", 63832, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessagePramSignal", 65233, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationVisuallyImpairedSignal", 65231, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageVisuallyImpairedSignal", 65230, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationVisuallyImpairedSignal", 65232, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageEmergencyOpenerRequest", 65180, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEmergencyShutdownOfPowerSuppliedFromPowertrainRemotely", 65266, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateShutdownOfPowerSuppliedFromPowertrainRemotely", 65265, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateVehicleStartRemotely", 65315, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStopOrRestartImmediately", 65247, PossibleSignalType.Digital);

            // Multiple-use signals go through their own helper, which passes true instead of false
            // and takes no unit. All five here are digital sound activations.
            AddMultipleUseControlSignal("BWE-ActivateContinuousAlarmSound-MultipleUse", 63863, PossibleSignalType.Digital);
            AddMultipleUseControlSignal("BWE-ActivateContinuousWarningSound-MultipleUse", 63905, PossibleSignalType.Digital);
            AddMultipleUseControlSignal("BWE-ActivateWarningSound1-MultipleUse", 63908, PossibleSignalType.Digital);
            AddMultipleUseControlSignal("BWE-ActivateWarningSound2-MultipleUse", 64991, PossibleSignalType.Digital);
            AddMultipleUseControlSignal("BWE-ActivateWarningSound3-MultipleUse", 65099, PossibleSignalType.Digital);

            // Complements the GasLeakAlarmActive information signal one identifier higher, at
            // 65163.
            AddControlSignal("BWE-ActivateAlarmMessageGasLeak", 65162, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateReturnToNormalLevelAndHold", 65311, PossibleSignalType.Digital);

            // Acknowledgements for the bus-body PBMBB switches, again not in identifier order.
            // Paired entries keep their switches' relative order: the right luggage door (65489)
            // sits above its lock (65488), as the switches do (65462 and 65461).
            AddControlSignal("BWE-PBMBBAcknowledgementForAutomaticDoorControlInitiation", 65472, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDisengagedRearDoor", 65476, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDisengagedFrontLeafOfFrontDoor", 65473, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDisengagedRearLeafOfFrontDoor", 65474, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForLeftLuggageCompartmentDoor", 65486, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForLeftLuggageCompartmentDoorLock", 65487, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRightLuggageCompartmentDoor", 65489, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRightLuggageCompartmentDoorLock", 65488, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDisengagedPassengerSignals", 65434, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDisengagedWheelchairSignal", 65435, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForElectricalWheelchairLift", 65477, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForControlOfWheelchairRampAtDoorEnabled", 65475, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForTicketMachine", 65415, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverAreaFan", 65494, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverAreaHeatingFan", 65495, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriversSeatHeating", 65498, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCashierDeskLight", 65501, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCashierDeskLightWithOpenDoor", 65393, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverAreaLightingActive", 65502, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverAreaLightingWithOpenDoor", 65394, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverMicrophone", 65438, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMutedDriverRadioLoudSpeaker", 65442, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDoorFan", 65492, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForReducedSpeedForDoorFan", 65493, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForFloorHeating", 65496, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageLowAuxiliaryFuelLevel", 65517, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForPassengerReadingLamp", 65416, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDriverActivatedPassengerReadingLampsActive", 65402, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgmentForNightLighting", 65395, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRoofLight1", 65396, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDimmedRoofLight1", 65397, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRoofLight2", 65398, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDimmedRoofLight2", 65399, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRoofLight3", 65400, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDimmedRoofLight3", 65401, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenFrontEdgeOfRoofHatch1", 65478, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenRearEdgeOfRoofHatch1", 65479, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenFrontEdgeOfRoofHatch2", 65480, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenRearEdgeOfRoofHatch2", 65481, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenFrontEdgeOfRoofHatch3", 65484, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenRearEdgeOfRoofHatch3", 65482, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenFrontEdgeOfRoofHatch4", 65485, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenRearEdgeOfRoofHatch4", 65483, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMutedPassengerRadioLoudspeaker", 65443, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForPassengerMonitor", 65441, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForPassengerUSBPort", 65444, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForToiletCabin", 65422, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForCoffeeMaker", 65417, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAirDehumidification", 65491, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAuxiliaryHeater", 65377, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMicrowaveOwen", 65418, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMutedInternalAnnouncement", 65440, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForRefrigerator", 65421, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForShortStopHeater", 65497, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementFor230VoltElectricalSocket", 65436, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAuxiliaryReversingLight", 65403, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForBusStopLighting", 65404, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForSchoolTransportSign", 65406, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForDestinationSignTurnedOff", 65405, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForMutedExternalAnnouncement", 65439, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForBusFullMessage", 65437, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHeatedWindscreen", 65414, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHeatedWindscreenWiper", 65413, PossibleSignalType.Digital);
            // Sits one above its switch input 62470, outside the 65xxx range used by the other
            // bus-body acknowledgements.
            AddControlSignal("BWE-PMBBAcknowledgementForDisengagedPassengerServiceRequest", 62471, PossibleSignalType.Digital);
            // Distinct from InhibitAutomaticPowerOff and ResetAutomaticPowerOffTimer, which use
            // 63124 and 63125.
            AddControlSignal("BWE-ActivateAutoOffTimerReset", 62891, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAutoOffTimerProlong", 62892, PossibleSignalType.Digital);
            AddControlSignal("BWE-MuteRadio", 62918, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForControlOfAllDoors", 62642, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForAutomaticDoorControlDisengage", 62633, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForNightEntryModeDoors", 62591, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForWaitingRoomModeDoors", 62635, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageLowWCTankLevel", 62955, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageLowSinkWaterTankLevel", 62954, PossibleSignalType.Digital);
            // Just below the RemotePowertrainEngagementAllowed input at 62931.
            AddControlSignal("BWE-RemotePowertrainEngage", 62929, PossibleSignalType.Digital);
            AddControlSignal("BWE-RemotePowertrainDisengage", 62930, PossibleSignalType.Digital);

            // Engagement conditions for nine PTO variants. Each engagement identifier is even, and
            // its disengagement counterpart in the next block is one higher: EG1 62946 and 62947,
            // AWD 62940 and 62941.
            AddControlSignal("BWE-EngagementConditionEG1PTO", 62946, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionEG2PTO", 62948, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionAllison1PTO", 62936, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionAllison2PTO", 62938, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionED1PTO", 62942, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionED2PTO", 62944, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionEKPTO", 62950, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionSSPTO", 62952, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngagementConditionAWDPTO", 62940, PossibleSignalType.Digital);

            // Each is one above its engagement counterpart, so the two blocks together fill 62936
            // to 62953 with no gaps.
            AddControlSignal("BWE-DisengagementConditionEG1PTO", 62947, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionEG2PTO", 62949, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionAllison1PTO", 62937, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionAllison2PTO", 62939, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionED1PTO", 62943, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionED2PTO", 62945, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionEKPTO", 62951, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionSSPTO", 62953, PossibleSignalType.Digital);
            AddControlSignal("BWE-DisengagementConditionAWDPTO", 62941, PossibleSignalType.Digital);

            // Lock requests use 62907 to 62910 and unlock requests 62913 to 62916, in the same
            // door order.
            AddControlSignal("BWE-LockRequestDriverDoor", 62907, PossibleSignalType.Digital);
            AddControlSignal("BWE-LockRequestPassengerDoor", 62908, PossibleSignalType.Digital);
            AddControlSignal("BWE-LockRequestBehindDriverDoor", 62909, PossibleSignalType.Digital);
            AddControlSignal("BWE-LockRequestBehindPassengerDoor", 62910, PossibleSignalType.Digital);
            AddControlSignal("BWE-UnlockRequestDriverDoor", 62913, PossibleSignalType.Digital);
            AddControlSignal("BWE-UnlockRequestPassengerDoor", 62914, PossibleSignalType.Digital);
            AddControlSignal("BWE-UnlockRequestBehindDriverDoor", 62915, PossibleSignalType.Digital);
            AddControlSignal("BWE-UnlockRequestBehindPassengerDoor", 62916, PossibleSignalType.Digital);
            // Uses 65528, outside the 64017 to 64029 kneeling controls.
            AddControlSignal("BWE-ActivateKneeling", 65528, PossibleSignalType.Digital);

            // External engagement and disengagement conditions alternate on consecutive
            // identifiers. The first four variants run 62969 to 62976; the other five run 63212 to
            // 63222, with 63214 skipped between EG1 and EG2.
            AddControlSignal("BWE-ExternalEngagementConditionAllison1PTO", 62969, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionAllison1PTO", 62970, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionAllison2PTO", 62971, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionAllison2PTO", 62972, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionED1PTO", 62973, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionED1PTO", 62974, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionED2PTO", 62975, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionED2PTO", 62976, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionEG1PTO", 63212, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionEG1PTO", 63213, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionEG2PTO", 63215, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionEG2PTO", 63216, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionEKPTO", 63217, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionEKPTO", 63218, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionAWDPTO", 63219, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionAWDPTO", 63220, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalEngagementConditionSSPTO", 63221, PossibleSignalType.Digital);
            AddControlSignal("BWE-ExternalDisengagementConditionSSPTO", 63222, PossibleSignalType.Digital);
            // Contactor requests 62957 to 62959. The matching status inputs are 62961 to 62964.
            AddControlSignal("BWE-EPTOOpenContactorRequest", 62957, PossibleSignalType.Digital);
            AddControlSignal("BWE-EPTOCloseContactorRequest", 62958, PossibleSignalType.Digital);
            AddControlSignal("BWE-EPTOEmergencyOpenContactorRequest", 62959, PossibleSignalType.Digital);
            // Acknowledgements for the later PBMBB switches, all between 64174 and 64198.
            AddControlSignal("BWE-PBMBBAcknowledgementForLuggageCompartmentDoorLHR", 64197, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForLuggageCompartmentDoorRHR", 64198, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForKitchenModule", 64190, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForHeatedDriversWindow", 64174, PossibleSignalType.Digital);
            AddControlSignal("BWE-PBMBBAcknowledgementForOpenAutoDoorMode", 64191, PossibleSignalType.Digital);

            // Digital EG1 position requests use 61814 to 61835. The actual speed and torque limits
            // are the analogue RequestPTOEG1Position control signals at the end of this section.
            AddControlSignal("BWE-ActivatePTOEG1PositionSpeedControl", 61834, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivatePTOEG1PositionSpeedLimitation", 61814, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivatePTOEG1PositionTorqueLimitation", 61816, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageGreenFifthWheelLocked", 61842, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateFootboardAvailable", 61844, PossibleSignalType.Digital);
            AddControlSignal("BWE-RequestPTOEG1IndependentlyRotatingMode", 61825, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitAutomaticPowerOff", 63124, PossibleSignalType.Digital);
            AddControlSignal("BWE-ResetAutomaticPowerOffTimer", 63125, PossibleSignalType.Digital);
            AddControlSignal("BWE-RequestSplitGearHigh", 63894, PossibleSignalType.Digital);
            AddControlSignal("BWE-RequestSplitGearLow", 63903, PossibleSignalType.Digital);
            // Gear-engagement inhibit 61781 lies far from the 65164 and 65166 used by the other
            // two inhibits.
            AddControlSignal("BWE-InhibitParkingBrakeRelease", 65166, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitGearEngagement", 61781, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitAcceleratorPedal", 65164, PossibleSignalType.Digital);

            // The only potentiometer control signal. AddControlSignal gives it one Potentiometer
            // representation and keeps the Rpm unit, whereas the engine speed inputs use
            // ThousandthOfAnRpm.
            AddControlSignal("BWE-EngineSpeedAnalogueControl1", 64059, PossibleSignalType.Potentiometer, UnitRepository.GetUnitSystem<RalsaviaSI>().Rpm);
            // Analogue control signals from here to the end of the section; each gets one Analogue
            // representation and keeps its unit. The three indoor temperatures use consecutive
            // identifiers 65357 to 65359.
            AddControlSignal("BWE-PresentIndoorTemperatureForDriverZone", 65357, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddControlSignal("BWE-PresentIndoorTemperatureForPassengerZone1", 65358, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddControlSignal("BWE-PresentIndoorTemperatureForPassengerZone2", 65359, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            // One below the ActivateWarningMessageLowAuxiliaryFuelLevel control signal at 65517.
            AddControlSignal("BWE-AuxiliaryFuelLevel", 65516, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            // KilogramPerHour is the only mass-flow unit in this database.
            AddControlSignal("BWE-AuxiliaryFuelLevelConsumption", 62920, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().KilogramPerHour);
            // Speed and speed limit use ThousandthOfAnRpm, matching the BWE-PTOEG1PositionSpeed
            // information signal; the torque limit uses NewtonDeciMeter.
            AddControlSignal("BWE-RequestPTOEG1PositionSpeed", 61835, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            AddControlSignal("BWE-RequestPTOEG1PositionSpeedLimit", 61815, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            AddControlSignal("BWE-RequestPTOEG1PositionTorqueLimit", 61817, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().NewtonDeciMeter);
            // Requested powers are in Watt (64043, 64044), while the reported PTOELAvailablePower
            // is in Kilowatt.
            AddControlSignal("BWE-RequestPowerPTOELNormalMode", 64043, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Watt);
            AddControlSignal("BWE-RequestPowerPTOELLowPowerMode", 64044, PossibleSignalType.Analogue, UnitRepository.GetUnitSystem<RalsaviaSI>().Watt);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-MasterOut1", "BWE-MasterOut1Bool", 63249, "BWE-MasterOut1PWMFrequency", 63265, "BWE-MasterOut1PWMDutyCycle", 63281, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-MasterOut2", "BWE-MasterOut2Bool", 63250, "BWE-MasterOut2PWMFrequency", 63266, "BWE-MasterOut2PWMDutyCycle", 63282, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-MasterOut3", "BWE-MasterOut3Bool", 63251, "BWE-MasterOut3PWMFrequency", 63267, "BWE-MasterOut3PWMDutyCycle", 63283, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-MasterOut4", "BWE-MasterOut4Bool", 63252, "BWE-MasterOut4PWMFrequency", 63268, "BWE-MasterOut4PWMDutyCycle", 63284, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-MasterOut5", "BWE-MasterOut5Bool", 63253, "BWE-MasterOut5PWMFrequency", 63269, "BWE-MasterOut5PWMDutyCycle", 63285, ElectricalCharacteristic.HighSide);

            // Output 6 of every module goes through the pin-6 builder, which creates an
            // AnyOutputPin6 without a supported-characteristics list. The master one keeps the
            // +16/+32 spacing (63254, 63270, 63286).
            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-MasterOut6", "BWE-MasterOut6Bool", 63254, "BWE-MasterOut6PWMFrequency", 63270, "BWE-MasterOut6PWMDutyCycle", 63286, ElectricalCharacteristic.HighSide);

            // Output 7 of every module goes through the pin-7 builder, which creates a PushPull
            // AnyOutputPin7 and never adds analogue PWM representations, whatever the BIC version.
            // Master output 7 passes 0 as its digital identifier and keeps the +16/+32 frequency
            // and duty spacing (63271, 63287).
            AddDigitalOrInstrumentOutputPin7(
                "BWE-MasterOut7", "", 0, "BWE-MasterOut7PWMFrequency", 63271, "BWE-MasterOut7PWMDutyCycle", 63287, ElectricalCharacteristic.PushPull);

            // Expansion A to D outputs 1 to 5 use the expansion builder, whose pins list only
            // HighSide as supported. Frequency and duty identifiers come in adjacent pairs (63392
            // and 63393 here), and the Bool identifiers form a separate run starting at 63456.
            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionAOut1", "BWE-ExpansionAOut1Bool", 63456, "BWE-ExpansionAOut1PWMFrequency", 63392, "BWE-ExpansionAOut1PWMDutyCycle", 63393, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionAOut2", "BWE-ExpansionAOut2Bool", 63457, "BWE-ExpansionAOut2PWMFrequency", 63394, "BWE-ExpansionAOut2PWMDutyCycle", 63395, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionAOut3", "BWE-ExpansionAOut3Bool", 63458, "BWE-ExpansionAOut3PWMFrequency", 63396, "BWE-ExpansionAOut3PWMDutyCycle", 63397, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionAOut4", "BWE-ExpansionAOut4Bool", 63459, "BWE-ExpansionAOut4PWMFrequency", 63398, "BWE-ExpansionAOut4PWMDutyCycle", 63399, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionAOut5", "BWE-ExpansionAOut5Bool", 63460, "BWE-ExpansionAOut5PWMFrequency", 63400, "BWE-ExpansionAOut5PWMDutyCycle", 63401, ElectricalCharacteristic.HighSide);

            // Bool 63461 ends A's Bool run 63456 to 63461; the pair 63402 and 63403 ends A's pair
            // run.
            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-ExpansionAOut6", "BWE-ExpansionAOut6Bool", 63461, "BWE-ExpansionAOut6PWMFrequency", 63402, "BWE-ExpansionAOut6PWMDutyCycle", 63403, ElectricalCharacteristic.HighSide);

            // Takes its frequency and duty pair from 63720 to 63737, the range used by every
            // output 7 except the master one.
            AddDigitalOrInstrumentOutputPin7(
                "BWE-ExpansionAOut7", "", 0, "BWE-ExpansionAOut7PWMFrequency", 63720, "BWE-ExpansionAOut7PWMDutyCycle", 63721, ElectricalCharacteristic.PushPull);

            // Expansion B repeats A's layout. Its pair run starts at 63408, 16 above A's 63392,
            // and C's starts 16 higher again at 63424.
            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionBOut1", "BWE-ExpansionBOut1Bool", 63463, "BWE-ExpansionBOut1PWMFrequency", 63408, "BWE-ExpansionBOut1PWMDutyCycle", 63409, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionBOut2", "BWE-ExpansionBOut2Bool", 63464, "BWE-ExpansionBOut2PWMFrequency", 63410, "BWE-ExpansionBOut2PWMDutyCycle", 63411, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionBOut3", "BWE-ExpansionBOut3Bool", 63465, "BWE-ExpansionBOut3PWMFrequency", 63412, "BWE-ExpansionBOut3PWMDutyCycle", 63413, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionBOut4", "BWE-ExpansionBOut4Bool", 63466, "BWE-ExpansionBOut4PWMFrequency", 63414, "BWE-ExpansionBOut4PWMDutyCycle", 63415, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionBOut5", "BWE-ExpansionBOut5Bool", 63467, "BWE-ExpansionBOut5PWMFrequency", 63416, "BWE-ExpansionBOut5PWMDutyCycle", 63417, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-ExpansionBOut6", "BWE-ExpansionBOut6Bool", 63468, "BWE-ExpansionBOut6PWMFrequency", 63418, "BWE-ExpansionBOut6PWMDutyCycle", 63419, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin7(
                "BWE-ExpansionBOut7", "", 0, "BWE-ExpansionBOut7PWMFrequency", 63722, "BWE-ExpansionBOut7PWMDutyCycle", 63723, ElectricalCharacteristic.PushPull);

            // Expansion C: Bool 63472 to 63477 and pairs from 63424.
            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionCOut1", "BWE-ExpansionCOut1Bool", 63472, "BWE-ExpansionCOut1PWMFrequency", 63424, "BWE-ExpansionCOut1PWMDutyCycle", 63425, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionCOut2", "BWE-ExpansionCOut2Bool", 63473, "BWE-ExpansionCOut2PWMFrequency", 63426, "BWE-ExpansionCOut2PWMDutyCycle", 63427, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionCOut3", "BWE-ExpansionCOut3Bool", 63474, "BWE-ExpansionCOut3PWMFrequency", 63428, "BWE-ExpansionCOut3PWMDutyCycle", 63429, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionCOut4", "BWE-ExpansionCOut4Bool", 63475, "BWE-ExpansionCOut4PWMFrequency", 63430, "BWE-ExpansionCOut4PWMDutyCycle", 63431, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionCOut5", "BWE-ExpansionCOut5Bool", 63476, "BWE-ExpansionCOut5PWMFrequency", 63432, "BWE-ExpansionCOut5PWMDutyCycle", 63433, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-ExpansionCOut6", "BWE-ExpansionCOut6Bool", 63477, "BWE-ExpansionCOut6PWMFrequency", 63434, "BWE-ExpansionCOut6PWMDutyCycle", 63435, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin7(
                "BWE-ExpansionCOut7", "", 0, "BWE-ExpansionCOut7PWMFrequency", 63724, "BWE-ExpansionCOut7PWMDutyCycle", 63725, ElectricalCharacteristic.PushPull);

            // Expansion D uses a separate block: Bool 63678 to 63684 and pairs 63486 to 63497,
            // with output 7's pair at 63726 and 63727.
            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionDOut1", "BWE-ExpansionDOut1Bool", 63678, "BWE-ExpansionDOut1PWMFrequency", 63486, "BWE-ExpansionDOut1PWMDutyCycle", 63487, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionDOut2", "BWE-ExpansionDOut2Bool", 63679, "BWE-ExpansionDOut2PWMFrequency", 63488, "BWE-ExpansionDOut2PWMDutyCycle", 63489, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionDOut3", "BWE-ExpansionDOut3Bool", 63680, "BWE-ExpansionDOut3PWMFrequency", 63490, "BWE-ExpansionDOut3PWMDutyCycle", 63491, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionDOut4", "BWE-ExpansionDOut4Bool", 63681, "BWE-ExpansionDOut4PWMFrequency", 63492, "BWE-ExpansionDOut4PWMDutyCycle", 63493, ElectricalCharacteristic.HighSide);

            AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionDOut5", "BWE-ExpansionDOut5Bool", 63682, "BWE-ExpansionDOut5PWMFrequency", 63494, "BWE-ExpansionDOut5PWMDutyCycle", 63495, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-ExpansionDOut6", "BWE-ExpansionDOut6Bool", 63683, "BWE-ExpansionDOut6PWMFrequency", 63496, "BWE-ExpansionDOut6PWMDutyCycle", 63497, ElectricalCharacteristic.HighSide);

            // Unlike the other output-7 calls, this one passes a named Bool representation with
            // identifier 63684, continuing D's Bool run. The pin-7 builder makes the same
            // three-entry list either way.
            AddDigitalOrInstrumentOutputPin7(
                "BWE-ExpansionDOut7", "BWE-ExpansionDOut7Bool", 63684, "BWE-ExpansionDOut7PWMFrequency", 63726, "BWE-ExpansionDOut7PWMDutyCycle", 63727, ElectricalCharacteristic.PushPull);

            // Expansion F has a single output built without analogue PWM support. It keeps three
            // representations for every BIC version and still allows only HighSide.
            AddExpansionDigitalOrInstrumentOutputPin(
                "BWE-ExpansionFOut1", "BWE-ExpansionFOut1Bool", 63692, "BWE-ExpansionFOut1PWMFrequency", 63510, "BWE-ExpansionFOut1PWMDutyCycle", 63511, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionIOut1", "BWE-ExpansionIOut1Bool", 63713, "BWE-ExpansionIOut1PWMFrequency", 63546, "BWE-ExpansionIOut1PWMDutyCycle", 63547, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionIOut2", "BWE-ExpansionIOut2Bool", 63714, "BWE-ExpansionIOut2PWMFrequency", 63548, "BWE-ExpansionIOut2PWMDutyCycle", 63549, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionIOut3", "BWE-ExpansionIOut3Bool", 63715, "BWE-ExpansionIOut3PWMFrequency", 63550, "BWE-ExpansionIOut3PWMDutyCycle", 63551, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionIOut4", "BWE-ExpansionIOut4Bool", 63716, "BWE-ExpansionIOut4PWMFrequency", 63552, "BWE-ExpansionIOut4PWMDutyCycle", 63553, ElectricalCharacteristic.HighSide);

            AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
                "BWE-ExpansionIOut5", "BWE-ExpansionIOut5Bool", 63717, "BWE-ExpansionIOut5PWMFrequency", 63554, "BWE-ExpansionIOut5PWMDutyCycle", 63555, ElectricalCharacteristic.HighSide);

            AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
                "BWE-ExpansionIOut6", "BWE-ExpansionIOut6Bool", 63718, "BWE-ExpansionIOut6PWMFrequency", 63556, "BWE-ExpansionIOut6PWMDutyCycle", 63557, ElectricalCharacteristic.HighSide);

            // Closes the output list; its pair 63736 and 63737 is the highest of the output-7
            // pairs.
            AddDigitalOrInstrumentOutputPin7(
                "BWE-ExpansionIOut7", "", 0, "BWE-ExpansionIOut7PWMFrequency", 63736, "BWE-ExpansionIOut7PWMDutyCycle", 63737, ElectricalCharacteristic.PushPull);
        }

        /// <summary>
        /// Gives every pin in one call the same newly generated GroupId; this is what links the
        /// analogue, resistance and potentiometer pins built for one input. An empty call changes
        /// nothing. A pin passed to two calls keeps the GroupId of the later one. A null array or
        /// element throws at the loop.
        /// </summary>
        private void AddPhysicalIOGroup(params InputOutput[] ios)
        {
            // Drawn once per call, so all pins in the call share it and pins from separate calls
            // get distinct values.
            Guid matchId = Guid.NewGuid();
            foreach (InputOutput io in ios)
            {
                // Set on objects that the argument expressions already handed to AddInput, so
                // group membership is attached after registration.
                io.GroupId = matchId;
            }
        }

        /// <summary>
        /// Builds a digital input with exactly one Digital representation that reuses the pin name,
        /// hands it to AddInput and returns it. For BWE-MasterDigitalInput1Low the result is an
        /// ActiveLow pin whose single representation carries that same name and identifier 63233.
        /// </summary>
        private DigitalInputPin AddDigitalInputPin(string name, uint identifier, SwitchActivation switchActivation)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Digital)
            };

            // The activation goes to the pin, not the representation, so active-high and
            // active-low pins have identically shaped representation lists.
            var digitalInputPin = new DigitalInputPin(name, switchActivation, signalRepresentations);

            AddInput(digitalInputPin);

            return digitalInputPin;
        }

        /// <summary>
        /// Same pattern for an analogue input: one Analogue representation named after the pin, the
        /// unit passed through unchanged (null when omitted), and the pin returned so it can be
        /// grouped. Every shown call supplies Millivolt.
        /// </summary>
        private AnalogueInputPin AddAnalogueInputPin(string name, uint identifier, Unit unit = null)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Analogue
                )
            };

            var analogueInputPin = new AnalogueInputPin(
                name,
                signalRepresentations,
                unit
            );

            AddInput(analogueInputPin);

            return analogueInputPin;
        }

        /// <summary>
        /// Resistance inputs also get an Analogue representation. What separates them from
        /// AddAnalogueInputPin is the ResistanceInputPin type and the ResistanceRange argument.
        /// Every shown call uses ResistanceRange.High and Centiohm.
        /// </summary>
        private ResistanceInputPin AddResistanceInputPin(string name, uint identifier, ResistanceRange resistanceRange, Unit unit = null)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Analogue
                )
            };

            var resistanceInputPin = new ResistanceInputPin(
                name,
                resistanceRange,
                signalRepresentations,
                unit
            );

            AddInput(resistanceInputPin);

            return resistanceInputPin;
        }

        /// <summary>
        /// Potentiometer inputs get a Potentiometer representation and have no unit parameter, so
        /// they are the only grouped members without a unit.
        /// </summary>
        private PotentiometerInputPin AddPotentiometerInputPin(string name, uint identifier)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Potentiometer
                )
            };

            var potentiometerInputPin = new PotentiometerInputPin(
                name,
                signalRepresentations
            );

            AddInput(potentiometerInputPin);

            return potentiometerInputPin;
        }

        /// <summary>
        /// Registers a read-only signal as an InformationSignal through AddInput.
        /// PossibleSignalType chooses the representation type one to one: Digital to Digital,
        /// Instrument to Instrument, Analogue to Analogue. Any other value, such as Potentiometer,
        /// throws EcuDatabaseException before anything is added.
        /// </summary>
        private void AddInformationSignal(string name, uint identifier, PossibleSignalType possibleSignalType, Unit unit = null)
        {
            List<SignalRepresentation> signalRepresentations;

            // The three branches build the same one-entry list and differ only in the
            // representation type.
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Digital
                    )
                };
            }
            else if (possibleSignalType == PossibleSignalType.Instrument)
            {
                // Instrument branch, reached by the nine instrument information signals.
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Instrument
                    )
                };
            }
            else if (possibleSignalType == PossibleSignalType.Analogue)
            {
                // Analogue branch, reached by BWE-UreaLevel and every entry in the analogue block
                // after the instrument signals.
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Analogue
                    )
                };
            }
            else
            {
                // Throwing stops BuildDatabase at the offending call rather than registering a
                // signal without a representation.
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            // The requested PossibleSignalType is stored alongside its matching representation;
            // the unit is null for every digital call.
            AddInput(new InformationSignal(name, possibleSignalType, signalRepresentations, unit));
        }

        /// <summary>
        /// The distance counter, vehicle speed and engine speed each get one Instrument
        /// representation and their own input type, with PossibleSignalType fixed to Instrument.
        /// </summary>
        private void AddDistanceCounter(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Instrument
                )
            };

            AddInput(new DistanceCounter(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Same construction as AddDistanceCounter, wrapped in VehicleSpeed.
        /// </summary>
        private void AddVehicleSpeed(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Instrument
                )
            };

            AddInput(new VehicleSpeed(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Same construction again, wrapped in EngineSpeed.
        /// </summary>
        private void AddEngineSpeed(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    name,
                    identifier,
                    SignalRepresentationType.Instrument
                )
            };

            AddInput(new EngineSpeed(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Registers an output-side ControlSignal through AddOutput. Digital, Potentiometer and
        /// Analogue each map to the representation type of the same name; Instrument and any other
        /// value throw EcuDatabaseException. The fourth ControlSignal argument is always false
        /// here, which is what distinguishes it from AddMultipleUseControlSignal.
        /// </summary>
        private void AddControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType, Unit unit = null)
        {
            List<SignalRepresentation> signalRepresentations;

            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Digital
                    )
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                // Potentiometer branch; among the shown calls only BWE-EngineSpeedAnalogueControl1
                // reaches it.
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Potentiometer
                    )
                };
            }
            else if (possibleSignalType == PossibleSignalType.Analogue)
            {
                // Analogue branch, used by the indoor temperatures, auxiliary fuel values and the
                // EG1 and PTOEL requests.
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Analogue
                    )
                };
            }
            else
            {
                // Same guard as AddInformationSignal, but the accepted set differs: Potentiometer
                // is allowed here and Instrument is not.
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            // Unit defaults to null, which every digital control signal ends up with; only the
            // potentiometer and analogue calls pass one.
            AddOutput(new ControlSignal(name, possibleSignalType, signalRepresentations, false, unit));
        }

        /// <summary>
        /// Variant of AddControlSignal that passes true as the ControlSignal's fourth argument. It
        /// accepts only Digital or Potentiometer and has no unit parameter.
        /// </summary>
        private void AddMultipleUseControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType)
        {
            List<SignalRepresentation> signalRepresentations;

            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Digital
                    )
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                // Potentiometer is accepted, though every multiple-use signal registered in
                // BuildDatabase is Digital.
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(
                        name,
                        identifier,
                        SignalRepresentationType.Potentiometer
                    )
                };
            }
            else
            {
                // Unlike AddControlSignal, Analogue falls through to this throw.
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            // Uses the ControlSignal constructor form without a unit argument.
            AddOutput(new ControlSignal(name, possibleSignalType, signalRepresentations, true));
        }

        private void AddMasterOrBusDigitalOrInstrumentOutputPin(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            AddMasterOrBusOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        private void AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            // The digital entry always comes first, then frequency, then duty cycle; any analogue
            // entries are appended after these.
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            // Reads the field assigned at the start of BuildDatabase, so this builder depends on
            // that assignment having happened in the current build.
            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                // Same name and identifier as the instrument frequency entry with only the type
                // changed, so the frequency identifier appears twice in the list.
                signalRepresentations.Add(new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmFrequency
                ));

                // Duty-cycle twin of the entry above, again sharing the instrument entry's name
                // and identifier.
                signalRepresentations.Add(new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmDutyCycle
                ));
            }

            // Always DigitalOrInstrument, even when analogue PWM entries were added; the extra
            // capability shows only in the representation list.
            AddMasterOrBusOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Final step for master and bus outputs. It rejects a null or empty list, then creates an
        /// OutputPin that lists HighSide and LowSide as supported, with the requested
        /// characteristic passed separately. The shown callers always pass HighSide and at least
        /// three representations.
        /// </summary>
        private void AddMasterOrBusOutputPin(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            // The null test comes first, so Any() is never called on a null list.
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add master or bus output pin to the database without any signal representations.");
            }

            // A fresh list per pin, so no two pins share one list object.
            var supportedElectricalCharacteristics = new List<ElectricalCharacteristic>
            {
                ElectricalCharacteristic.HighSide,
                ElectricalCharacteristic.LowSide
            };

            AddOutput(new OutputPin(name, possibleSignalType, signalRepresentations, electricalCharacteristic, supportedElectricalCharacteristics));
        }

        /// <summary>
        /// Expansion output without analogue PWM. It builds the same three representations as the
        /// other builders, then calls AddExpansionOutputPin. The BIC version is not consulted, so
        /// the pin is the same for every version. Only ExpansionFOut1 uses it.
        /// </summary>
        private void AddExpansionDigitalOrInstrumentOutputPin(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            AddExpansionOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Expansion counterpart of the master-or-bus analogue PWM builder, with the same version
        /// test and the same two appended entries. It differs only in handing the list to
        /// AddExpansionOutputPin. Expansion A to D outputs 1 to 5 use it.
        /// </summary>
        private void AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                signalRepresentations.Add(new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmFrequency
                ));

                signalRepresentations.Add(new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmDutyCycle
                ));
            }

            AddExpansionOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Like AddMasterOrBusOutputPin, but the supported list holds HighSide alone. Expansion
        /// pins built here cannot offer LowSide, while master and bus pins can.
        /// </summary>
        private void AddExpansionOutputPin(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add expansion output pin to the database without any signal representations.");
            }

            var supportedElectricalCharacteristics = new List<ElectricalCharacteristic>
            {
                ElectricalCharacteristic.HighSide
            };

            AddOutput(new OutputPin(name, possibleSignalType, signalRepresentations, electricalCharacteristic, supportedElectricalCharacteristics));
        }

        private void AddDigitalOrInstrumentOutputPin6(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            AddOuputPin6(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Builder for output 6 of every module. It uses the same representation logic as the other
        /// analogue PWM builders, then calls AddOuputPin6; six pins go through it per build.
        /// </summary>
        private void AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            // Version test identical to the other analogue PWM builders.
            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                signalRepresentations.Add(new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmFrequency
                ));

                signalRepresentations.Add(new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.AnaloguePwmDutyCycle
                ));
            }

            AddOuputPin6(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Checks the list like the other pin finishers, then wraps it in an AnyOutputPin6 with
        /// only the representations and the requested characteristic, no supported-characteristics
        /// list.
        /// </summary>
        private void AddOuputPin6(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add expansion output pin to the database without any signal representations.");
            }

            AddOutput(new AnyOutputPin6(name, possibleSignalType, signalRepresentations, electricalCharacteristic));
        }

        /// <summary>
        /// Builder for output 7 of every module. It always makes exactly three representations,
        /// with no version test, and calls AddOutput directly without an empty-list check.
        /// PossibleSignalType is fixed to DigitalOrInstrument regardless of caller.
        /// </summary>
        private void AddDigitalOrInstrumentOutputPin7(string name,
            string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(
                    digitalSignalRepresentationName,
                    digitalSignalRepresentationIdentifier,
                    SignalRepresentationType.Digital
                ),
                new SignalRepresentation(
                    analogueFrequencySignalRepresentationName,
                    analogueFrequencySignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmFrequency
                ),
                new SignalRepresentation(
                    analogueDutyCycleSignalRepresentationName,
                    analogueDutyCycleSignalRepresentationIdentifier,
                    SignalRepresentationType.InstrumentPwmDutyCycle
                )
            };

            // AnyOutputPin7 takes the characteristic from the caller; every shown call passes
            // PushPull.
            AddOutput(new AnyOutputPin7(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic));
        }
    }
}
