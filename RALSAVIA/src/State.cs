/*
 * Declares the event delegate and the enums shared across the application: start type, application
 * mode, BIC-task variable kind, progress image choice and testpoint task result. Only type
 * declarations live here, with no logic. Mode keeps NoModeSet as a value separate from Default.
 */
using System;

namespace Ixrano.RALSAVIA.Application
{

    #region delegates
    public delegate void SwitchEventHandler(object sender, EventArgs e);
    #endregion

    #region public enumerate types

    public enum StartType { Online, Offline }

    // App modes
    public enum Mode
    {
        Default,
        NewBicProject,
        OpenBicProject,
        EditBicProgram,
        WriteProgramToEcu,
        UploadBicProgramAndSaveAsFile,
        ModeFixAndWrite,
        FaultSearch,
        FaultSearchWithOutput,
        FaultSearchWithInput,
        NoModeSet
    }

    // Type of variables in a BIC-Task
    public enum VariableType { Input, InternalState, Output }

    /// <summary>
    /// Progress image variations
    /// </summary>
    public enum ProgressImageEnum
    {
        None,
        Ok,
        Warning,
        Error,
        Information
    }

    /// <summary>
    /// Status for the currently selected testpoint
    /// </summary>
    public enum TaskExecutionResult
    {
        GeneralRalsaviaError,
        TaskExecuted,
        NoSpaDone,
        OutputNotFound,
        FaultSearchNotSuccessfull,
        InputNotFound
	}
    #endregion
}
