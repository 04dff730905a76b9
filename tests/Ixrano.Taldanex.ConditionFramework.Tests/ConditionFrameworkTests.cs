/*
 * Exercises the condition framework through its process-wide ConditionFactory. Each test registers
 * an in-memory Supplier under a variable type, builds a condition tree with the TestPlc helpers,
 * and then checks what Evaluate, the global-condition registry or the subscription handler
 * reports. Supplier.Set changes the value a live condition reads on its next evaluation, so tests
 * can flip inputs partway through. Listener records every change callback in a queue, and the
 * polling WaitFor helper inspects that queue. Because the factory is shared, each test registers
 * its suppliers under its own type name, so one test's registrations do not feed another's
 * conditions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixrano.Taldanex.ConditionFramework.Exceptions;
using Ixrano.Taldanex.Infrastructure.Conditions;
using Xunit;
using static Ixrano.Taldanex.ConditionFramework.Tests.TestPlc;

namespace Ixrano.Taldanex.ConditionFramework.Tests
{
    /// <summary>
    /// Value is volatile so that a write on the test thread is visible to readers on other threads,
    /// such as the subscription handler, whose callbacks arrive asynchronously.
    /// </summary>
    internal class Variable : IVariable
    {
        public volatile string Value;
        public string GetValue() => Value;
    }

    internal class Supplier : IVariableSupplier
    {
        public readonly ConcurrentDictionary<string, Variable> Variables = new ConcurrentDictionary<string, Variable>();
        /// <summary>
        /// GetOrAdd creates the Variable on the first Set, and later Sets overwrite that same
        /// object, so any reference already handed out by GetVariable sees the new value; returning
        /// this lets calls chain.
        /// </summary>
        public Supplier Set(string name, string value) { Variables.GetOrAdd(name, _ => new Variable()).Value = value; return this; }
        /// <summary>
        /// An unknown name gives null; the type argument is ignored because each test registers a
        /// separate supplier per type.
        /// </summary>
        public IVariable GetVariable(string type, string name) => Variables.TryGetValue(name, out var v) ? v : null;
    }

    internal class Listener : IConditionListener
    {
        /// <summary>
        /// Each callback enqueues (newResult, successful) in arrival order, and the test thread can
        /// read the queue while callbacks are still adding to it.
        /// </summary>
        public readonly ConcurrentQueue<(bool, bool)> Calls = new ConcurrentQueue<(bool, bool)>();
        public void OnConditionChanged(bool newResult, bool successful) => Calls.Enqueue((newResult, successful));
    }

    // One class: ConditionFactory and the subscription handler are process-wide singletons.
    public class ConditionFrameworkTests
    {
        private static readonly ConditionFactory Factory = ConditionFactory.Instance;

        /// <summary>
        /// The factory can hold several suppliers for one type, as the supplier test shows by
        /// registering two under "Sup".
        /// </summary>
        private static Supplier Register(string type)
        {
            var supplier = new Supplier();
            Factory.RegisterVariableSupplier(type, supplier);
            return supplier;
        }

        [Theory]
        [InlineData("eq", "int", "5", "5", true)]
        [InlineData("neq", "int", "5", "5", false)]
        [InlineData("lt", "int", "4", "5", true)]
        [InlineData("gt", "int", "4", "5", false)]
        [InlineData("leq", "float", "2.5", "2.5", true)]
        [InlineData("geq", "float", "2.25", "2.5", false)]
        [InlineData("eq", "string", "abc", "abc", true)]
        [InlineData("lt", "string", "abc", "abd", true)]
        public void RelationalOperator_ComparesVariableWithConstant(string op, string dataType, string variable, string constant, bool expected)
        {
            // The type name joins the operator, data type and variable value, so each data row
            // gets its own supplier in the shared factory; for example, the row lt/int/4 registers
            // "Rellint4".
            Register("Rel" + op + dataType + variable).Set("v", variable);
            // The root Condition node has one operator child, whose two children are the variable
            // and the constant, both declared with the same data type.
            var condition = Factory.CreateCondition(Cond(Op(op, Var("v", "Rel" + op + dataType + variable, dataType), Const(constant, dataType))));
            Assert.Equal(expected, condition.Evaluate());
        }

        [Fact]
        public void LogicalOperators_CombineBoolVariablesConstantsAndRelations()
        {
            // Values are stored as text; "True" is the form the bool variable is read from.
            Register("Logic").Set("on", "True").Set("speed", "30");
            // (on and not(false)) and (speed gt 20 or false)
            var plc = Cond(Op("and",
                Op("and", Var("on", "Logic", "bool"), Op("not", Const("false", "bool"))),
                Op("or", Op("gt", Var("speed", "Logic", "int"), Const("20", "int")), Const("false", "bool"))));
            var condition = Factory.CreateCondition(plc);
            Assert.True(condition.Evaluate());
            Assert.Equal("Condition int speed Logic", condition.Name); // named after its last variable
            // The expected text shows the rendering: binary operators appear infix in parentheses,
            // not follows its operand ("Falsenot"), each variable appears as
            // name:type:datatype(value), and the overall result is appended.
            Assert.Equal("((on:Logic:bool(True) and Falsenot) and ((speed:Logic:int(30) > 20) or False)) result=(true)",
                condition.GetConditionAsString());

            // Single-node trees also form complete conditions: a not over a variable, a bare
            // constant and a bare variable.
            Assert.False(Factory.CreateCondition(Cond(Op("not", Var("on", "Logic", "bool")))).Evaluate());
            Assert.True(Factory.CreateCondition(Cond(Const("true", "bool"))).Evaluate());
            Assert.True(Factory.CreateCondition(Cond(Var("on", "Logic", "bool"))).Evaluate());
        }

        [Fact]
        public void VariableSuppliers_RegisterAndUnregister_UnknownVariableIsNotEvaluated()
        {
            var first = Register("Sup").Set("a", "1");
            // a exists only in first and b only in second, so the lt comparison resolves one
            // variable from each supplier of the same type.
            var second = Register("Sup").Set("b", "2");
            Assert.Contains(first, Factory.GetVariableSuppliers("Sup"));
            var condition = Factory.CreateCondition(Cond(Op("lt", Var("a", "Sup", "int"), Var("b", "Sup", "int"))));
            Assert.True(condition.Evaluate());

            // Unregistering by instance leaves first in place; the existing condition can no
            // longer resolve b, and Evaluate throws instead of returning false.
            Factory.UnregisterVariableSupplier("Sup", second);
            Assert.Equal(new List<IVariableSupplier> { first }, Factory.GetVariableSuppliers("Sup"));
            Assert.Throws<ConditionNotEvaluatedException>(() => condition.Evaluate());

            // The overload without a supplier removes every supplier for the type, so afterwards
            // even a cannot be resolved.
            Factory.UnregisterVariableSupplier("Sup");
            Assert.Empty(Factory.GetVariableSuppliers("Sup"));
            Assert.Throws<ConditionNotEvaluatedException>(() => Factory.CreateCondition(Cond(Var("a", "Sup", "bool"))).Evaluate());
        }

        [Fact]
        public void MismatchedTypesAreNotEvaluated_AndUnknownDataTypeIsNotParsed()
        {
            Register("Mix").Set("n", "5");
            // An int variable compared with a string constant is still created, but evaluating it
            // throws.
            var condition = Factory.CreateCondition(Cond(Op("eq", Var("n", "Mix", "int"), Const("5", "string"))));
            Assert.Throws<ConditionNotEvaluatedException>(() => condition.Evaluate());
            // The test expects "double" to be rejected while the tree is parsed, at
            // CreateCondition rather than at Evaluate; ThrowsAny accepts any exception type.
            Assert.ThrowsAny<Exception>(() => Factory.CreateCondition(Cond(Op("eq", Var("n", "Mix", "double"), Const("5", "int")))));
        }

        [Fact]
        public void GlobalConditions_RegisterLookUpUnregister_AndCacheFor100Ms()
        {
            var supplier = Register("Glob").Set("x", "True");
            var plc = Cond(Var("x", "Glob", "bool"));
            Assert.True(Factory.RegisterGlobalCondition("Variant", "V1", plc));
            // A second registration with the same group and name returns false and leaves the
            // first in place.
            Assert.False(Factory.RegisterGlobalCondition("Variant", "V1", plc));
            Assert.Null(Factory.GetGlobalCondition("Variant", "unknown"));
            // A whitespace name gives null, just like an unknown one.
            Assert.Null(Factory.GetGlobalCondition("Variant", " "));

            var condition = Factory.GetGlobalCondition("Variant", "V1");
            Assert.True(condition.Evaluate());
            supplier.Set("x", "False");
            // This call falls inside the cache window, so it returns the earlier true even though
            // x is now False.
            Assert.True(condition.Evaluate()); // still the cached value
            // 250 ms is well past the 100 ms cache named by the test, so the next Evaluate reads
            // the variable again.
            Thread.Sleep(250);
            Assert.False(condition.Evaluate());

            // Unregistering returns true once and false on a repeat; after that, lookup gives
            // null.
            Assert.True(Factory.UnregisterGlobalCondition("Variant", "V1"));
            Assert.False(Factory.UnregisterGlobalCondition("Variant", "V1"));
            Assert.Null(Factory.GetGlobalCondition("Variant", "V1"));
        }

        private static bool WaitFor(Func<bool> check)
        {
            // Polls check up to 50 times with 50 ms sleeps, about 2.5 s in all.
            for (var i = 0; i < 50 && !check(); i++) Thread.Sleep(50);
            // The final check means a condition that becomes true during the last sleep still
            // passes.
            return check();
        }

        [Fact]
        public void Subscription_TellsListenerOfChanges_UntilUnsubscribed()
        {
            var supplier = Register("Sub").Set("door", "True");
            var condition = Factory.CreateCondition(Cond(Var("door", "Sub", "bool")));
            var listener = new Listener();
            var handler = Factory.GetSubscriptionHandler();

            // Registering makes the handler report the current value once, as (true, true); the
            // following 300 ms wait shows no repeat while the door value stays the same.
            handler.RegisterPrenumeration(condition, listener);
            Assert.True(WaitFor(() => listener.Calls.Count == 1));
            Thread.Sleep(300);
            Assert.Equal(new[] { (true, true) }, listener.Calls.ToArray()); // no news while the value stays

            supplier.Set("door", "False");
            Assert.True(WaitFor(() => listener.Calls.Count == 2));
            Assert.Equal((false, true), listener.Calls.ToArray()[1]);

            // After unsubscribing, the wait lets any callback already under way arrive before the
            // count is taken; after that, a value change adds no call.
            handler.UnregisterPrenumeration(condition, listener);
            Thread.Sleep(300);
            var count = listener.Calls.Count;
            supplier.Set("door", "True");
            Thread.Sleep(400);
            Assert.Equal(count, listener.Calls.Count);
        }

        [Fact]
        public void Subscription_AfterFailedEvaluation_TellsListenerOfValidFalseAgain()
        {
            var supplier = Register("Rec").Set("door", "False");
            var condition = Factory.CreateCondition(Cond(Var("door", "Rec", "bool")));
            var listener = new Listener();
            var handler = Factory.GetSubscriptionHandler();

            handler.RegisterPrenumeration(condition, listener);
            Assert.True(WaitFor(() => listener.Calls.Count == 1));
            // A value that is not a bool makes evaluation fail, which the listener hears as
            // (false, false).
            supplier.Set("door", "unreadable");
            Assert.True(WaitFor(() => listener.Calls.Contains((false, false))));
            // Restoring False is reported again as (false, true), although the result value is the
            // same false that was last reported as valid.
            supplier.Set("door", "False");
            // [^1] is the latest call in the queue.
            Assert.True(WaitFor(() => listener.Calls.ToArray()[^1] == (false, true)));
            handler.UnregisterPrenumeration(condition, listener);
        }
    }
}
