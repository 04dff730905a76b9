/*
 * Converts enums between the generated WCF DiagnosticInterface contract and the Infrastructure
 * diagnostic types, matching member to member by name. The inbound methods cover progress results,
 * BIC project download and upload results, product type, IO type, Ixrano state and data status.
 * The outbound overloads cover IO type, Ixrano state and data status, and the overload is chosen
 * by the argument's enum type. Every switch has a default branch, so an undefined value, such as
 * an integer cast to the enum, never throws and maps to a fixed fallback.
 */
using Ixrano.RALSAVIA.Communication.Diagnostic.WCF;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication
{
    /// <summary>
    /// Stateless and side-effect free; each method is a single switch over its input.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Unknown values fall back to Pending, the same as an explicit Pending. The source member
        /// Succeded maps to the target member Succedded, because the two enums spell it
        /// differently.
        /// </summary>
        public static ProgressResult ConvertToProgressResult(DiagnosticInterface.ProgressResult progressResult)
        {
            switch (progressResult)
            {
                case DiagnosticInterface.ProgressResult.Pending:
                    return ProgressResult.Pending;
                case DiagnosticInterface.ProgressResult.Failed:
                    return ProgressResult.Failed;
                case DiagnosticInterface.ProgressResult.Succeded:
                    return ProgressResult.Succedded;
                default:
                    return ProgressResult.Pending;
            }
        }

        /// <summary>
        /// Maps all five known results one to one; unknown values fall back to InternalError.
        /// </summary>
        public static DownloadBicProjectResult ConvertToDownloadBicResult(DiagnosticInterface.DownloadBicProjectResult downloadBicResult)
        {
            switch (downloadBicResult)
            {
                case DiagnosticInterface.DownloadBicProjectResult.Success:
                    return DownloadBicProjectResult.Success;
                case DiagnosticInterface.DownloadBicProjectResult.ServerSideError:
                    return DownloadBicProjectResult.ServerSideError;
                case DiagnosticInterface.DownloadBicProjectResult.NoBicProjectFound:
                    return DownloadBicProjectResult.NoBicProjectFound;
                case DiagnosticInterface.DownloadBicProjectResult.CommunicationError:
                    return DownloadBicProjectResult.CommunicationError;
                case DiagnosticInterface.DownloadBicProjectResult.InternalError:
                    return DownloadBicProjectResult.InternalError;
                default:
                    return DownloadBicProjectResult.InternalError;
            }
        }

        /// <summary>
        /// Unlike the download conversion, this one has no NoBicProjectFound case; unknown values
        /// fall back to InternalError.
        /// </summary>
        public static UploadBicProjectResult ConvertToUploadBicResult(DiagnosticInterface.UploadBicProjectResult uploadBicResult)
        {
            switch (uploadBicResult)
            {
                case DiagnosticInterface.UploadBicProjectResult.Success:
                    return UploadBicProjectResult.Success;
                case DiagnosticInterface.UploadBicProjectResult.ServerSideError:
                    return UploadBicProjectResult.ServerSideError;
                case DiagnosticInterface.UploadBicProjectResult.CommunicationError:
                    return UploadBicProjectResult.CommunicationError;
                case DiagnosticInterface.UploadBicProjectResult.InternalError:
                    return UploadBicProjectResult.InternalError;
                default:
                    return UploadBicProjectResult.InternalError;
            }
        }

        /// <summary>
        /// Unknown values fall back to None, the same as an explicit None.
        /// </summary>
        public static ProductType ConvertToProductType(DiagnosticInterface.ProductType productType)
        {
            switch (productType)
            {
                case DiagnosticInterface.ProductType.Truck:
                    return ProductType.Truck;
                case DiagnosticInterface.ProductType.Bus:
                    return ProductType.Bus;
                case DiagnosticInterface.ProductType.None:
                    return ProductType.None;
                default:
                    return ProductType.None;
            }
        }

        /// <summary>
        /// Unknown values fall back to Other.
        /// </summary>
        public static IOType ConvertToIoType(DiagnosticInterface.IOType ioType)
        {
            switch (ioType)
            {
                case DiagnosticInterface.IOType.IxranoState:
                    return IOType.IxranoState;
                case DiagnosticInterface.IOType.Other:
                    return IOType.Other;
                default:
                    return IOType.Other;
            }
        }

        /// <summary>
        /// Unknown values fall back to Error, so an unrecognised state reads the same as an
        /// explicit Error.
        /// </summary>
        public static IxranoState ConvertToIxranoState(DiagnosticInterface.IxranoState ixranoState)
        {
            switch (ixranoState)
            {
                case DiagnosticInterface.IxranoState.Active1:
                    return IxranoState.Active1;
                case DiagnosticInterface.IxranoState.Active2:
                    return IxranoState.Active2;
                case DiagnosticInterface.IxranoState.NotActive:
                    return IxranoState.NotActive;
                case DiagnosticInterface.IxranoState.NotAvailable:
                    return IxranoState.NotAvailable;
                case DiagnosticInterface.IxranoState.Error:
                    return IxranoState.Error;
                default:
                    return IxranoState.Error;
            }
        }

        /// <summary>
        /// Unknown values fall back to NotValidData, not ErrorData. The reverse overload below uses
        /// the same fallback, so unknown values land on NotValidData in both directions.
        /// </summary>
        public static DataStatus ConvertToDataStatus(DiagnosticInterface.DataStatus status)
        {
            switch (status)
            {
                case DiagnosticInterface.DataStatus.Ok:
                    return DataStatus.Ok;
                case DiagnosticInterface.DataStatus.ErrorData:
                    return DataStatus.ErrorData;
                case DiagnosticInterface.DataStatus.NotValidData:
                    return DataStatus.NotValidData;
                case DiagnosticInterface.DataStatus.Replaced:
                    return DataStatus.Replaced;
                case DiagnosticInterface.DataStatus.InvalidArg:
                    return DataStatus.InvalidArg;
                case DiagnosticInterface.DataStatus.UnableToReadStatus:
                    return DataStatus.UnableToReadStatus;
                default:
                    return DataStatus.NotValidData;
            }
        }

        /// <summary>
        /// Reverse of the inbound ConvertToIoType; unknown values again become Other.
        /// </summary>
        public static DiagnosticInterface.IOType ConvertToIoType(IOType ioType)
        {
            switch (ioType)
            {
                case IOType.IxranoState:
                    return DiagnosticInterface.IOType.IxranoState;
                case IOType.Other:
                    return DiagnosticInterface.IOType.Other;
                default:
                    return DiagnosticInterface.IOType.Other;
            }
        }

        /// <summary>
        /// Reverse of the inbound ConvertToIxranoState; unknown values again become Error.
        /// </summary>
        public static DiagnosticInterface.IxranoState ConvertToIxranoState(IxranoState ixranoState)
        {
            switch (ixranoState)
            {
                case IxranoState.Active1:
                    return DiagnosticInterface.IxranoState.Active1;
                case IxranoState.Active2:
                    return DiagnosticInterface.IxranoState.Active2;
                case IxranoState.NotActive:
                    return DiagnosticInterface.IxranoState.NotActive;
                case IxranoState.NotAvailable:
                    return DiagnosticInterface.IxranoState.NotAvailable;
                case IxranoState.Error:
                    return DiagnosticInterface.IxranoState.Error;
                default:
                    return DiagnosticInterface.IxranoState.Error;
            }
        }

        /// <summary>
        /// Reverse of the inbound ConvertToDataStatus, with the same NotValidData fallback.
        /// </summary>
        public static DiagnosticInterface.DataStatus ConvertToDataStatus(DataStatus status)
        {
            switch (status)
            {
                case DataStatus.Ok:
                    return DiagnosticInterface.DataStatus.Ok;
                case DataStatus.ErrorData:
                    return DiagnosticInterface.DataStatus.ErrorData;
                case DataStatus.NotValidData:
                    return DiagnosticInterface.DataStatus.NotValidData;
                case DataStatus.Replaced:
                    return DiagnosticInterface.DataStatus.Replaced;
                case DataStatus.InvalidArg:
                    return DiagnosticInterface.DataStatus.InvalidArg;
                case DataStatus.UnableToReadStatus:
                    return DiagnosticInterface.DataStatus.UnableToReadStatus;
                default:
                    return DiagnosticInterface.DataStatus.NotValidData;
            }
        }
    }
}
