/*
 * Declares paired calls that attach a listener to a condition and later detach it again.
 */
using Ixrano.Taldanex.ConditionFramework.Operators;
using Ixrano.Taldanex.Infrastructure.Conditions;


namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    public interface ISubscriptionHandler
    {
        void RegisterPrenumeration(ICondition cond, IConditionListener conListener);
        /// <summary>
        /// Takes the same condition and listener pair as registration.
        /// </summary>
        void UnregisterPrenumeration(ICondition cond, IConditionListener conListener);
    }
}
