/*
 * Builds a tree of numbered scopes that mirrors nested schemas: the top-level schema and, depth
 * first, the schema of every function object beneath it. Each scope takes the next byte number and
 * is stored both in a number-keyed dictionary and in its parent's SubScopes list. All members
 * share a movable CurrentScope cursor. Declaring a scope attaches it under the cursor, and callers
 * move the cursor by a direct jump (SetCurrentSchemaScope), one level down (EnterSchemaScope) or
 * one level up (ExitSchemaScope).
 */
using System;
using System.Collections.Generic;
using Obvavia.LanguageModel;
using Obvavia.Errors.Exceptions;

namespace Obvavia.Ecus
{
    internal class SchemaScopeHandler
    {
        public SchemaScopeHandler(Schema topLevelSchema)
        {
            // Only a schema whose parent is a BodyworkInterfaceConfiguration can be the root; any
            // other schema throws before any state is set.
            if (!(topLevelSchema.Parent is BodyworkInterfaceConfiguration))
            {
                throw new InternalErrorException("Trying to create SchemaScopeHandler with a non-top-level Schema");
            }
            // The root takes number 0 and has neither a parent nor a function object. Nested
            // scopes are then numbered in preorder: top-level function objects A (containing A1)
            // and B give A=1, A1=2, B=3.
            TopScope = new(_currentAvailableScopeEnumNumber, null, topLevelSchema, null);
            _declaredSchemaScopes.Add(_currentAvailableScopeEnumNumber, TopScope);
            _currentAvailableScopeEnumNumber++;
            CurrentScope = TopScope;
            foreach (FunctionObject functionObject in topLevelSchema.FunctionObjects)
            {
                RecursiveDeclareSchemaScope(functionObject);
            }
            // Declaration moves the cursor, so it is put back on the root before the handler is
            // used.
            CurrentScope = TopScope;
        }

        /// <summary>
        /// Declares a scope under CurrentScope, then points CurrentScope at that scope while
        /// recursing so each child attaches to it, and restores the previous cursor after each
        /// child.
        /// </summary>
        private void RecursiveDeclareSchemaScope(FunctionObject functionObject)
        {
            SchemaScope declaredScope = DeclareSchemaScope(functionObject);
            foreach (FunctionObject subFunctionObjet in functionObject.Schema.FunctionObjects)
            {
                SchemaScope enterScope = CurrentScope;
                CurrentScope = declaredScope;
                RecursiveDeclareSchemaScope(subFunctionObjet);
                CurrentScope = enterScope;
            }
        }

        /// <summary>
        /// Attaches a new scope for the function object's schema as a child of CurrentScope and
        /// gives it the next free number. Numbers are bytes, so only 256 distinct ones exist, and a
        /// repeated number makes Dictionary.Add throw.
        /// </summary>
        public SchemaScope DeclareSchemaScope(FunctionObject functionObject) 
        {
            SchemaScope schemaScope = new(_currentAvailableScopeEnumNumber, CurrentScope, functionObject.Schema, functionObject);
            CurrentScope.SubScopes.Add(schemaScope);
            _declaredSchemaScopes.Add(_currentAvailableScopeEnumNumber, schemaScope);
            _currentAvailableScopeEnumNumber++;
            return schemaScope;
        }
        public bool ScopeExists(byte scopeEnumNumber)
        {
            return _declaredSchemaScopes.ContainsKey(scopeEnumNumber);
        }

