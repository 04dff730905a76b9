/*
 * Registers the signal catalogue for one ECU type and grades which language versions it can serve.
 * CreateEcuLanguageVersion checks only the Major and Minor parts of the requested version and
 * pairs the result with a fixed BIC language version. BuildDatabase makes a long run of calls to
 * private helpers. Each helper wraps one or three SignalRepresentation entries (name, numeric
 * identifier, representation type) in a fresh list and passes a typed signal object to the
 * EcuDatabase base. Pins, information signals and the distance, vehicle-speed and engine-speed
 * inputs go through AddInput, while control signals and output pins go through AddOutput. The
 * class declares no fields, so all registered data ends up in the base.
 */
using System.Collections.Generic;

using Obvavia.Graph;
using Obvavia.Database;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;
using Obvavia.Ecus.Bci1.Inputs;
using Obvavia.Ecus.Bci1.Outputs;

using Ixrano.Units;
using Ixrano.Units.Repository;
using Ixrano.Units.Interface;
using Obvavia.Errors.Exceptions;

namespace Obvavia.Ecus.Bci1
{
    /// <summary>
    /// Overrides the two base-class hooks shown below. All other members are private helpers that
    /// BuildDatabase calls, and no fields are declared, so this class only decides what gets added
    /// to the base and how.
    /// </summary>
    class Bci1Database : EcuDatabase
    {
        public override EcuLanguageVersion CreateEcuLanguageVersion(System.Version ecuLanguageVersion)
        {
            // FullSupport is kept unless one of the checks below lowers it. Versions 1.0 and 1.1
            // keep it, and so do 0.0 and 0.1, because neither check fires for them.
            VersionStatus versionStatus = VersionStatus.FullSupport;

            // no support for major language version numbers above 1
            if (ecuLanguageVersion.Major > 1)
            {
                // The else-if lets the major check win. Both 2.0 and 2.7 give NoSupport, never
                // UnsupportedFeatures, whatever their minor part is.
                versionStatus = VersionStatus.NoSupport;
            }
            else if (ecuLanguageVersion.Minor > 1)
            {
                // This branch is reached only when Major is 1 or lower. So 1.2 gives
                // UnsupportedFeatures while 1.1 stays at FullSupport. Major 0 gets no special
                // case: 0.3 also lands here, and 0.1 stays at full support.
                versionStatus = VersionStatus.UnsupportedFeatures;
            }

            BicLanguageVersion bicVersion = DatabaseFactory.CreateBicLanguageVersion("1.0.0.0");
            // Even NoSupport is returned as an ordinary result, not thrown. What to do with an
            // unsupported version is left to whoever called this method.
            return new EcuLanguageVersion(ecuLanguageVersion, versionStatus, bicVersion);
        }

