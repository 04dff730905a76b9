/*
 * Defines the attributes that name where a workflow goes after a step. CaseEnumAttribute and
 * OtherwiseAttribute serve SwitchOnEnum steps; NextActivity and DefaultNextActivity key
 * transitions on ActivityResult. The constructors store their arguments without checks, and
 * validation happens when declarations are parsed.
 */
using System;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CaseEnumAttribute : Attribute
    {
        /// <summary>
        /// Compared with Equals against boxed enum values, so it only matches when given as a value
        /// of the switched enum type.
        /// </summary>
        public object Value { get; private set; }
        public string NextActivityName { get; private set; }

        public CaseEnumAttribute(object value, string nextActivityName)
        {
            this.Value = value;
            this.NextActivityName = nextActivityName;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class OtherwiseAttribute : Attribute
    {
        public string ActivityName { get; private set; }

        public OtherwiseAttribute(string activityName)
        {
            this.ActivityName = activityName;
        }
    }

    /// <summary>
    /// Several may sit on one method, one per Condition; GetNextActivities rejects duplicate
    /// conditions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class NextActivity : Attribute
    {
        public ActivityResult Condition { get; private set; }
        public string ActivityName { get; private set; }

        public NextActivity(ActivityResult condition, string nextActivityName)
        {
            this.Condition = condition;
            this.ActivityName = nextActivityName;
        }
    }

    /// <summary>
    /// Several are allowed, but TryGetDefaultnextActivity reads only the first one it finds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class DefaultNextActivity : Attribute
    {
        public string ActivityName { get; private set; }

        public DefaultNextActivity(string nextActivityName)
        {
            this.ActivityName = nextActivityName;
        }
    }
}
