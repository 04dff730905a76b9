/*
 * Polls subscribed conditions and tells their listeners when a result changes or an evaluation
 * fails. The first listener added for a condition starts a long-running task that evaluates the
 * condition, sleeps 100 ms and then notifies. The task is cancelled when the last listener for
 * that condition is removed. The subscriber sets, the last result per condition and the
 * cancellation sources are all shared under _lockObject. Listener callbacks run on the polling
 * task, outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Ixrano.Taldanex.Infrastructure.Conditions;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class SubscriptionHandler : ISubscriptionHandler
    {
        /// <summary>
        /// Single shared instance returned by Instance. The constructor is private, so no other
        /// instance can be created.
        /// </summary>
        private static SubscriptionHandler _instance = null;
        private readonly object _lockObject = new object();
        
        private readonly Dictionary<ICondition, ISet<IConditionListener>> _subscribedConditions = 
            new Dictionary<ICondition, ISet<IConditionListener>>();
        
        /// <summary>
        /// Last successful result for each condition. An entry is missing after a failed evaluation
        /// or a new subscription, and the next successful result then counts as a change.
        /// </summary>
        private readonly Dictionary<ICondition, bool> _conditionsPreviousAnswer = 
            new Dictionary<ICondition, bool>();
        
        private readonly Dictionary<ICondition, CancellationTokenSource> _cancellationTokens = 
            new Dictionary<ICondition, CancellationTokenSource>();

        private SubscriptionHandler()
        {

        }

        /// <summary>
        /// Adds the listener. Only when this is the condition's first listener does it create a
        /// cancellation source and a polling task. The task is built inside the lock but started
        /// after the lock is released.
        /// </summary>
        public virtual void RegisterPrenumeration(ICondition cond, IConditionListener conListener)
        {
            Task t;
            lock (_lockObject)
            {
                if (!AddSubscriber(cond, conListener))
                {
                    return;
                }

                var tokenSource = new CancellationTokenSource();

                _cancellationTokens[cond] = tokenSource;

                t = new Task(() =>
                {
                    // Cancellation is checked only at the top of the loop. An iteration already
                    // past that check still finishes, and it notifies only if the condition is
                    // still subscribed.
                    while (!tokenSource.Token.IsCancellationRequested)
                    {
                        var wasSuccessful = true;
                        var result = false;
                        try
                        {
                            result = cond.Evaluate();
                        }
                        catch (Exception)
                        {
                            // Evaluation failures are not propagated. Listeners receive result
                            // false together with successful false.
                            wasSuccessful = false;
                        }
                        
                        Thread.Sleep(100);

                        if (UnderSubscription(cond))
                        {
                            NotifyListeners(cond, result, wasSuccessful);
                        }
                    }
                }, tokenSource.Token, TaskCreationOptions.LongRunning);
            }

            t.Start();
        }

        /// <summary>
        /// Removes the listener. The polling task is cancelled only when this was the condition's
        /// last listener, which is when RemoveSubscriber returns true. RemoveSubscriber relies on
        /// this lock being held.
        /// </summary>
        public virtual void UnregisterPrenumeration(ICondition cond, IConditionListener conListener)
        {
            lock (_lockObject)
            {
                if (!RemoveSubscriber(cond, conListener))
                {
                    return;
                }

                var tokenSource = _cancellationTokens[cond];
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                    _cancellationTokens.Remove(cond);
                }
            }
        }

        public static SubscriptionHandler Instance => _instance ?? (_instance = new SubscriptionHandler());

        /// <summary>
        /// Decides under the lock whether to notify, then calls the listeners outside it. A failed
        /// evaluation always notifies and clears the stored result. A successful one notifies only
        /// when ConditionChanged reports a change. The listener set is copied so that listeners can
        /// be added or removed during the callbacks.
        /// </summary>
        private void NotifyListeners(ICondition condition, bool newResult, bool successful)
        {
            ISet<IConditionListener> listeners = null;
            
            lock (_lockObject)
            {
                if (!successful)
                {
                    _conditionsPreviousAnswer.Remove(condition);
                }

                if (!successful || ConditionChanged(condition, newResult))
                {
                    try
                    {
                        var foundListeners = _subscribedConditions[condition];
                        if (foundListeners.Count == 0)
                        {
                            return;
                        }

                        listeners = new HashSet<IConditionListener>(foundListeners);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Missing listener in member _subscribedConditions in the SubscriptionHandler", e);
                    }
                }
            }

            if (listeners == null)
            {
                return;
            }
            
            foreach (var l in listeners)
            {
                l.OnConditionChanged(newResult, successful);
            }
        }

        /// <summary>
        /// Stores newResult and returns true on a condition's first successful result after a
        /// reset, or when the result differs from the stored one. Otherwise it returns false. For
        /// example, a stored true followed by a new true returns false. The lock is re-entrant, so
        /// calling this from NotifyListeners while the lock is held is allowed.
        /// </summary>
        private bool ConditionChanged(ICondition condition, bool newResult)
        {
            lock (_lockObject)
            {
                var returnValue = false;
                try
                {
                    // Check if the condition has previously been evaluated
                    if (_conditionsPreviousAnswer.ContainsKey(condition))
                    {
                        var oldResult = _conditionsPreviousAnswer[condition];

                        if (oldResult != newResult)
                        {
                            // Change detected
                            returnValue = true;

                            // Update previous result
                            _conditionsPreviousAnswer[condition] = newResult;
                        }
                    }
                    else
                    {
                        // This is a first evaluation of the condition.
                        _conditionsPreviousAnswer[condition] = newResult;
                        returnValue = true;
                    }
                }
                catch (Exception e)
                {
                    throw new Exception("Missing condition in member _conditionsPreviousAnswer in the SubscriptionHandler", e);
                }

                return returnValue;
            }
        }

        internal bool UnderSubscription(ICondition condition)
        {
            lock (_lockObject)
            {
                return _subscribedConditions.ContainsKey(condition);
            }
        }
        
        /// <summary>
        /// Returns true only when the condition had no subscriber set before this call. That result
        /// is what makes RegisterPrenumeration start a polling task. Adding a listener that is
        /// already present leaves the set unchanged but still clears the stored result.
        /// </summary>
        private bool AddSubscriber(ICondition cond, IConditionListener conListener)
        {
            var newEntry = false;

            lock (_lockObject)
            {
                // Make sure the condition is registered in the "subscribed conditions" dictionary
                if (!_subscribedConditions.ContainsKey(cond))
                {
                    ISet<IConditionListener> listeners = new HashSet<IConditionListener>();
                    _subscribedConditions.Add(cond, listeners);
                    newEntry = true;
                }

                _subscribedConditions[cond].Add(conListener);

                // make sure the condition is removed from the "previous answer" dictionary. This way, it will be evaluated
                // at least once under the next cycle
                if (_conditionsPreviousAnswer.ContainsKey(cond))
                {
                    _conditionsPreviousAnswer.Remove(cond);
                }
                
                return newEntry;
            }
        }

        /// <summary>
        /// Returns true only when the listener was present and was the last one, in which case the
        /// condition's entry is removed. If the listener was never subscribed, or others remain, it
        /// returns false.
        /// </summary>
        private bool RemoveSubscriber(ICondition cond, IConditionListener conListener)
        {
            if (!_subscribedConditions.ContainsKey(cond) || !_subscribedConditions[cond].Contains(conListener))
            {
                return false;
            }

            _subscribedConditions[cond].Remove(conListener);

            if (_subscribedConditions[cond].Count != 0)
            {
                return false;
            }

            _subscribedConditions.Remove(cond);
            return true;
        }
     }
}
