/*
 * Wraps a parsed condition under a name and caches its result for a short time. A new evaluation
 * runs only when more than 100 ticks of Environment.TickCount have passed since the last one;
 * otherwise the previous result is returned.
 */
using System;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.Infrastructure.Conditions;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class StoredCondition : Condition
    {
        private readonly string _name;
        /// <summary>
        /// A static lock, so one lock is shared by every StoredCondition instance and their cache
        /// checks and evaluations run one at a time.
        /// </summary>
        private static readonly object MutexActive = new object();
        private bool _returnValue;
        private UInt64 _lastTimeEval;
        private const UInt64 BestBefore = 100;

        public StoredCondition(string name, IPLC plc, ILogHandler logHandler) : base(plc, logHandler)
        {
            _name = name;
            _returnValue = false;
            // Backdates the last evaluation time past the cache window, so the first Evaluate call
            // recomputes instead of returning the initial false. At tick 5000 this stores 4899,
            // and a call at tick 5000 sees an age of 101.
            _lastTimeEval = (UInt64) Environment.TickCount - BestBefore - 1;
        }

        public override bool Evaluate()
        {
            UInt64 timeNow = 0;
            lock (MutexActive)
            {
                timeNow = (UInt64) Environment.TickCount;
                // A current tick lower than the stored one is treated as too old, which forces a
                // re-evaluation.
                if (timeNow < _lastTimeEval)
                {
                    // Tick count has wrapped; force a new evaluation
                    timeNow = BestBefore + 1;
                }
                else
                {
                    timeNow -= _lastTimeEval;
                }
            }

            // If base.Evaluate throws, the exception propagates. The cached value and its time
            // then stay as they were.
            if (timeNow > BestBefore)
            {
                lock (MutexActive)
                {
                    _returnValue = base.Evaluate();
                    _lastTimeEval = (UInt64) Environment.TickCount;
                }
            }

            return _returnValue;
        }

        public string GetName()
        {
            return _name;
        }
    }
}
