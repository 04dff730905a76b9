/*
 * Receives progress and IO-activation-forbidden notifications through the DiagnosticInterface
 * callback contract and re-raises each one as a .NET event for local subscribers.
 */
using System;
using Ixrano.RALSAVIA.DiagnosticInterface;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class ProgressCallback : IProgressCallback
    {
        public delegate void ProgressCallBackEventHandler(DiagnosticInterface.Progress progress);
        public event ProgressCallBackEventHandler ProgressCallBackEvent;

        public void OnProgressCallback(DiagnosticInterface.Progress progress)
        {
            // With no subscriber the notification is dropped, and the raw DiagnosticInterface
            // progress is passed on unconverted.
            ProgressCallBackEvent?.Invoke(progress);
        }

        public delegate void IOActivationForbiddenEventHandler(bool conditionValue);
        public event IOActivationForbiddenEventHandler IOActivationForbiddenCallBackEvent;

        public void OnIOActivationForbiddenConditionChanged(bool conditionValue)
        {
            IOActivationForbiddenCallBackEvent?.Invoke(conditionValue);
        }
    }
}