        /// <summary>
        /// Runs top to bottom in stages. First the digital input pins (all active-high blocks, then
        /// all active-low blocks), then potentiometer pins, then information signals and the three
        /// speed and distance inputs, then control signals, and last the output pins. Every name
        /// and identifier is a literal. Adding a signal means adding one call in the matching stage
        /// with a new name and identifier. This method does not check whether it has already run.
        /// </summary>
        public override void BuildDatabase(BicLanguageVersion languageVersion) // Used to create Input signals, Information signals, Control signals and Output signals
        {

            // INPUTS
            // Digital Input Pin (active high)
            AddInputPin("BWE-MasterDigitalInput1High", 63297, SwitchActivation.ActiveHigh);
            // The ten master active-high pins use consecutive identifiers: Input N is 63296 + N,
            // so Input1 is 63297 and Input10 is 63306. AddInputPin passes ActiveHigh to the
            // DigitalInputPin, while the pin's single representation is always typed Digital.
            AddInputPin("BWE-MasterDigitalInput2High", 63298, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput3High", 63299, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput4High", 63300, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput5High", 63301, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput6High", 63302, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput7High", 63303, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput8High", 63304, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput9High", 63305, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-MasterDigitalInput10High", 63306, SwitchActivation.ActiveHigh);

            // The bus expansion has six digital inputs, not ten. Its active-high ones run from
            // 63377 to 63382. Their active-low counterparts further down start at 63367, exactly
            // ten lower. So each input number appears under two names and two identifiers, one for
            // each activation.
            AddInputPin("BWE-ExpansionBusDigitalInput1High", 63377, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBusDigitalInput2High", 63378, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBusDigitalInput3High", 63379, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBusDigitalInput4High", 63380, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBusDigitalInput5High", 63381, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBusDigitalInput6High", 63382, SwitchActivation.ActiveHigh);

            // Expansions A, B and C share one layout: ten active-high inputs on consecutive
            // identifiers, with the ten active-low ones on the ten numbers directly below. For A,
            // high runs from 63317 to 63326 and low from 63307 to 63316, so low Input N equals
            // high Input N minus 10.
            AddInputPin("BWE-ExpansionADigitalInput1High", 63317, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput2High", 63318, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput3High", 63319, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput4High", 63320, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput5High", 63321, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput6High", 63322, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput7High", 63323, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput8High", 63324, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput9High", 63325, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionADigitalInput10High", 63326, SwitchActivation.ActiveHigh);

            // B starts right after A's high block. Its low inputs are 63327 to 63336 and its high
            // inputs 63337 to 63346. So A-low, A-high, B-low, B-high, C-low and C-high fill 63307
            // to 63366 with no gap between blocks.
            AddInputPin("BWE-ExpansionBDigitalInput1High", 63337, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput2High", 63338, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput3High", 63339, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput4High", 63340, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput5High", 63341, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput6High", 63342, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput7High", 63343, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput8High", 63344, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput9High", 63345, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionBDigitalInput10High", 63346, SwitchActivation.ActiveHigh);

            // C ends that run at 63366 with Input10High. The bus low block continues the numbering
            // from 63367 to 63372. Then four numbers are skipped, and the bus high block runs from
            // 63377 to 63382.
            AddInputPin("BWE-ExpansionCDigitalInput1High", 63357, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput2High", 63358, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput3High", 63359, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput4High", 63360, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput5High", 63361, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput6High", 63362, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput7High", 63363, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput8High", 63364, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput9High", 63365, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionCDigitalInput10High", 63366, SwitchActivation.ActiveHigh);

            AddInputPin("BWE-ExpansionDDigitalInput1High", 63568, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput2High", 63569, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput3High", 63570, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput4High", 63571, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput5High", 63572, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput6High", 63573, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput7High", 63574, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput8High", 63575, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput9High", 63576, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionDDigitalInput10High", 63577, SwitchActivation.ActiveHigh);

            // For E, low Input N is 63577 + N and high Input N is 63587 + N. For example,
            // Input7High is 63587 + 7 = 63594, which matches the call below.
            AddInputPin("BWE-ExpansionEDigitalInput1High", 63588, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput2High", 63589, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput3High", 63590, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput4High", 63591, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput5High", 63592, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput6High", 63593, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput7High", 63594, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput8High", 63595, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput9High", 63596, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionEDigitalInput10High", 63597, SwitchActivation.ActiveHigh);

            // F uses the same rule with a base of 63597 for low and 63607 for high inputs.
            // AddInputPin copies each number straight into the representation and does no range or
            // uniqueness check itself, so every value here has to be typed correctly.
            AddInputPin("BWE-ExpansionFDigitalInput1High", 63608, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput2High", 63609, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput3High", 63610, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput4High", 63611, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput5High", 63612, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput6High", 63613, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput7High", 63614, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput8High", 63615, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput9High", 63616, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionFDigitalInput10High", 63617, SwitchActivation.ActiveHigh);

            // G uses bases 63617 (low) and 63627 (high). Names follow a fixed pattern: prefix,
            // expansion letter, DigitalInput, number, then High or Low. The same string is used
            // for the DigitalInputPin and for its one representation.
            AddInputPin("BWE-ExpansionGDigitalInput1High", 63628, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput2High", 63629, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput3High", 63630, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput4High", 63631, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput5High", 63632, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput6High", 63633, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput7High", 63634, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput8High", 63635, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput9High", 63636, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionGDigitalInput10High", 63637, SwitchActivation.ActiveHigh);

            // H uses bases 63637 (low) and 63647 (high), so its high inputs run from 63648 to
            // 63657. Each call builds its own list and pin object, so the calls do not depend on
            // each other.
            AddInputPin("BWE-ExpansionHDigitalInput1High", 63648, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput2High", 63649, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput3High", 63650, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput4High", 63651, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput5High", 63652, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput6High", 63653, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput7High", 63654, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput8High", 63655, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput9High", 63656, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionHDigitalInput10High", 63657, SwitchActivation.ActiveHigh);

            AddInputPin("BWE-ExpansionIDigitalInput1High", 63668, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput2High", 63669, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput3High", 63670, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput4High", 63671, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput5High", 63672, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput6High", 63673, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput7High", 63674, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput8High", 63675, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput9High", 63676, SwitchActivation.ActiveHigh);
            AddInputPin("BWE-ExpansionIDigitalInput10High", 63677, SwitchActivation.ActiveHigh);

            // Digital Input Pin (active low)
            AddInputPin("BWE-MasterDigitalInput1Low", 63233, SwitchActivation.ActiveLow);
            // Master active-low inputs are far from their active-high counterparts. Low Input N is
            // 63232 + N (63233 to 63242) and high Input N is 63296 + N, a spacing of 64 rather
            // than the 10 used on every expansion.
            AddInputPin("BWE-MasterDigitalInput2Low", 63234, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput3Low", 63235, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput4Low", 63236, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput5Low", 63237, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput6Low", 63238, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput7Low", 63239, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput8Low", 63240, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput9Low", 63241, SwitchActivation.ActiveLow);
            AddInputPin("BWE-MasterDigitalInput10Low", 63242, SwitchActivation.ActiveLow);

            // Bus low inputs 63367 to 63372 pair with bus high inputs 63377 to 63382, ten apart.
            // Only six numbers exist here, against ten on the master and on each lettered
            // expansion.
            AddInputPin("BWE-ExpansionBusDigitalInput1Low", 63367, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBusDigitalInput2Low", 63368, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBusDigitalInput3Low", 63369, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBusDigitalInput4Low", 63370, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBusDigitalInput5Low", 63371, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBusDigitalInput6Low", 63372, SwitchActivation.ActiveLow);

            // Apart from name and identifier, ActiveLow is the only difference from the matching
            // call in the high block. The representation type stays Digital, so the activation is
            // stored on the DigitalInputPin object and not in the SignalRepresentation.
            AddInputPin("BWE-ExpansionADigitalInput1Low", 63307, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput2Low", 63308, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput3Low", 63309, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput4Low", 63310, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput5Low", 63311, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput6Low", 63312, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput7Low", 63313, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput8Low", 63314, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput9Low", 63315, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionADigitalInput10Low", 63316, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionBDigitalInput1Low", 63327, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput2Low", 63328, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput3Low", 63329, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput4Low", 63330, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput5Low", 63331, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput6Low", 63332, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput7Low", 63333, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput8Low", 63334, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput9Low", 63335, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionBDigitalInput10Low", 63336, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionCDigitalInput1Low", 63347, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput2Low", 63348, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput3Low", 63349, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput4Low", 63350, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput5Low", 63351, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput6Low", 63352, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput7Low", 63353, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput8Low", 63354, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput9Low", 63355, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionCDigitalInput10Low", 63356, SwitchActivation.ActiveLow);

            // D's low block, 63558 to 63567, sits directly below D's high block. The low-then-high
            // order seen in A to C holds in this range too: low Input N plus ten equals high Input
            // N.
            AddInputPin("BWE-ExpansionDDigitalInput1Low", 63558, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput2Low", 63559, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput3Low", 63560, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput4Low", 63561, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput5Low", 63562, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput6Low", 63563, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput7Low", 63564, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput8Low", 63565, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput9Low", 63566, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionDDigitalInput10Low", 63567, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionEDigitalInput1Low", 63578, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput2Low", 63579, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput3Low", 63580, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput4Low", 63581, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput5Low", 63582, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput6Low", 63583, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput7Low", 63584, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput8Low", 63585, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput9Low", 63586, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionEDigitalInput10Low", 63587, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionFDigitalInput1Low", 63598, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput2Low", 63599, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput3Low", 63600, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput4Low", 63601, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput5Low", 63602, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput6Low", 63603, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput7Low", 63604, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput8Low", 63605, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput9Low", 63606, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionFDigitalInput10Low", 63607, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionGDigitalInput1Low", 63618, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput2Low", 63619, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput3Low", 63620, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput4Low", 63621, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput5Low", 63622, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput6Low", 63623, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput7Low", 63624, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput8Low", 63625, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput9Low", 63626, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionGDigitalInput10Low", 63627, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionHDigitalInput1Low", 63638, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput2Low", 63639, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput3Low", 63640, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput4Low", 63641, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput5Low", 63642, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput6Low", 63643, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput7Low", 63644, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput8Low", 63645, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput9Low", 63646, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionHDigitalInput10Low", 63647, SwitchActivation.ActiveLow);

            AddInputPin("BWE-ExpansionIDigitalInput1Low", 63658, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput2Low", 63659, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput3Low", 63660, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput4Low", 63661, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput5Low", 63662, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput6Low", 63663, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput7Low", 63664, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput8Low", 63665, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput9Low", 63666, SwitchActivation.ActiveLow);
            AddInputPin("BWE-ExpansionIDigitalInput10Low", 63667, SwitchActivation.ActiveLow);

            // Potentiometer Input Pin
            AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlMasterAnalogueInput1", 64227);
            AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionAAnalogueInput1", 64229);
            AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionBAnalogueInput1", 64231);
            AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionCAnalogueInput1", 64233);
            AddPotentiometerInputPin("BWE-AnalogueEngingeSpeedControlExpansionDAnalogueInput1", 64241);
            // From Expansion E on, the names leave out the engine-speed-control wording and keep
            // only the unit and input number. The helper handles both name forms the same way.
            AddPotentiometerInputPin("BWE-ExpansionEAnalogueInput1", 64243);
            AddPotentiometerInputPin("BWE-ExpansionFAnalogueInput1", 64245);
            AddPotentiometerInputPin("BWE-ExpansionGAnalogueInput1", 64247);
            AddPotentiometerInputPin("BWE-ExpansionHAnalogueInput1", 64249);
            AddPotentiometerInputPin("BWE-ExpansionIAnalogueInput1", 64251);

            // Information Signals related to implementation function: Control power train
            AddInformationSignal("BWE-EG1PTOSolenoidValve", 62693, PossibleSignalType.Digital);
            // Each PTO has a SolenoidValve signal and an Engaged signal exactly 10 apart, for
            // example EG1 at 62693 and 62703. The matching control signals below keep this
            // pattern: Activate is 30 below the valve and Acknowledgement is 10 below it. For EG1
            // that gives ActivateEG1PTO at 62663 and EG1PTOAcknowledgement at 62683; EG2, ED1,
            // ED2, EK, AWD and split shaft follow the same rule.
            AddInformationSignal("BWE-EG1PTOEngaged", 62703, PossibleSignalType.Digital);
            
            AddInformationSignal("BWE-EG2PTOSolenoidValve", 62694, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EG2PTOEngaged", 62704, PossibleSignalType.Digital);
            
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

            // From here most information signals are single booleans. AddInformationSignal maps
            // PossibleSignalType.Digital to a Digital representation and leaves the unit null,
            // because these calls pass no fourth argument.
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
            AddInformationSignal("BWE-VehicleSpeedAbove5kph", 63003, PossibleSignalType.Digital);
            // The Allison PTO pairs keep the same valve/engaged spacing of 10 (62696 and 62706,
            // 62697 and 62707) and the same offsets of 30 and 10 down to their control signals,
            // even though they are listed apart from the other PTO pairs.
            AddInformationSignal("BWE-Allison1PTOSolenoidValve", 62696, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison1PTOEngaged", 62706, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison2PTOSolenoidValve", 62697, PossibleSignalType.Digital);
            AddInformationSignal("BWE-Allison2PTOEngaged", 62707, PossibleSignalType.Digital);
            AddInformationSignal("BWE-InhibitVehicleLevelControlAndKneelingActive", 64007, PossibleSignalType.Digital);
            AddInformationSignal("BWE-InhibitAutomaticVehicleLevelControlActive", 64008, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelControlActive", 64001, PossibleSignalType.Digital);
            AddInformationSignal("BWE-NormalVehicleLevel", 63974, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternativeVehicleLevelActive", 63975, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternativeVehicleLevelActiveBus", 63976, PossibleSignalType.Digital);
            AddInformationSignal("BWE-KneelingActive", 64000, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticKneelingSwitchActive", 64002, PossibleSignalType.Digital);
            AddInformationSignal("BWE-KneelingLevelReached", 63972, PossibleSignalType.Digital);
            AddInformationSignal("BWE-KneelingEmergencyStopSwitchActive", 64003, PossibleSignalType.Digital);
            AddInformationSignal("BWE-DoorOpeningAllowed", 64006, PossibleSignalType.Digital);
            AddInformationSignal("BWE-SidewalkDetected", 64004, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AutomaticHillHoldActive", 63196, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSMalfunction", 63993, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSMalfunctionTrailer", 63992, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ABSControlInUse", 62649, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BusStopBrakeActive", 63177, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RetarderBrakeBlendingSwitchActive", 64037, PossibleSignalType.Digital);
            AddInformationSignal("BWE-RetarderActive", 63988, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ServiceBrakeCircuitPressureLow", 63997, PossibleSignalType.Digital);
            // The three ConditionalOutputSignal Active flags, 64136 to 64138, sit 3 above their
            // Activate control signals, 64133 to 64135. So signal N's state is at 64135 + N and
            // its request at 64132 + N.
            AddInformationSignal("BWE-ConditionalOutputSignal1Active", 64136, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ConditionalOutputSignal2Active", 64137, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ConditionalOutputSignal3Active", 64138, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowUreaLevel", 64032, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LoadTransferActive", 63971, PossibleSignalType.Digital);
            AddInformationSignal("BWE-OverloadWarningActive", 64005, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BatteryMasterSwitchActive", 62608, PossibleSignalType.Digital);
            AddInformationSignal("BWE-StarterKeyInDrivePosition", 62777, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchOverloadDetectionActive", 64038, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchDisengaged", 63991, PossibleSignalType.Digital);
            AddInformationSignal("BWE-ClutchEngaged", 63990, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EmergencyShutdownSwitchActive", 62611, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineSpeedControlActive", 64042, PossibleSignalType.Digital);
            AddInformationSignal("BWE-AlternatorCharging", 64036, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineSpeedAbove300Rpm", 63996, PossibleSignalType.Digital);
            // The three gear-request signals use 63984, 63985 and 63986 in the order forward,
            // neutral, reverse. ForwardGearEngaged follows at 63987, while neutral and reverse
            // engaged use unrelated numbers.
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
            // AutomaticNeutralActive at 63010 is one above the ActivateAutomaticNeutral control
            // signal at 63009, so the request and its state are adjacent.
            AddInformationSignal("BWE-AutomaticNeutralActive", 63010, PossibleSignalType.Digital);
            // Each body-request brake uses three consecutive identifiers: ActivationPossible,
            // Active, and its Activate control signal. Low speed uses 64277 to 64279, high speed 1
            // uses 64280 to 64282, and high speed 2 uses 64283 to 64285.
            AddInformationSignal("BWE-LowSpeedBodyRequestBrakeActivationPossible", 64277, PossibleSignalType.Digital);
            AddInformationSignal("BWE-LowSpeedBodyRequestBrakeActive", 64278, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake1ActivationPossible", 64280, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake1Active", 64281, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake2ActivationPossible", 64283, PossibleSignalType.Digital);
            AddInformationSignal("BWE-HighSpeedBodyRequestBrake2Active", 64284, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelLoweringActive", 64274, PossibleSignalType.Digital);
            AddInformationSignal("BWE-VehicleLevelRaisingActive", 64273, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineStartRequestActive", 64275, PossibleSignalType.Digital);
            AddInformationSignal("BWE-15VoltageActive", 62614, PossibleSignalType.Digital);
            AddInformationSignal("BWE-PassengerAreaFireAlarmActive", 62602, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineRoomFireAlarmActive", 62631, PossibleSignalType.Digital);
            // EngineOn at 64807 and EngineStopped at 64808 are registered as two separate signals.
            // They sit right after the InhibitEngineStop control signals at 64805 and 64806.
            AddInformationSignal("BWE-EngineOn", 64807, PossibleSignalType.Digital);
            AddInformationSignal("BWE-EngineStopped", 64808, PossibleSignalType.Digital);
            AddInformationSignal("BWE-BatteryRelayCutOffIntended", 62613, PossibleSignalType.Digital);
            // The distance counter, vehicle speed and engine speed each use a dedicated helper so
            // they become their own input classes, but each still carries a single Instrument
            // representation. The unit is fetched from the RalsaviaSI unit system on each line;
            // the counter gets Dimensionless.
            AddDistanceCounter("BWE-DistanceCounter", 62634, UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
            // With MetresPerHour as the unit, a value of 50000 corresponds to 50 km/h.
            AddVehicleSpeed("BWE-VehicleSpeed", 62621, UnitRepository.GetUnitSystem<RalsaviaSI>().MetresPerHour);
            // In thousandths of an rpm, 1500 rpm is 1500000. The same scale applies to every value
            // read through this signal.
            AddEngineSpeed("BWE-EngineSpeed", 61458, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfAnRpm);
            // Instrument information signals pass PossibleSignalType.Instrument plus a unit.
            // AddInformationSignal turns this into an Instrument representation and passes the
            // unit on. Passing any other type, such as Potentiometer, throws
            // InternalErrorException before anything is added.
            AddInformationSignal("BWE-EngineOilPressure", 62573, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            // In thousandths of a degree Celsius, 90 degrees is 90000. Transmission and retarder
            // oil temperatures below use the same unit.
            AddInformationSignal("BWE-EngineCoolantTemperature", 62574, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            // Fuel level and engine load share the per-mille unit, so a half-full tank or half
            // load reads 500 and a full one 1000.
            AddInformationSignal("BWE-FuelLevel", 62578, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            AddInformationSignal("BWE-EngineLoad", 62575, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Promille);
            // Both service brake circuits use Pascal, like oil pressure above, so 8 bar is 800000.
            AddInformationSignal("BWE-PressureInServiceBrakeCircuit1", 62576, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-PressureInServiceBrakeCircuit2", 62577, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Pascal);
            AddInformationSignal("BWE-TransmissionOilTemperature", 62580, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            AddInformationSignal("BWE-RetarderOilTemperature", 62581, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius);
            // Trailer weight is in hectograms: 10 tonnes is 10000 kg, which is 100000 hg.
            AddInformationSignal("BWE-TrailerWeight", 62579, PossibleSignalType.Instrument, UnitRepository.GetUnitSystem<RalsaviaSI>().Hectogram);

            // Control Signals
            AddControlSignal("BWE-ActivateEngineStartRemotely", 62494, PossibleSignalType.Digital);
            // Control signals are registered through AddOutput, not AddInput, with the last
            // ControlSignal argument fixed at false by AddControlSignal. Every call in this block
            // passes Digital except the last one, EngineSpeedAnalogueControl1, the single
            // Potentiometer control signal.
            AddControlSignal("BWE-ActivatePassengerAreaFireAlarm", 62582, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEG1PTO", 62663, PossibleSignalType.Digital);
            AddControlSignal("BWE-EG1PTOAcknowledgement", 62683, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEG2PTO", 62664, PossibleSignalType.Digital);
            AddControlSignal("BWE-EG2PTOAcknowledgement", 62684, PossibleSignalType.Digital);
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
            // Identifiers here are not sorted: the start-inhibit signals 62585, 62587 and 62589
            // come between PTO controls in the 6266x to 6268x range. The helper does not depend on
            // numeric order.
            AddControlSignal("BWE-EngineStartInhibitAnyActivation", 62585, PossibleSignalType.Digital);
            AddControlSignal("BWE-EngineStartInhibitRemoteActivation", 62589, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAllison1PTO", 62666, PossibleSignalType.Digital);
            AddControlSignal("BWE-Allison1PTOAcknowledgement", 62686, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAllison2PTO", 62667, PossibleSignalType.Digital);
            AddControlSignal("BWE-Allison2PTOAcknowledgement", 62687, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStartWithKey", 62587, PossibleSignalType.Digital);
            // The kneeling and level controls step by 3 (64011, 64014, 64017, 64020, 64023, 64026
            // and 64029), but they are listed in a different order from their numbers.
            AddControlSignal("BWE-InhibitManualVehicleLevelControlAndKneelingUsingSwitch", 64011, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateReturnToNormalLevel", 64014, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitAutomaticVehicleLevelControl", 64026, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAutomaticKneeling", 64017, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitBothKneelAndRetToNormLvlUsingSwitch", 64020, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitOnlyKneelingUsingSwitch", 64023, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSidewalkDetection", 64029, PossibleSignalType.Digital);
            AddControlSignal("BWE-FootPlateSensorActive", 63149, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateBusStopBrake", 63166, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal1", 64133, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal2", 64134, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConditionalOutputSignal3", 64135, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateOpenDoorIndication", 63768, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageForOpeningDoorWhileDriving", 63770, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageForLowAirPressureInDoor", 63771, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlarmMessageForTheDoorSensingStrip", 63772, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForTheDoorMalfunction", 63773, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateFifthWheelLockIndicator", 63774, PossibleSignalType.Digital);
            // Driver information requests 1 to 10 step by 3: request N is 63863 + 3N, giving 63866
            // up to 63893. ActivateContinuousAlarmSound uses 63863 itself, the N = 0 slot of that
            // formula.
            AddControlSignal("BWE-ActivateDriverInformationRequest1", 63866, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest2", 63869, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest3", 63872, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest4", 63875, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest5", 63878, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest6", 63881, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest7", 63884, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest8", 63887, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest9", 63890, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateDriverInformationRequest10", 63893, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateContinuousAlarmSound", 63863, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateContinuousWarningSound", 63905, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningSound", 63908, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateOpenHatchIndication", 63767, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivatePramSignal", 63833, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForPramSignal", 63852, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForPramSignal", 63844, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateStopRequestSignal", 63835, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForStopRequestSignal", 63845, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageForStopRequestSignal", 63846, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForStopRequestSignal", 63841, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateFunctionIndicationForWheelchairSignal", 63834, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLightIndicationForWheelchairSignal", 63831, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateInformationMessageForWheelchairSignal", 63832, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAcousticIndicationForWheelchairSignal", 63849, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForToiletAlarm", 63838, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWarningMessageForLuggageCompartmentAlarm", 63830, PossibleSignalType.Digital);
            // ActivateTheTorqueUsageIndicator at 63007 and ActivateAutomaticNeutral at 63009 sit
            // in the same small range as the DirectGearEngaged information signal at 63001.
            AddControlSignal("BWE-ActivateTheTorqueUsageIndicator", 63007, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAutomaticNeutral", 63009, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateConstantEngineSpeedLimiter", 64140, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineTorqueLimiter3", 64143, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineShutdownRemotely", 64150, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSpeedLimiter2", 63135, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateSpeedLimiter3", 63136, PossibleSignalType.Digital);
            // The remote lighting, horn and wiper controls use even identifiers from 63066 to
            // 63076 in steps of 2. The work-light pair, at 63115 and 63079, falls outside that
            // run.
            AddControlSignal("BWE-DeactivateDrivingLight", 63074, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHornRemotely", 63068, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateMainBeamRemotely", 63066, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateAlternatingMainBeamFlashing", 63072, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWindscreenWipersRemotely", 63070, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHazardWarningSignalRemotely", 63076, PossibleSignalType.Digital);
            // Engine speed controls 1 to 4 use consecutive identifiers from 64046 to 64049. The
            // EngineSpeedControlActive information signal sits just below them at 64042.
            AddControlSignal("BWE-ActivateEngineSpeedControl1", 64046, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl2", 64047, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl3", 64048, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEngineSpeedControl4", 64049, PossibleSignalType.Digital);
            // Increase (64184) is listed before Decrease (64183) although its number is higher.
            // Initialize (64181) and Resume (64182) complete the block of four consecutive values,
            // 64181 to 64184.
            AddControlSignal("BWE-IncreaseEngineSpeed", 64184, PossibleSignalType.Digital);
            AddControlSignal("BWE-DecreaseEngineSpeed", 64183, PossibleSignalType.Digital);
            AddControlSignal("BWE-InitializeIdlingSpeed", 64181, PossibleSignalType.Digital);
            AddControlSignal("BWE-ResumeEngineSpeedControl", 64182, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateRaisedidlingSpeed", 64176, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateWorkLightRemotely", 63115, PossibleSignalType.Digital);
            AddControlSignal("BWE-DeactivateWorkLightRemotely", 63079, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateLowSpeedBodyRequestBrake", 64279, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHighSpeedBodyRequestBrake1", 64282, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateHighSpeedBodyRequestBrake2", 64285, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateExteriorLightingCheck", 64271, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateEmergencyEngineShutdownRemotely", 64189, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStop", 64805, PossibleSignalType.Digital);
            AddControlSignal("BWE-InhibitEngineStopWhenEngineRunning", 64806, PossibleSignalType.Digital);
            AddControlSignal("BWE-ActivateBatteryRelayHold", 64818, PossibleSignalType.Digital);
            // AddControlSignal turns Potentiometer into a Potentiometer representation. Passing
            // Instrument or DigitalOrInstrument here would throw InternalErrorException instead.
            AddControlSignal("BWE-EngineSpeedAnalogueControl1", 64059, PossibleSignalType.Potentiometer);

            // OUTPUTS
            // Master Digital, Bus Digital and Instrument Pin Signal Set
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-MasterOut1", "BWE-MasterOut1Boolean", 63249, "BWE-MasterOut1PWMFrequency", 63265, "BWE-MasterOut1PWMDutyCycle", 63281, ElectricalCharacteristic.HighSide);
            // Each output pin carries three representations in a fixed order: Digital, PWM
            // frequency, PWM duty cycle, each with its own name and identifier. On the master, Out
            // N uses 63248 + N for the boolean, 63264 + N for frequency and 63280 + N for duty
            // cycle: three parallel runs, 16 apart.
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-MasterOut2", "BWE-MasterOut2Boolean", 63250, "BWE-MasterOut2PWMFrequency", 63266, "BWE-MasterOut2PWMDutyCycle", 63282, ElectricalCharacteristic.HighSide);
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-MasterOut3", "BWE-MasterOut3Boolean", 63251, "BWE-MasterOut3PWMFrequency", 63267, "BWE-MasterOut3PWMDutyCycle", 63283, ElectricalCharacteristic.HighSide);
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-MasterOut4", "BWE-MasterOut4Boolean", 63252, "BWE-MasterOut4PWMFrequency", 63268, "BWE-MasterOut4PWMDutyCycle", 63284, ElectricalCharacteristic.HighSide);
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-MasterOut5", "BWE-MasterOut5Boolean", 63253, "BWE-MasterOut5PWMFrequency", 63269, "BWE-MasterOut5PWMDutyCycle", 63285, ElectricalCharacteristic.HighSide);
            // Out6 and Out7 do not use the master helper. They become AnyOutputPin6 and
            // AnyOutputPin7 objects and receive no allowed-characteristic list from this file.
            // Out1 to Out5 are plain OutputPin objects whose list holds both HighSide and LowSide.
            AddDigitalOrInstrumentOutputPin6("BWE-MasterOut6", "BWE-MasterOut6Boolean", 63254, "BWE-MasterOut6PWMFrequency", 63270, "BWE-MasterOut6PWMDutyCycle", 63286, ElectricalCharacteristic.HighSide);
            // On the master, the bus expansion and each lettered expansion, Out7 is the only pin
            // given PushPull; outputs 1 to 6 are given HighSide.
            AddDigitalOrInstrumentOutputPin7("BWE-MasterOut7", "BWE-MasterOut7Boolean", 63255, "BWE-MasterOut7PWMFrequency", 63271, "BWE-MasterOut7PWMDutyCycle", 63287, ElectricalCharacteristic.PushPull);

            // Expansion A Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionAOut1", "BWE-ExpansionAOut1Bool", 63456, "BWE-ExpansionAOut1PWMFrequency", 63392, "BWE-ExpansionAOut1PWMDutyCycle", 63393, ElectricalCharacteristic.HighSide);
            // On the lettered expansions, outputs 1 to 6 put frequency and duty cycle on adjacent
            // identifiers, with duty cycle one above frequency. For A, Out N has frequency 63390 +
            // 2N and duty cycle 63391 + 2N, so Out3 gets 63396 and 63397. The booleans form a
            // separate run, 63455 + N.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionAOut2", "BWE-ExpansionAOut2Bool", 63457, "BWE-ExpansionAOut2PWMFrequency", 63394, "BWE-ExpansionAOut2PWMDutyCycle", 63395, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionAOut3", "BWE-ExpansionAOut3Bool", 63458, "BWE-ExpansionAOut3PWMFrequency", 63396, "BWE-ExpansionAOut3PWMDutyCycle", 63397, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionAOut4", "BWE-ExpansionAOut4Bool", 63459, "BWE-ExpansionAOut4PWMFrequency", 63398, "BWE-ExpansionAOut4PWMDutyCycle", 63399, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionAOut5", "BWE-ExpansionAOut5Bool", 63460, "BWE-ExpansionAOut5PWMFrequency", 63400, "BWE-ExpansionAOut5PWMDutyCycle", 63401, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionAOut6", "BWE-ExpansionAOut6Bool", 63461, "BWE-ExpansionAOut6PWMFrequency", 63402, "BWE-ExpansionAOut6PWMDutyCycle", 63403, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionAOut7", "BWE-ExpansionAOut7Bool", 63462, "BWE-ExpansionAOut7PWMFrequency", 63720, "BWE-ExpansionAOut7PWMDutyCycle", 63721, ElectricalCharacteristic.PushPull);

            // Bus Expansion Digital and Instrument Pin Signal Set

            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-ExpansionBusOut1", "BWE-ExpansionBusOut1Bool", 63479, "BWE-ExpansionBusOut1PWMFrequency", 63440, "BWE-ExpansionBusOut1PWMDutyCycle", 63441, ElectricalCharacteristic.HighSide);
            // The bus expansion uses the master helper, so its pins list LowSide as well as
            // HighSide, unlike the lettered expansions. The booleans 63479, 63480, 63481 and 63485
            // all follow Out N = 63478 + N. The frequency and duty pairs start at 63440 and 63441
            // and rise by 2.
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-ExpansionBusOut2", "BWE-ExpansionBusOut2Bool", 63480, "BWE-ExpansionBusOut2PWMFrequency", 63442, "BWE-ExpansionBusOut2PWMDutyCycle", 63443, ElectricalCharacteristic.HighSide);
            AddMasterOrBusDigitalOrInstrumentOutputPin("BWE-ExpansionBusOut3", "BWE-ExpansionBusOut3Bool", 63481, "BWE-ExpansionBusOut3PWMFrequency", 63444, "BWE-ExpansionBusOut3PWMDutyCycle", 63445, ElectricalCharacteristic.HighSide);
            // Bus Out7 uses the Out7 helper with PushPull. Its pair, 63738 and 63739, is the last
            // in the step-by-2 Out7 series that starts at Expansion A's 63720.
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionBusOut7", "BWE-ExpansionBusOut7Bool", 63485, "BWE-ExpansionBusOut7PWMFrequency", 63738, "BWE-ExpansionBusOut7PWMDutyCycle", 63739, ElectricalCharacteristic.PushPull);

            // Expansion B Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionBOut1", "BWE-ExpansionBOut1Bool", 63463, "BWE-ExpansionBOut1PWMFrequency", 63408, "BWE-ExpansionBOut1PWMDutyCycle", 63409, ElectricalCharacteristic.HighSide);
            // B uses the same layout as A with new bases: booleans 63462 + N (63463 to 63469),
            // frequency 63406 + 2N and duty cycle 63407 + 2N for Out1 to Out6, and an Out7 pair of
            // 63722 and 63723.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionBOut2", "BWE-ExpansionBOut2Bool", 63464, "BWE-ExpansionBOut2PWMFrequency", 63410, "BWE-ExpansionBOut2PWMDutyCycle", 63411, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionBOut3", "BWE-ExpansionBOut3Bool", 63465, "BWE-ExpansionBOut3PWMFrequency", 63412, "BWE-ExpansionBOut3PWMDutyCycle", 63413, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionBOut4", "BWE-ExpansionBOut4Bool", 63466, "BWE-ExpansionBOut4PWMFrequency", 63414, "BWE-ExpansionBOut4PWMDutyCycle", 63415, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionBOut5", "BWE-ExpansionBOut5Bool", 63467, "BWE-ExpansionBOut5PWMFrequency", 63416, "BWE-ExpansionBOut5PWMDutyCycle", 63417, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionBOut6", "BWE-ExpansionBOut6Bool", 63468, "BWE-ExpansionBOut6PWMFrequency", 63418, "BWE-ExpansionBOut6PWMDutyCycle", 63419, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionBOut7", "BWE-ExpansionBOut7Bool", 63469, "BWE-ExpansionBOut7PWMFrequency", 63722, "BWE-ExpansionBOut7PWMDutyCycle", 63723, ElectricalCharacteristic.PushPull);

            // Expansion C Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionCOut1", "BWE-ExpansionCOut1Bool", 63472, "BWE-ExpansionCOut1PWMFrequency", 63424, "BWE-ExpansionCOut1PWMDutyCycle", 63425, ElectricalCharacteristic.HighSide);
            // C uses booleans 63471 + N (63472 to 63478), frequency 63422 + 2N and duty cycle
            // 63423 + 2N for Out1 to Out6 (63424 up to 63435), and an Out7 pair of 63724 and
            // 63725.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionCOut2", "BWE-ExpansionCOut2Bool", 63473, "BWE-ExpansionCOut2PWMFrequency", 63426, "BWE-ExpansionCOut2PWMDutyCycle", 63427, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionCOut3", "BWE-ExpansionCOut3Bool", 63474, "BWE-ExpansionCOut3PWMFrequency", 63428, "BWE-ExpansionCOut3PWMDutyCycle", 63429, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionCOut4", "BWE-ExpansionCOut4Bool", 63475, "BWE-ExpansionCOut4PWMFrequency", 63430, "BWE-ExpansionCOut4PWMDutyCycle", 63431, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionCOut5", "BWE-ExpansionCOut5Bool", 63476, "BWE-ExpansionCOut5PWMFrequency", 63432, "BWE-ExpansionCOut5PWMDutyCycle", 63433, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionCOut6", "BWE-ExpansionCOut6Bool", 63477, "BWE-ExpansionCOut6PWMFrequency", 63434, "BWE-ExpansionCOut6PWMDutyCycle", 63435, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionCOut7", "BWE-ExpansionCOut7Bool", 63478, "BWE-ExpansionCOut7PWMFrequency", 63724, "BWE-ExpansionCOut7PWMDutyCycle", 63725, ElectricalCharacteristic.PushPull);

            // Expansion D Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionDOut1", "BWE-ExpansionDOut1Bool", 63678, "BWE-ExpansionDOut1PWMFrequency", 63486, "BWE-ExpansionDOut1PWMDutyCycle", 63487, ElectricalCharacteristic.HighSide);
            // From D onward the booleans run on without gaps between units, seven per unit: D
            // 63678 to 63684, E 63685 to 63691, up to I 63713 to 63719. For D, the frequency is
            // 63484 + 2N (63486 to 63496) and the Out7 pair is 63726 and 63727.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionDOut2", "BWE-ExpansionDOut2Bool", 63679, "BWE-ExpansionDOut2PWMFrequency", 63488, "BWE-ExpansionDOut2PWMDutyCycle", 63489, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionDOut3", "BWE-ExpansionDOut3Bool", 63680, "BWE-ExpansionDOut3PWMFrequency", 63490, "BWE-ExpansionDOut3PWMDutyCycle", 63491, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionDOut4", "BWE-ExpansionDOut4Bool", 63681, "BWE-ExpansionDOut4PWMFrequency", 63492, "BWE-ExpansionDOut4PWMDutyCycle", 63493, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionDOut5", "BWE-ExpansionDOut5Bool", 63682, "BWE-ExpansionDOut5PWMFrequency", 63494, "BWE-ExpansionDOut5PWMDutyCycle", 63495, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionDOut6", "BWE-ExpansionDOut6Bool", 63683, "BWE-ExpansionDOut6PWMFrequency", 63496, "BWE-ExpansionDOut6PWMDutyCycle", 63497, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionDOut7", "BWE-ExpansionDOut7Bool", 63684, "BWE-ExpansionDOut7PWMFrequency", 63726, "BWE-ExpansionDOut7PWMDutyCycle", 63727, ElectricalCharacteristic.PushPull);

            // Expansion E Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionEOut1", "BWE-ExpansionEOut1Bool", 63685, "BWE-ExpansionEOut1PWMFrequency", 63498, "BWE-ExpansionEOut1PWMDutyCycle", 63499, ElectricalCharacteristic.HighSide);
            // The frequency/duty pairs are also contiguous from D to I. E's run starts at 63498,
            // right after D's last duty cycle at 63497. Here frequency is 63496 + 2N, and the
            // booleans are 63684 + N.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionEOut2", "BWE-ExpansionEOut2Bool", 63686, "BWE-ExpansionEOut2PWMFrequency", 63500, "BWE-ExpansionEOut2PWMDutyCycle", 63501, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionEOut3", "BWE-ExpansionEOut3Bool", 63687, "BWE-ExpansionEOut3PWMFrequency", 63502, "BWE-ExpansionEOut3PWMDutyCycle", 63503, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionEOut4", "BWE-ExpansionEOut4Bool", 63688, "BWE-ExpansionEOut4PWMFrequency", 63504, "BWE-ExpansionEOut4PWMDutyCycle", 63505, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionEOut5", "BWE-ExpansionEOut5Bool", 63689, "BWE-ExpansionEOut5PWMFrequency", 63506, "BWE-ExpansionEOut5PWMDutyCycle", 63507, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionEOut6", "BWE-ExpansionEOut6Bool", 63690, "BWE-ExpansionEOut6PWMFrequency", 63508, "BWE-ExpansionEOut6PWMDutyCycle", 63509, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionEOut7", "BWE-ExpansionEOut7Bool", 63691, "BWE-ExpansionEOut7PWMFrequency", 63728, "BWE-ExpansionEOut7PWMDutyCycle", 63729, ElectricalCharacteristic.PushPull);

            // Expansion F Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionFOut1", "BWE-ExpansionFOut1Bool", 63692, "BWE-ExpansionFOut1PWMFrequency", 63510, "BWE-ExpansionFOut1PWMDutyCycle", 63511, ElectricalCharacteristic.HighSide);
            // F uses booleans 63691 + N, frequency 63508 + 2N and duty cycle 63509 + 2N (63510 up
            // to 63521), and an Out7 pair of 63730 and 63731.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionFOut2", "BWE-ExpansionFOut2Bool", 63693, "BWE-ExpansionFOut2PWMFrequency", 63512, "BWE-ExpansionFOut2PWMDutyCycle", 63513, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionFOut3", "BWE-ExpansionFOut3Bool", 63694, "BWE-ExpansionFOut3PWMFrequency", 63514, "BWE-ExpansionFOut3PWMDutyCycle", 63515, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionFOut4", "BWE-ExpansionFOut4Bool", 63695, "BWE-ExpansionFOut4PWMFrequency", 63516, "BWE-ExpansionFOut4PWMDutyCycle", 63517, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionFOut5", "BWE-ExpansionFOut5Bool", 63696, "BWE-ExpansionFOut5PWMFrequency", 63518, "BWE-ExpansionFOut5PWMDutyCycle", 63519, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionFOut6", "BWE-ExpansionFOut6Bool", 63697, "BWE-ExpansionFOut6PWMFrequency", 63520, "BWE-ExpansionFOut6PWMDutyCycle", 63521, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionFOut7", "BWE-ExpansionFOut7Bool", 63698, "BWE-ExpansionFOut7PWMFrequency", 63730, "BWE-ExpansionFOut7PWMDutyCycle", 63731, ElectricalCharacteristic.PushPull);

            // Expansion G Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionGOut1", "BWE-ExpansionGOut1Bool", 63699, "BWE-ExpansionGOut1PWMFrequency", 63522, "BWE-ExpansionGOut1PWMDutyCycle", 63523, ElectricalCharacteristic.HighSide);
            // G uses booleans 63698 + N (63699 to 63705), frequency 63520 + 2N (63522 to 63532)
            // and an Out7 pair of 63732 and 63733.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionGOut2", "BWE-ExpansionGOut2Bool", 63700, "BWE-ExpansionGOut2PWMFrequency", 63524, "BWE-ExpansionGOut2PWMDutyCycle", 63525, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionGOut3", "BWE-ExpansionGOut3Bool", 63701, "BWE-ExpansionGOut3PWMFrequency", 63526, "BWE-ExpansionGOut3PWMDutyCycle", 63527, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionGOut4", "BWE-ExpansionGOut4Bool", 63702, "BWE-ExpansionGOut4PWMFrequency", 63528, "BWE-ExpansionGOut4PWMDutyCycle", 63529, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionGOut5", "BWE-ExpansionGOut5Bool", 63703, "BWE-ExpansionGOut5PWMFrequency", 63530, "BWE-ExpansionGOut5PWMDutyCycle", 63531, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionGOut6", "BWE-ExpansionGOut6Bool", 63704, "BWE-ExpansionGOut6PWMFrequency", 63532, "BWE-ExpansionGOut6PWMDutyCycle", 63533, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionGOut7", "BWE-ExpansionGOut7Bool", 63705, "BWE-ExpansionGOut7PWMFrequency", 63732, "BWE-ExpansionGOut7PWMDutyCycle", 63733, ElectricalCharacteristic.PushPull);

            // Expansion H Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionHOut1", "BWE-ExpansionHOut1Bool", 63706, "BWE-ExpansionHOut1PWMFrequency", 63534, "BWE-ExpansionHOut1PWMDutyCycle", 63535, ElectricalCharacteristic.HighSide);
            // H uses booleans 63705 + N (63706 to 63712), frequency 63532 + 2N (63534 to 63544)
            // and an Out7 pair of 63734 and 63735.
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionHOut2", "BWE-ExpansionHOut2Bool", 63707, "BWE-ExpansionHOut2PWMFrequency", 63536, "BWE-ExpansionHOut2PWMDutyCycle", 63537, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionHOut3", "BWE-ExpansionHOut3Bool", 63708, "BWE-ExpansionHOut3PWMFrequency", 63538, "BWE-ExpansionHOut3PWMDutyCycle", 63539, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionHOut4", "BWE-ExpansionHOut4Bool", 63709, "BWE-ExpansionHOut4PWMFrequency", 63540, "BWE-ExpansionHOut4PWMDutyCycle", 63541, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionHOut5", "BWE-ExpansionHOut5Bool", 63710, "BWE-ExpansionHOut5PWMFrequency", 63542, "BWE-ExpansionHOut5PWMDutyCycle", 63543, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionHOut6", "BWE-ExpansionHOut6Bool", 63711, "BWE-ExpansionHOut6PWMFrequency", 63544, "BWE-ExpansionHOut6PWMDutyCycle", 63545, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionHOut7", "BWE-ExpansionHOut7Bool", 63712, "BWE-ExpansionHOut7PWMFrequency", 63734, "BWE-ExpansionHOut7PWMDutyCycle", 63735, ElectricalCharacteristic.PushPull);

            // Expansion I Digital and Instrument Pin Signal Set
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionIOut1", "BWE-ExpansionIOut1Bool", 63713, "BWE-ExpansionIOut1PWMFrequency", 63546, "BWE-ExpansionIOut1PWMDutyCycle", 63547, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionIOut2", "BWE-ExpansionIOut2Bool", 63714, "BWE-ExpansionIOut2PWMFrequency", 63548, "BWE-ExpansionIOut2PWMDutyCycle", 63549, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionIOut3", "BWE-ExpansionIOut3Bool", 63715, "BWE-ExpansionIOut3PWMFrequency", 63550, "BWE-ExpansionIOut3PWMDutyCycle", 63551, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionIOut4", "BWE-ExpansionIOut4Bool", 63716, "BWE-ExpansionIOut4PWMFrequency", 63552, "BWE-ExpansionIOut4PWMDutyCycle", 63553, ElectricalCharacteristic.HighSide);
            AddExpansionDigitalOrInstrumentOutputPin("BWE-ExpansionIOut5", "BWE-ExpansionIOut5Bool", 63717, "BWE-ExpansionIOut5PWMFrequency", 63554, "BWE-ExpansionIOut5PWMDutyCycle", 63555, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin6("BWE-ExpansionIOut6", "BWE-ExpansionIOut6Bool", 63718, "BWE-ExpansionIOut6PWMFrequency", 63556, "BWE-ExpansionIOut6PWMDutyCycle", 63557, ElectricalCharacteristic.HighSide);
            AddDigitalOrInstrumentOutputPin7("BWE-ExpansionIOut7", "BWE-ExpansionIOut7Bool", 63719, "BWE-ExpansionIOut7PWMFrequency", 63736, "BWE-ExpansionIOut7PWMDutyCycle", 63737, ElectricalCharacteristic.PushPull);

        }

        /// <summary>
        /// Builds a one-element list whose representation name equals the pin name and whose type
        /// is always Digital, then passes a new DigitalInputPin to the base's AddInput. The
        /// activation goes only to the pin. This helper does not validate name or identifier, so an
        /// empty name or a repeated identifier is passed through unchanged.
        /// </summary>
        private void AddInputPin(string name, uint identifier, SwitchActivation switchActivation)
        {
            List<SignalRepresentation> signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Digital)
            };
            AddInput(new DigitalInputPin(name, switchActivation, signalRepresentations));
        }

        /// <summary>
        /// Has the same shape as AddInputPin but uses a Potentiometer-typed representation and
        /// takes no activation argument, since PotentiometerInputPin is built from only the name
        /// and the list.
        /// </summary>
        private void AddPotentiometerInputPin(string name, uint identifier) // Used to create Potentiometer Input Pins
        {
            List<SignalRepresentation> signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer)
            };

            AddInput(new PotentiometerInputPin(name, signalRepresentations));
        }

        /// <summary>
        /// Accepts only Digital and Instrument. The chosen type sets the representation type
        /// one-for-one and is also stored on the InformationSignal. The unit defaults to null,
        /// which is what the Digital calls in BuildDatabase end up with; the Instrument calls there
        /// each pass a unit.
        /// </summary>
        private void AddInformationSignal(string name, uint identifier, PossibleSignalType possibleSignalType, Unit unit = null) // Creates informationsignaldefinition 
                                                                                                                                 // and uses the Method in Datamodel
                                                                                                                                 // (AddInput(new InformationSignal))
        {
            // Left unassigned on purpose: each branch below either assigns it or throws, which
            // satisfies definite assignment before the AddInput call.
            List<SignalRepresentation> signalReps;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalReps = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital)
                };
            }
            else if (possibleSignalType == PossibleSignalType.Instrument)
            {
                signalReps = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument)
                };
            }
            else
            {
                // Any other PossibleSignalType, for example Potentiometer or DigitalOrInstrument,
                // stops here before AddInput. A wrong type therefore leaves nothing registered for
                // that call.
                throw new InternalErrorException("Unsupported usage of database function!");
            }

            // The list, the type and the unit (which may be null) go into one InformationSignal,
            // registered with the base.
            AddInput(new InformationSignal(name, possibleSignalType, signalReps, unit));
        }

        /// <summary>
        /// The type is always Instrument, hard-coded both in the representation and in the
        /// DistanceCounter constructor. Unlike AddInformationSignal, there is no branch and nothing
        /// to throw, and the caller must supply the unit.
        /// </summary>
        private void AddDistanceCounter(string name, uint identifier, Unit unit) // creates distancecounter and uses the Method in datamodel AddInput to create it
        {
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument)
            };

            AddInput(new DistanceCounter(name, PossibleSignalType.Instrument, signalReps, unit));
        }

        /// <summary>
        /// Same fixed-Instrument pattern as the distance counter, but it builds a VehicleSpeed
        /// object. BuildDatabase gives it MetresPerHour.
        /// </summary>
        private void AddVehicleSpeed(string name, uint identifier, Unit unit)//Used to create AddVehicleSpeed Input and adds with Method AddInput
        {
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument)
            };

            AddInput(new VehicleSpeed(name, PossibleSignalType.Instrument, signalReps, unit));
        }

        /// <summary>
        /// Same fixed-Instrument pattern again, producing an EngineSpeed object. BuildDatabase
        /// gives it ThousandthOfAnRpm.
        /// </summary>
        private void AddEngineSpeed(string name, uint identifier, Unit unit)// Adds EngineSpeed Input using the Method AddInput
        {
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument)
            };

            AddInput(new EngineSpeed(name, PossibleSignalType.Instrument, signalReps, unit));
        }

        /// <summary>
        /// Follows AddInformationSignal but accepts Digital and Potentiometer instead of Digital
        /// and Instrument, and registers through AddOutput. The ControlSignal is created with no
        /// unit and with its last flag set to false.
        /// </summary>
        private void AddControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType)
        {
            List<SignalRepresentation> signalReps;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalReps = new List<SignalRepresentation>{
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital)
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                signalReps = new List<SignalRepresentation>{
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer)
                };
            }
            else
            {
                // Reached for Instrument, DigitalOrInstrument or any other type. The calls in
                // BuildDatabase pass only Digital or Potentiometer.
                throw new InternalErrorException("Unsupported usage of database function!");
            }

            // The final false is fixed for every control signal this helper creates; callers
            // cannot choose it.
            AddOutput(new ControlSignal(name, possibleSignalType, signalReps, false));
        }

        private void AddMultipleUseControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType)
        {
            List<SignalRepresentation> signalReps;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalReps = new List<SignalRepresentation>{
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital)
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                signalReps = new List<SignalRepresentation>{
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer)
                };
            }
            else
            {
                throw new InternalErrorException("Unsupported usage of database function!");
            }
            AddOutput(new ControlSignal(name, possibleSignalType, signalReps, true));
        }



        /// <summary>
        /// Builds the three representations in the order Digital, PWM frequency, PWM duty cycle,
        /// and wraps them in a plain OutputPin typed DigitalOrInstrument. The pin receives the
        /// chosen characteristic plus a new list holding HighSide and LowSide. The master (Out1 to
        /// Out5) and the bus expansion (Out1 to Out3) use this helper.
        /// </summary>
        private void AddMasterOrBusDigitalOrInstrumentOutputPin(string name, string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
                                                                             string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
                                                                             string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
                                                                             ElectricalCharacteristic electricalCharacteristic)
        {
            // The pin name is used for none of the three entries. For MasterOut1 the pin is
            // BWE-MasterOut1, while its entries use the separate Boolean, PWMFrequency and
            // PWMDutyCycle names and identifiers.
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle)
                };
            // This helper does not check the passed characteristic against the list. BuildDatabase
            // passes HighSide to each call here, which is in the list.
            AddOutput(new OutputPin(name, PossibleSignalType.DigitalOrInstrument, signalReps, electricalCharacteristic, new List<ElectricalCharacteristic>()
            {
                ElectricalCharacteristic.HighSide,
                ElectricalCharacteristic.LowSide
            }));
        }

        // Used to create Expansion Digital-Or-Instrument Output Pin
        private void AddExpansionDigitalOrInstrumentOutputPin(string name, string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
                                                                             string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
                                                                             string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
                                                                             ElectricalCharacteristic electricalCharacteristic)
        {
            // Identical to the master/bus helper except that the allowed list holds only HighSide.
            // So outputs 1 to 5 on each lettered expansion carry a single allowed characteristic.
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle)
                };
            AddOutput(new OutputPin(name, PossibleSignalType.DigitalOrInstrument, signalReps, electricalCharacteristic, new List<ElectricalCharacteristic>()
            {
                ElectricalCharacteristic.HighSide
            }));
        }

        /// <summary>
        /// Builds the same three representations as the other output helpers, but creates an
        /// AnyOutputPin6 and passes no allowed-characteristic list from here. Each Out6 call in
        /// BuildDatabase passes HighSide.
        /// </summary>
        private void AddDigitalOrInstrumentOutputPin6(string name, string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
                                                                             string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
                                                                             string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
                                                                             ElectricalCharacteristic electricalCharacteristic)
        {
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle)
                };
            AddOutput(new AnyOutputPin6(name, PossibleSignalType.DigitalOrInstrument, signalReps, electricalCharacteristic));
        }

        /// <summary>
        /// Like the Out6 helper but creates an AnyOutputPin7. Each Out7 call in BuildDatabase
        /// (master, bus expansion and lettered expansions) passes PushPull, and this file uses that
        /// characteristic nowhere else.
        /// </summary>
        private void AddDigitalOrInstrumentOutputPin7(string name, string digitalSignalRepresentationName, uint digitalSignalRepresentationIdentifier,
                                                                             string analogueFrequencySignalRepresentationName, uint analogueFrequencySignalRepresentationIdentifier,
                                                                             string analogueDutyCycleSignalRepresentationName, uint analogueDutyCycleSignalRepresentationIdentifier,
                                                                             ElectricalCharacteristic electricalCharacteristic)
        {
            List<SignalRepresentation> signalReps = new List<SignalRepresentation>{
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle)
                };
            AddOutput(new AnyOutputPin7(name, PossibleSignalType.DigitalOrInstrument, signalReps, electricalCharacteristic));
        }
    }
}
