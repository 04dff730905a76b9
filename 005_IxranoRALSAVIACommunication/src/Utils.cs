using Ixrano.RALSAVIA.Communication.Diagnostic.WCF;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication
{
    internal static class Utils
    {
        public static ProgressResult ConvertToProgressResult(DiagnosticInterface.ProgressResult progressResult)
        {
            switch (progressResult)
            {
                case DiagnosticInterface.ProgressResult.InProgress:
                    return ProgressResult.InProgress;
                case DiagnosticInterface.ProgressResult.Failure:
                    return ProgressResult.Failure;
                case DiagnosticInterface.ProgressResult.Success:
                    return ProgressResult.Success;
                default:
                    return ProgressResult.InProgress;
            }
        }

        public static DownloadBicProjectResult ConvertToDownloadBicResult(DiagnosticInterface.DownloadBicProjectResult downloadBicResult)
        {
            switch (downloadBicResult)
            {
                case DiagnosticInterface.DownloadBicProjectResult.Success:
                    return DownloadBicProjectResult.Success;
                case DiagnosticInterface.DownloadBicProjectResult.ConditionsNotFulfilled:
                    return DownloadBicProjectResult.ConditionsNotFulfilled;
                case DiagnosticInterface.DownloadBicProjectResult.NoProjectLoadedInECU:
                    return DownloadBicProjectResult.NoProjectLoadedInECU;
                case DiagnosticInterface.DownloadBicProjectResult.TimeOut:
                    return DownloadBicProjectResult.TimeOut;
                case DiagnosticInterface.DownloadBicProjectResult.ErrorOccurred:
                    return DownloadBicProjectResult.ErrorOccurred;
                default:
                    return DownloadBicProjectResult.ErrorOccurred;
            }
        }

        public static UploadBicProjectResult ConvertToUploadBicResult(DiagnosticInterface.UploadBicProjectResult uploadBicResult)
        {
            switch (uploadBicResult)
            {
                case DiagnosticInterface.UploadBicProjectResult.Success:
                    return UploadBicProjectResult.Success;
                case DiagnosticInterface.UploadBicProjectResult.ConditionsNotFulfilled:
                    return UploadBicProjectResult.ConditionsNotFulfilled;
                case DiagnosticInterface.UploadBicProjectResult.NoProjectLoadedInECU:
                    return UploadBicProjectResult.NoProjectLoadedInECU;
                case DiagnosticInterface.UploadBicProjectResult.Error:
                    return UploadBicProjectResult.Error;
                default:
                    return UploadBicProjectResult.Error;
            }
        }

        public static ProductType ConvertToProductType(DiagnosticInterface.ProductType productType)
        {
            switch (productType)
            {
                case DiagnosticInterface.ProductType.Ecu:
                    return ProductType.Ecu;
                case DiagnosticInterface.ProductType.Aec:
                    return ProductType.Aec;
                case DiagnosticInterface.ProductType.Mcm:
                    return ProductType.Mcm;
                default:
                    return ProductType.Mcm;
            }
        }

        public static IOType ConvertToIoType(DiagnosticInterface.IOType ioType)
        {
            switch (ioType)
            {
                case DiagnosticInterface.IOType.Input:
                    return IOType.Input;
                case DiagnosticInterface.IOType.Output:
                    return IOType.Output;
                default:
                    return IOType.Output;
            }
        }

        public static IxranoState ConvertToIxranoState(DiagnosticInterface.IxranoState ixranoState)
        {
            switch (ixranoState)
            {
                case DiagnosticInterface.IxranoState.OEM_DEFAULT:
                    return IxranoState.OEM_DEFAULT;
                case DiagnosticInterface.IxranoState.IXRANO_DEFAULT:
                    return IxranoState.IXRANO_DEFAULT;
                case DiagnosticInterface.IxranoState.OEM_SUPERVISOR:
                    return IxranoState.OEM_SUPERVISOR;
                case DiagnosticInterface.IxranoState.IXRANO_SUPERVISOR:
                    return IxranoState.IXRANO_SUPERVISOR;
                case DiagnosticInterface.IxranoState.BACKEND_PASSTHROUGH:
                    return IxranoState.BackendPassthrough;
                default:
                    return IxranoState.BackendPassthrough;
            }
        }

        public static DataStatus ConvertToDataStatus(DiagnosticInterface.DataStatus status)
        {
            switch (status)
            {
                case DiagnosticInterface.DataStatus.Success:
                    return DataStatus.Success;
                case DiagnosticInterface.DataStatus.NotFound:
                    return DataStatus.NotFound;
                case DiagnosticInterface.DataStatus.ProviderOfflineError:
                    return DataStatus.ProviderOfflineError;
                case DiagnosticInterface.DataStatus.SignalProviderError:
                    return DataStatus.SignalProviderError;
                case DiagnosticInterface.DataStatus.PriorityError:
                    return DataStatus.PriorityError;
                case DiagnosticInterface.DataStatus.RateLimiterReject:
                    return DataStatus.RateLimiterReject;
                default:
                    return DataStatus.ProviderOfflineError;
            }
        }

        public static DiagnosticInterface.IOType ConvertToIoType(IOType ioType)
        {
            switch (ioType)
            {
                case IOType.Input:
                    return DiagnosticInterface.IOType.Input;
                case IOType.Output:
                    return DiagnosticInterface.IOType.Output;
                default:
                    return DiagnosticInterface.IOType.Output;
            }
        }

        public static DiagnosticInterface.IxranoState ConvertToIxranoState(IxranoState ixranoState)
        {
            switch (ixranoState)
            {
                case IxranoState.OEM_DEFAULT:
                    return DiagnosticInterface.IxranoState.OEM_DEFAULT;
                case IxranoState.IXRANO_DEFAULT:
                    return DiagnosticInterface.IxranoState.IXRANO_DEFAULT;
                case IxranoState.OEM_SUPERVISOR:
                    return DiagnosticInterface.IxranoState.OEM_SUPERVISOR;
                case IxranoState.IXRANO_SUPERVISOR:
                    return DiagnosticInterface.IxranoState.IXRANO_SUPERVISOR;
                case IxranoState.BackendPassthrough:
                    return DiagnosticInterface.IxranoState.BACKEND_PASSTHROUGH;
                default:
                    return DiagnosticInterface.IxranoState.BACKEND_PASSTHROUGH;
            }
        }

        public static DiagnosticInterface.DataStatus ConvertToDataStatus(DataStatus status)
        {
            switch (status)
            {
                case DataStatus.Success:
                    return DiagnosticInterface.DataStatus.Success;
                case DataStatus.NotFound:
                    return DiagnosticInterface.DataStatus.NotFound;
                case DataStatus.ProviderOfflineError:
                    return DiagnosticInterface.DataStatus.ProviderOfflineError;
                case DataStatus.SignalProviderError:
                    return DiagnosticInterface.DataStatus.SignalProviderError;
                case DataStatus.PriorityError:
                    return DiagnosticInterface.DataStatus.PriorityError;
                case DataStatus.RateLimiterReject:
                    return DiagnosticInterface.DataStatus.RateLimiterReject;
                default:
                    return DiagnosticInterface.DataStatus.ProviderOfflineError;
            }
        }
    }
}
