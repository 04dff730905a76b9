/*
 * Wraps a parsed language version together with the operators that version offers, and lets
 * callers compare it directly with a System.Version. Equality, hashing and ordering all rest on
 * the parsed Version alone, so two instances with the same version but different operator lists
 * are equal. The interface members expose the version as text and the operators as an array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvavia.Database
{
    internal class BicLanguageVersion : IBicLanguageVersion
    {
        string IBicLanguageVersion.LanguageVersion => this.LanguageVersion.ToString();
        LanguageModel.IOperator[] IBicLanguageVersion.GetAvailableOperators()
        {
            // A new array is built on each call.
            return this.AvailableOperators.Cast<LanguageModel.IOperator>().ToArray();
        }
        
        public Version LanguageVersion { get; }

        
        public BicLanguageVersion(string bicLanguageVersion, IEnumerable<LanguageModel.Operator> availableOperators)
        {
            // Version.Parse throws for null or malformed text or for fewer than two parts. "1.2"
            // and "1.2.0" parse to versions that are not equal, because an absent build number
            // differs from zero.
            this.LanguageVersion = Version.Parse(bicLanguageVersion);
            // The sequence is kept as given, not copied, so a lazy query is re-run on each
            // enumeration.
            this.AvailableOperators = availableOperators;
        }


        public IEnumerable<LanguageModel.Operator> AvailableOperators { get; }


        public override string ToString()
        {
            return this.LanguageVersion.ToString();
        }

        public bool Equals(Version obj)
        {
            return this.LanguageVersion.Equals(obj);
        }

        public static bool operator ==(BicLanguageVersion v1, Version v2)
        {
            // A null wrapper equals only a null Version; otherwise the comparison goes through
            // Equals(Version).
            if (ReferenceEquals(v1, null))
            {
                return ReferenceEquals(v2, null);
            }

            return v1.Equals(v2);
        }

        public static bool operator !=(BicLanguageVersion v1, Version v2)
        {
            return !(v1 == v2);
        }

        public static bool operator <(BicLanguageVersion v1, Version v2)
        {
            if (ReferenceEquals(v1, null))
            {
                throw new ArgumentNullException(nameof(v1));
            }

            // Ordering compares each component numerically, so "1.2" < new Version(1, 10) is true
            // because 2 < 10.
            return v1.LanguageVersion.CompareTo(v2) < 0;
        }

        public static bool operator <=(BicLanguageVersion v1, Version v2)
        {
            if (ReferenceEquals(v1, null))
            {
                throw new ArgumentNullException(nameof(v1));
            }

            return v1.LanguageVersion.CompareTo(v2) <= 0;
        }

        public static bool operator >(BicLanguageVersion v1, Version v2)
        {
            // Both this operator and >= swap the operands and reuse System.Version's own
            // comparison operators.
            return v2 < v1.LanguageVersion;
        }

        public static bool operator >=(BicLanguageVersion v1, Version v2)
        {
            return v2 <= v1.LanguageVersion;
        }

        protected bool Equals(BicLanguageVersion other)
        {
            return this.LanguageVersion.Equals(other.LanguageVersion);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact runtime type must match, so a plain Version never equals this through
            // Equals(object), even where == with that Version is true.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((BicLanguageVersion) obj);
        }

        public override int GetHashCode()
        {
            return this.LanguageVersion.GetHashCode();
        }
    }
}
