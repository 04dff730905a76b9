/*
 * Holds an ECU's catalogue of inputs and outputs, which derived classes fill through the protected
 * add methods. Each add rejects a name already present in the same list. It also records, in a
 * shared identifier map, which analogue PWM signal identifiers carry frequency and which carry
 * duty cycle. The explicit IEcuDatabase members expose the same lists as interface-typed arrays.
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel;

namespace Obvavia.Database
{
    internal abstract class EcuDatabase : IEcuDatabase
    {
        private readonly List<Input> _inputs = new List<Input>();
        private readonly List<Output> _outputs = new List<Output>();
        /// <summary>
        /// Keyed by signal representation identifier; a later add with the same identifier
        /// overwrites the earlier usage.
        /// </summary>
        private readonly Dictionary<uint, ConnectorUsage> _usagesForIdentifiers = new Dictionary<uint, ConnectorUsage>();

        /// <summary>
        /// Cast plus ToArray builds a fresh array on every call, so callers cannot alter the
        /// backing list through it.
        /// </summary>
        IInput[] IEcuDatabase.GetAllInputs() => this.GetAllInputs().Cast<IInput>().ToArray(); 
        IOutput[] IEcuDatabase.GetAllOutputs() => this.GetAllOutputs().Cast<IOutput>().ToArray();
        IEcuLanguageVersion IEcuDatabase.CreateEcuLanguageVersion(System.Version ecuLanguageVersion) => this.CreateEcuLanguageVersion(ecuLanguageVersion);
        public abstract EcuLanguageVersion CreateEcuLanguageVersion(System.Version ecuLanguageVersion);

        public abstract void BuildDatabase(BicLanguageVersion languageVersion);
        
        /// <summary>
        /// Returns the backing list itself, so items added later show up in an enumerable obtained
        /// earlier.
        /// </summary>
        public IEnumerable<Input> GetAllInputs() => _inputs;
        public IEnumerable<Output> GetAllOutputs() => _outputs;

        /// <summary>
        /// Each access wraps the live dictionary in a new read-only view rather than copying it, so
        /// later additions appear in views already handed out.
        /// </summary>
        public IReadOnlyDictionary<uint, ConnectorUsage> UsagesForIdentifiers
            => new System.Collections.ObjectModel.ReadOnlyDictionary<uint, ConnectorUsage>(_usagesForIdentifiers);

        protected void AddInput(Input inputToAdd)
        {
            // Uses a linear scan with default string equality, which is case-sensitive: "Ignition"
            // and "ignition" are both accepted.
            if (_inputs.Select(input => input.Name).Contains(inputToAdd.Name))
            {
                throw new EcuDatabaseException($"Trying to add duplicate input for {inputToAdd.Name}. Input names must be unique!");
            }

            // Runs only after the duplicate check, so a rejected input leaves the identifier map
            // untouched.
            FindUsagesForIdentifiers(inputToAdd);
            _inputs.Add(inputToAdd);
        }

        protected void AddOutput(Output outputToAdd)
        {
            // Uniqueness is checked only among outputs; an output may share a name with an input.
            if (_outputs.Select(output => output.Name).Contains(outputToAdd.Name))
            {
                throw new EcuDatabaseException($"Trying to add duplicate output for {outputToAdd.Name}. Output names must be unique!");
            }

            FindUsagesForIdentifiers(outputToAdd);
            _outputs.Add(outputToAdd);
        }

        private void FindUsagesForIdentifiers(InputOutput inputOutput)
        {
            var signalRepresentations = inputOutput.AllSignalRepresentations;

            // Only the first representation of each PWM type is used; any later ones of the same
            // type are ignored.
            var analoguePwmFrequency = signalRepresentations.FirstOrDefault(signalRepresentation => signalRepresentation.Type == SignalRepresentationType.AnaloguePwmFrequency);
            var analoguePwmDutyCycle = signalRepresentations.FirstOrDefault(signalRepresentation => signalRepresentation.Type == SignalRepresentationType.AnaloguePwmDutyCycle);

            if (analoguePwmFrequency != null)
            {
                _usagesForIdentifiers[analoguePwmFrequency.Identifier] = ConnectorUsage.Frequency;
            }

            if (analoguePwmDutyCycle != null)
            {
                // Runs after the frequency step, so if both representations share an identifier,
                // e.g. 12, the entry for 12 ends as DutyCycle.
                _usagesForIdentifiers[analoguePwmDutyCycle.Identifier] = ConnectorUsage.DutyCycle;
            }
        }
    }
}
