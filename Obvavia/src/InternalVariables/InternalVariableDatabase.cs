using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;
using Obvavia.SignalConfig;

namespace Obvavia.InternalVariables
{
    /// <summary>
    /// Holds the internal variables of a BIC: each one has a digital signal identifier, a get-item (an input
    /// named after its signal with "GET") and a set-item (an output named after its signal with "SET").
    /// </summary>
    internal class InternalVariableDatabase : IInternalVariableDatabase, IReadOnlyInternalVariableDatabase
    {
        private readonly SignalIdentifierFactory _cidFactory;
        private Dictionary<InternalVariable, List<IInternalVariableGetSet>> _itemsPerInternalVariable =
            new Dictionary<InternalVariable, List<IInternalVariableGetSet>>();

        public InternalVariableDatabase(SignalIdentifierFactory signalIdentifierFactory)
        {
            _cidFactory = signalIdentifierFactory;
        }

        public IEnumerable<InternalVariable> InternalVariables => _itemsPerInternalVariable.Keys;

        public IReadOnlyDictionary<InternalVariable, IEnumerable<IInternalVariableGetSet>> ItemsPerInternalVariable =>
            _itemsPerInternalVariable.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.AsEnumerable());

        public IEnumerable<Input> InternalVariableGetItem => _itemsPerInternalVariable.Values.SelectMany(items => items.OfType<InternalVariableGetSignal>());

        public IEnumerable<Output> InternalVariableSetItem => _itemsPerInternalVariable.Values.SelectMany(items => items.OfType<InternalVariableSetSignal>());

        public Tuple<int, int> GetDigitalIdentifierSpace() => _cidFactory.GetDigitalIdentifierSpace();

        /// <summary>
        /// Adds an internal variable with a new digital signal identifier, or with its own one if it has one
        /// (a variable read from a project has the free identifier that its saved signal name names).
        /// </summary>
        public void AddInternalVariable(InternalVariable internalVariable)
        {
            if (_itemsPerInternalVariable.ContainsKey(internalVariable))
            {
                return;
            }

            ushort cid;
            var ownCid = internalVariable.Cid ?? FreeIdentifierOfSignalName(internalVariable.SignalName);
            if (ownCid.HasValue)
            {
                cid = ownCid.Value;
                _cidFactory.AllocateIdentifier(cid);
            }
            else
            {
                cid = _cidFactory.AllocateDigitalIdentifier();
            }

            AddWithIdentifier(internalVariable, cid);
        }

        /// <summary>
        /// Adds an internal variable found in a BIC program, with the identifier it has there. The flag tells
        /// whether its get-item (true) or its set-item (false) was declared last in the program.
        /// </summary>
        public void AddInternalVariable(InternalVariable internalVariable, ushort cid, bool foundAtGetItem)
        {
            if (_itemsPerInternalVariable.Keys.Any(v => v.Cid == cid))
            {
                return;
            }

            _cidFactory.AllocateIdentifier(cid);
            AddWithIdentifier(internalVariable, cid);
        }

        private ushort? FreeIdentifierOfSignalName(string signalName)
        {
            var space = GetDigitalIdentifierSpace();
            return Enumerable.Range(space.Item1, space.Item2 - space.Item1 + 1).Select(id => (ushort?)id).FirstOrDefault(
                id => _cidFactory.GetSignalNameForIdentifier(id.Value) == signalName && !_cidFactory.IsIdentifierAllocated(id.Value));
        }

        private void AddWithIdentifier(InternalVariable internalVariable, ushort cid)
        {
            internalVariable.Cid = cid;
            internalVariable.SignalName = _cidFactory.GetSignalNameForIdentifier(cid);
            if (string.IsNullOrEmpty(internalVariable.PresentationName))
            {
                internalVariable.PresentationName = CreateUniqueVersionOfPresentationName(internalVariable, internalVariable.SignalName);
            }

            internalVariable.VariableItems.Clear();
            internalVariable.VariableItems.Add(new InternalVariableGetSignal(internalVariable.SignalName + "GET", cid, internalVariable));
            internalVariable.VariableItems.Add(new InternalVariableSetSignal(internalVariable.SignalName + "SET", cid, internalVariable));
            _itemsPerInternalVariable.Add(internalVariable, internalVariable.VariableItems.ToList());
        }

        public void RemoveInternalVariable(InternalVariable internalVariable)
        {
            if (_itemsPerInternalVariable.Remove(internalVariable) && internalVariable.Cid.HasValue)
            {
                _cidFactory.DeallocateIdentifier(internalVariable.Cid.Value);
            }
        }

        public void LoadFrom(IEnumerable<InternalVariable> other)
        {
            foreach (var internalVariable in InternalVariables.ToList())
            {
                RemoveInternalVariable(internalVariable);
            }

            foreach (var internalVariable in other)
            {
                AddInternalVariable(internalVariable);
            }
        }

        /// <summary>
        /// Adds the incoming internal variables with new signal identifiers and returns, per incoming signal
        /// name, the signal name it got here.
        /// </summary>
        public IReadOnlyDictionary<string, string> MergeInternalVariableDatabase(IEnumerable<InternalVariable> incomingInternalVariables)
        {
            var newSignalNames = new Dictionary<string, string>();
            foreach (var incoming in incomingInternalVariables.ToList())
            {
                var internalVariable = new InternalVariable(incoming.PresentationName);
                internalVariable.PresentationName = CreateUniqueVersionOfPresentationName(internalVariable, incoming.PresentationName);
                AddInternalVariable(internalVariable);
                if (incoming.SignalName != null)
                {
                    newSignalNames[incoming.SignalName] = internalVariable.SignalName;
                }
            }

            return newSignalNames;
        }

        public IReadOnlyInternalVariableDatabase AsReadonly() => this;

        public IReadOnlyInternalVariableDatabase InternalVariableDatabaseAsShallowReadonlyCopy()
        {
            return new InternalVariableDatabase(_cidFactory)
            {
                _itemsPerInternalVariable = new Dictionary<InternalVariable, List<IInternalVariableGetSet>>(_itemsPerInternalVariable)
            };
        }

        public bool CheckIfPresentationNameAreTaken(string newPresentationName)
        {
            return InternalVariables.Any(v => v.PresentationName == newPresentationName);
        }

        /// <summary>
        /// Gives the name if no other internal variable has it, else the name with the lowest free number added.
        /// </summary>
        public string CreateUniqueVersionOfPresentationName(InternalVariable internalVariable, string newPresentationName)
        {
            bool IsTaken(string name) => InternalVariables.Any(v => v != internalVariable && v.PresentationName == name);

            var uniqueName = newPresentationName;
            for (var number = 1; IsTaken(uniqueName); number++)
            {
                uniqueName = $"{newPresentationName}{number}";
            }

            return uniqueName;
        }

        public InternalVariable UpdateInternalVariablePresentationName(InternalVariable internalVariable, string newPresentationName)
        {
            internalVariable.PresentationName = newPresentationName;
            return internalVariable;
        }
    }
}
