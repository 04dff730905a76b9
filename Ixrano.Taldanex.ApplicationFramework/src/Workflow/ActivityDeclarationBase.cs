/*
 * Captures a reflected method as a callable delegate, identified by the method's name.
 */
using System;
using System.Reflection;

namespace Ixrano.Taldanex.ApplicationFramework.Workflow
{
    internal class ActivityDeclarationBase
    {
        internal ActivityDeclarationBase(MethodInfo methodInfo)
        {
            // The delegate's first argument is the instance to invoke on; the array holds the
            // call's arguments.
            Method = methodInfo.Invoke;
            Id = methodInfo.Name;
        }
        internal Func<IWorkflowMethod, object[], object> Method { get; private set; }

        public string Id { get; private set; }
    }
}
