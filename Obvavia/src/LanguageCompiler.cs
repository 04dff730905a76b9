/*
 * Base for compilers that turn a bodywork interface configuration into program bytes. Subclasses
 * store a trace callback and send progress text through Trace, which does nothing when no callback
 * is set. They also count LanguageItem visits in VisitedItems to detect loops while walking the
 * configuration.
 */
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.LanguageModel;

namespace Obvavia
{
    internal abstract class LanguageCompiler
    {
        private TraceCallback _traceCallback;

        public abstract IEnumerable<byte> Compile(TraceCallback traceCallback, BodyworkInterfaceConfiguration bodyworkInterfaceConfiguration, Database.Database database = null);

        protected void SetTraceCallback(TraceCallback traceCallback)
        {
            this._traceCallback = traceCallback;
        }

        protected void Trace(string trace)
        {
            this._traceCallback?.Invoke(trace);
        }

        /// <summary>
        /// Visit count per item, keyed by the item itself.
        /// </summary>
        protected readonly Dictionary<LanguageItem, uint> VisitedItems = new Dictionary<LanguageItem, uint>();

        protected void SetIsVisited(LanguageItem item, bool allowMultipleVisits)
        {
            // Throws on a repeat visit unless multiple visits are allowed; otherwise the entry is
            // removed and re-added one higher, so a second allowed visit stores 2.
            uint visits = 0;
            if (this.VisitedItems.ContainsKey(item))
            {
                if (!allowMultipleVisits)
                {
                    throw new Errors.Exceptions.InternalErrorException("Loop found when compiling BIC program! " +
                                                                          $"Encountered item: {item.Name} twice.");
                }
                visits = VisitedItems[item];
                this.VisitedItems.Remove(item);
            }

            visits++;
            this.VisitedItems.Add(item, visits);
        }

        protected bool IsVisited(LanguageItem item)
        {
            return this.VisitedItems.ContainsKey(item);
        }

        protected uint GetNumberOfVisits(LanguageItem item)
        {
            // Returns 0 for items never visited.
            uint visits = 0;
            if (this.VisitedItems.ContainsKey(item))
            {
                visits = VisitedItems[item];
            }

            return visits;
        }
    }
}
