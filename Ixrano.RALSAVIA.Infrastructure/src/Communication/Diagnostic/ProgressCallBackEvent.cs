namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    /// <summary>
    /// Delegate used for transfer progress info about a task
    /// </summary>
    public delegate void ProgressCallBackEvent(IProgress progress);

    /// <summary>
    /// Upload to server result
    /// </summary>
    public enum UploadBicProjectResult
    {
        Success,
        ServerSideError,
        CommunicationError,
        InternalError
    }

    /// <summary>
    /// Progress result
    /// </summary>
    public enum ProgressResult
    {
        Pending,
        Succedded,
        Failed
    }
}