        /// <summary>
        /// Returns null instead of throwing for an undeclared number.
        /// </summary>
        public SchemaScope? GetScope(byte scopeEnumNumber)
        {
            if (!ScopeExists(scopeEnumNumber))
            {
                return null;
            }
            return _declaredSchemaScopes[scopeEnumNumber];
        }
        /// <summary>
        /// SchemaScope has no equality overload, so this compares references.
        /// </summary>
        public bool CurrentScopeIsTopLevel => TopScope == CurrentScope;
        public SchemaScope CurrentScope { get; private set; } 
        public SchemaScope TopScope { get; }
        /// <summary>
        /// Jumps anywhere in the tree by a linear search for the first declared scope whose schema
        /// Equals the argument. It returns false when that scope is already current and true when
        /// the cursor moved, and it throws when no scope matches.
        /// </summary>
        public bool SetCurrentSchemaScope(Schema schema)
        {
            foreach (KeyValuePair<byte, SchemaScope> pair in _declaredSchemaScopes)
            {
                if (pair.Value.Schema.Equals(schema))
                {
                    if (CurrentScope == pair.Value)
                    {
                        return false;
                    }
                    CurrentScope = pair.Value;
                    return true;
                }
            }
            throw new InternalErrorException("Could not find that the argument schema had a declared scope in the SchemaScopeHandler when setting current schema scope.");
        }

        /// <summary>
        /// Same contract as the schema overload, but it matches on the scope number.
        /// </summary>
        public bool SetCurrentSchemaScope(byte scopeEnumNumber)
        {
            foreach (KeyValuePair<byte, SchemaScope> pair in _declaredSchemaScopes)
            {
                if (pair.Key == scopeEnumNumber)
                {
                    if (CurrentScope == pair.Value)
                    {
                        return false;
                    }
                    CurrentScope = pair.Value;
                    return true;
                }
            }
            throw new InternalErrorException("Could not find that the argument enum number belong to a declared scope in the SchemaScopeHandler when setting current schema scope.");
        }

        /// <summary>
        /// Moves only one level down: the schema must belong to a direct subscope of CurrentScope,
        /// otherwise it throws and the cursor stays where it was.
        /// </summary>
        public void EnterSchemaScope(Schema schema)
        {
            foreach (SchemaScope schemaScope in CurrentScope.SubScopes)
            {
                if (schemaScope.Schema.Equals(schema))
                {
                    CurrentScope = schemaScope;
                    return;
                }
            }
            throw new InternalErrorException("Could not find that the argument schema had a declared subscope in the current schema scope when entering schema scope.");
        }
        public void EnterSchemaScope(byte scopeEnumNumber)
        {
            foreach (SchemaScope schemaScope in CurrentScope.SubScopes)
            {
                if (schemaScope.EnumNumber == scopeEnumNumber)
                {
                    CurrentScope = schemaScope;
                    return;
                }
            }
            throw new InternalErrorException("Could not find that the argument enum number belong to a declared subscope in the current schema scope when entering schema scope.");
        }
        /// <summary>
        /// Throws at the root, because only the root has no AboveScope.
        /// </summary>
        public void ExitSchemaScope()
        {
            CurrentScope = CurrentScope.AboveScope ?? throw new InternalErrorException("Trying to exit schema scope when there is no above scope");
        }
        private byte _currentAvailableScopeEnumNumber = 0;
        private readonly Dictionary<byte, SchemaScope> _declaredSchemaScopes = new();
    }

    /// <summary>
    /// One node of the scope tree, linking up to its parent through AboveScope and down to its
    /// children through SubScopes.
    /// </summary>
    internal class SchemaScope
    {
        public SchemaScope(byte scopeEnumNumber, SchemaScope? aboveScope, Schema schema, FunctionObject? functionObject)
        {
            // The root has neither a parent nor a function object, and every other scope has both;
            // a mixed combination throws, which is what IsTopLevelScope relies on.
            if (aboveScope == null && functionObject!= null)
            {
                throw new InternalErrorException("Trying to create a SchemaScope that is not allowed. Is does not have an AboveScope but has a Function Object");
            }
            if (functionObject == null && aboveScope != null)
            {
                throw new InternalErrorException("Trying to create a SchemaScope that is not allowed. Is does not have a Function Object but has an AboveScope");
            }
            EnumNumber = scopeEnumNumber;
            AboveScope = aboveScope;
            Schema = schema;
            FunctionObject = functionObject;
        }
        public byte EnumNumber { get; }
        public bool IsTopLevelScope => FunctionObject == null;
        public List<SchemaScope> SubScopes { get; } = new();
        public SchemaScope? AboveScope { get; }
        public Schema Schema { get; }
        public FunctionObject? FunctionObject { get; }
    }
}
