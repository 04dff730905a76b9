/*
 * Every schema element gets a fresh id, an optional parent and its own error list; the
 * AddXxxLanguageError helpers turn an enum code into a BicLanguageError and pass it through
 * AddError, which drops duplicates. Identity comparison goes by UniqueId alone, so a replica made
 * for another schema is not equal to its template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Errors;

namespace Obvavia.Graph
{
    /// <summary>
    /// Base of the graph elements: an unique id, a parent and the language errors found on the element.
    /// </summary>
    /// <typeparam name="TParentType">The parent type.</typeparam>
    internal abstract class GraphBase<TParentType> : IGraphBase<TParentType>, IErrorInformation
        where TParentType : class
    {
        private readonly List<BicLanguageError> _errors = new List<BicLanguageError>();

        public Guid UniqueId { get; } = Guid.NewGuid();

        public bool HasParent => Parent != null;

        public TParentType Parent { get; protected set; }

        public virtual bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// Returns a copy, so callers cannot change the stored list.
        /// </summary>
        public virtual BicLanguageError[] LanguageErrors => _errors.ToArray();

        IBicLanguageError[] IErrorInformation.Errors => LanguageErrors.Cast<IBicLanguageError>().ToArray();

        protected GraphBase(TParentType parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Contains uses BicLanguageError's value equality on type, code and message, so a check
        /// that reports the same error twice, as DistanceCounter can over several connectors,
        /// leaves one entry.
        /// </summary>
        public void AddError(BicLanguageError error)
        {
            if (!_errors.Contains(error))
            {
                _errors.Add(error);
            }
        }

        public void AddCommonLanguageError(CommonBicLanguageErrorCodes errorCode, string message)
        {
            AddError(new BicLanguageError(LanguageErrorType.CommonBicLanguage, (uint)errorCode, message));
        }

        /// <summary>
        /// The Bci1, Bci2 and Bci3 helpers all store LanguageErrorType.EcuSpecific, so only the
        /// numeric code and message tell their errors apart.
        /// </summary>
        public void AddBci1LanguageError(Bci1SpecificLanguageErrorCodes errorCode, string message)
        {
            AddError(new BicLanguageError(LanguageErrorType.EcuSpecific, (uint)errorCode, message));
        }

        public void AddBci2LanguageError(Bci2SpecificLanguageErrorCodes errorCode, string message)
        {
            AddError(new BicLanguageError(LanguageErrorType.EcuSpecific, (uint)errorCode, message));
        }

        public void AddBci3LanguageError(Bci3SpecificLanguageErrorCodes errorCode, string message)
        {
            AddError(new BicLanguageError(LanguageErrorType.EcuSpecific, (uint)errorCode, message));
        }

        public virtual void ClearErrors()
        {
            _errors.Clear();
        }

        public bool Equals(IGraphBase<TParentType> other)
        {
            return other != null && other.UniqueId == UniqueId;
        }
    }
}
