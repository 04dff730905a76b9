/*
 * Builds condition trees in memory for the condition tests. TestPlc is a node with a type string,
 * ordered children and a list of named attributes, and TestGdt wraps each attribute's text with
 * typed conversions. The static helpers Op, Var, Const and Cond produce the node shapes the
 * condition framework reads, so a tree such as Cond(Op("gt", Var(...), Const(...))) needs no
 * configuration data.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ConditionFramework.Tests
{
    // Test-only configuration nodes: the resource framework that builds IPLC trees from data is not in this test.
    internal class TestGdt : IGDT
    {
        private readonly string _value;
        public TestGdt(string value) { _value = value; }
        /// <summary>
        /// Each conversion returns null instead of throwing when the text does not parse.
        /// </summary>
        public long? ToLong() => long.TryParse(_value, out var v) ? v : (long?)null;
        /// <summary>
        /// Invariant culture makes "2.5" read as two and a half whatever the machine's locale.
        /// </summary>
        public double? ToDouble() => double.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;
        public bool? ToBool() => bool.TryParse(_value, out var v) ? v : (bool?)null;
        public override string ToString() => _value;
    }

    internal class TestPlc : IPLC
    {
        /// <summary>
        /// A list of pairs keeps the order of addition and allows one name to appear more than
        /// once; GetAttributes returns all matches.
        /// </summary>
        private readonly List<KeyValuePair<string, IGDT>> _attributes = new List<KeyValuePair<string, IGDT>>();

        public TestPlc(string type, params IPLC[] children) { Type = type; Children = children.ToList(); }

        public string Type { get; }
        public List<IPLC> Children { get; }
        public List<IGDT> Attributes => _attributes.Select(a => a.Value).ToList();
        /// <summary>
        /// For a missing name, FirstOrDefault yields a default pair whose Value is null, so an
        /// absent attribute reads as null.
        /// </summary>
        public IGDT GetAttribute(string name) => _attributes.FirstOrDefault(a => a.Key == name).Value;
        public List<IGDT> GetAttributes(string name) => _attributes.Where(a => a.Key == name).Select(a => a.Value).ToList();
        public bool HasAttribute(string name) => _attributes.Any(a => a.Key == name);

        /// <summary>
        /// Adds to the list without replacing an existing entry, and returns this so calls chain.
        /// </summary>
        public TestPlc With(string name, string value) { _attributes.Add(new KeyValuePair<string, IGDT>(name, new TestGdt(value))); return this; }

        // Condition tree nodes as the condition framework reads them
        public static TestPlc Op(string op, params IPLC[] children) => new TestPlc(op, children);
        /// <summary>
        /// variabletype is the key the factory uses to find the registered suppliers.
        /// </summary>
        public static TestPlc Var(string name, string type, string dataType) =>
            new TestPlc("variable").With("name", name).With("variabletype", type).With("datatype", dataType);
        public static TestPlc Const(string value, string dataType) => new TestPlc("constant").With("value", value).With("datatype", dataType);
        /// <summary>
        /// Every test passes this root to CreateCondition or RegisterGlobalCondition.
        /// </summary>
        public static TestPlc Cond(params IPLC[] children) => new TestPlc("Condition", children);
    }
}
