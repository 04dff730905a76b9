/*
 * Runs every diagnostic request through an execution handler against the WCF session proxy and
 * converts the service's types into the tool's own types. C# lambdas cannot capture out
 * parameters, so each method writes results into captured locals and copies them to its out
 * parameters after Execute returns. The constructor creates the session and the handler, forwards
 * the service's progress and I/O-lock callbacks to this class's events, and listens to the proxy
 * channel's Faulted and Closed events. A Faulted event sets a flag that every public method checks
 * before it calls the proxy. Dispose releases the session once.
 */
using Ixrano.RALSAVIA.Communication.Exceptions;
using Ixrano.RALSAVIA.Communication.Interface;
using Ixrano.RALSAVIA.DiagnosticInterface;
using Ixrano.RALSAVIA.Communication.Execution;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
   /// <summary>
   /// All proxy traffic goes through ExecutionHandler.Execute. The WCF session is owned by this
   /// instance and is released in Dispose.
   /// </summary>
   internal class WCFCommunicationDispatcher : IDiagnosticCommunicationDispatcher
   {
      #region Private members
      /// <summary>
      /// Ensures the session is disposed at most once, however many times Dispose runs.
      /// </summary>
      private bool _disposed;
      /// <summary>
      /// Only ServiceChannelFaulted sets this flag, and nothing clears it. Once it is true, every
      /// public request method throws before it reaches the proxy.
      /// </summary>
      private bool _isFaulted;
      #endregion

      #region ctor
      public WCFCommunicationDispatcher()
      {
         // The session must exist before the lines below, because the callback and channel
         // subscriptions read it.
         WcfSession = new WCFSession();
         // Every proxy call is wrapped in a lambda and passed to this handler, so whatever the
         // WcfChannel handler does around a call applies to all requests alike.
         ExecutionHandler = ExecutionHandlerFactory.CreateExecutionHandler(ExecutionHandlerType.Wcf);

         ///Register callbacks
         WcfSession.CallBack.ProgressCallBackEvent += OnProgressCallBackEvent;
         // Service callbacks arrive on the session's callback object. The private handlers below
         // translate them and re-raise them as this class's events.
         WcfSession.CallBack.IOActivationForbiddenCallBackEvent += OnIOActivationForbiddenCallBackEvent;

         // The 'as' cast yields null when the proxy is not an IClientChannel. The constructor
         // then returns without channel subscriptions, so _isFaulted stays false and
         // CommunicationFaultedEvent never fires.
         var channel = WcfSession.CommunicationProxy as IClientChannel;
         if (channel == null) return;

         // Faulted both sets the flag and notifies subscribers, whereas Closed only notifies.
         channel.Faulted += ServiceChannelFaulted;
         channel.Closed += ServiceChannelClosed;
      }

      #endregion

      #region Private Members

      /// <summary>
      /// Assigned once in the constructor and used by every request method.
      /// </summary>
      private IExecutionHandler ExecutionHandler
      {
         get;
         set;
      }

      /// <summary>
      /// Holds the proxy and callback object. The constructor creates it and Dispose releases it.
      /// </summary>
      private WCFSession WcfSession
      {
         get;
         set;
      }

      #endregion

      #region IDiagnosticCommunicationDispatcher Members


      /// <summary>
      /// Raised from OnProgressCallBackEvent with the service progress wrapped in the tool's
      /// Progress type.
      /// </summary>
      public event ProgressCallBackEvent ProgressCallBackEvent;

      /// <summary>
      /// Raised with the raw bool from the service's I/O-activation-forbidden callback, while
      /// listening has been started.
      /// </summary>
      public event IOActivationForbiddenEvent IOActivationForbiddenEvent;

      /// <summary>
      /// Raised on both channel Faulted and channel Closed, so subscribers cannot tell the two
      /// apart from the event alone.
      /// </summary>
      public event CommunicationFaultedEvent CommunicationFaultedEvent;


      public void GetProductType(out Infrastructure.ProductType productType)
      {
         ThrowIfFaultedState();

         // Starts as None, and that value is what gets converted if the assignment inside the
         // lambda does not take place.
         DiagnosticInterface.ProductType productTypeTmp = DiagnosticInterface.ProductType.None;
         ExecutionHandler.Execute(() => { productTypeTmp = WcfSession.CommunicationProxy.GetProductType(); });
         // The service enum is converted to the Infrastructure enum only after Execute returns.
         productType = Utils.ConvertToProductType(productTypeTmp);
      }

      public void IsCustomerLogicAllowed(out bool isCustomerLogicAllowed)
      {
         ThrowIfFaultedState();

         // Defaults to false when the assignment in the lambda does not run.
         bool isCustomerLogicAllowedTmp = false;
         ExecutionHandler.Execute(() => { isCustomerLogicAllowedTmp = WcfSession.CommunicationProxy.IsCustomerLogicAllowed(); });
         isCustomerLogicAllowed = isCustomerLogicAllowedTmp;
      }

      public void EnableBci(string bicProgram)
      {
         ThrowIfFaultedState();

         // The program text is passed to the service unchanged.
         ExecutionHandler.Execute(() => { WcfSession.CommunicationProxy.EnableBci(bicProgram); });
      }

      public void GetLicenseSerialNumber(out uint licenseSerialNo)
      {
         ThrowIfFaultedState();

         uint licenseSerialNumberTmp = 0;
         // GetLicenseSerialNo itself has an out parameter, so the lambda passes the captured local
         // by out and the value is copied out afterwards.
         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.GetLicenseSerialNo(
               out licenseSerialNumberTmp);
         });
         licenseSerialNo = licenseSerialNumberTmp;
      }

      public void GetBciCompleteNumber(out string completeNumber, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string completeNumberTmp = string.Empty;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The returned error info and the out number come from the same proxy call.
            serverErrorInfoTmp = WcfSession.CommunicationProxy.GetBciCompleteNumber(out completeNumberTmp);
         });
         completeNumber = completeNumberTmp;
         // A new wrapper is always created, even when the service info is null, so callers always
         // receive a non-null IServerErrorInfo.
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void WriteBicProgram(string bicProgram)
      {
         ThrowIfFaultedState();

         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.WriteBicProgram(bicProgram);
         });
      }

      public void WriteBicProgramFids(string bicProgram, List<FidsItem> fidsItems, bool replaceFids)
      {
         ThrowIfFaultedState();

         // The program, the FIDS list and the replace flag are forwarded together in one proxy
         // call.
         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.WriteBicProgramFids(bicProgram, fidsItems, replaceFids);
         });
      }

      public void WriteBicFids(List<FidsItem> fidsItems)
      {
         ThrowIfFaultedState();

         // Sends only the FIDS list, without a program.
         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.WriteBicFids(fidsItems);
         });
      }

      public void ReadBicProgramFromSops(out string bicProgram, out bool wasReadingSuccessfull)
      {
         ThrowIfFaultedState();

         string bicProgramTmp = string.Empty;
         bool wasReadingSuccessfullTmp = false;
         ExecutionHandler.Execute(() =>
         {
            // The bool returned by the service is the success flag. The program string stays empty
            // if nothing is assigned.
            wasReadingSuccessfullTmp =
               WcfSession.CommunicationProxy.ReadBicProgramFromSops(out bicProgramTmp);
         });
         bicProgram = bicProgramTmp;
         wasReadingSuccessfull = wasReadingSuccessfullTmp;
      }

      public void ReadBicProgram(out string bicProgram, out List<FidsItem> bicFidsItems, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string bicProgramTmp = string.Empty;
         // This empty list is overwritten by the proxy's out argument whenever the call runs, so
         // callers receive the service's list itself.
         List<FidsItem> bicFidsItemsTmp = new List<FidsItem>();
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            serverErrorInfoTmp = WcfSession.CommunicationProxy.ReadBicProgram(out bicProgramTmp, out bicFidsItemsTmp);
         });
         bicProgram = bicProgramTmp;
         bicFidsItems = bicFidsItemsTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadLanguageVersion(out string languageVersion, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string languageVersionTmp = string.Empty;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            serverErrorInfoTmp = WcfSession.CommunicationProxy.ReadLanguageVersion(out languageVersionTmp);
         });
         languageVersion = languageVersionTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadAvailableIds(out string ids, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string idsTmp = string.Empty;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The available IDs come back as a single string, unparsed here.
            serverErrorInfoTmp = WcfSession.CommunicationProxy.ReadAvailableIds(out idsTmp);
         });
         ids = idsTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadAvailableOperators(out bool supportedInEcu, out string operators, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string operatorsTmp = string.Empty;
         bool supportedInEcuTmp = false;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // One call returns both the support flag and the operator string, along with the error
            // info.
            serverErrorInfoTmp = WcfSession.CommunicationProxy.ReadAvailableOperators(out supportedInEcuTmp, out operatorsTmp);
         });
         operators = operatorsTmp;
         supportedInEcu = supportedInEcuTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadSupportedFeatures(out bool supportedInEcu,
         out string features, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string featuresTmp = string.Empty;
         bool supportedInEcuTmp = false;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // Same shape as ReadAvailableOperators, but for feature names.
            serverErrorInfoTmp = WcfSession.CommunicationProxy.
               ReadSupportedFeatures(out supportedInEcuTmp, out featuresTmp);
         });
         features = featuresTmp;
         supportedInEcu = supportedInEcuTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadToggleStatuses(out IDictionary<int, bool> toggleStatuses, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         // The assignment below compiles only because ToggleStatuses implements IDictionary<int,
         // bool>, so the service's object is handed out without copying.
         ToggleStatuses toggleStatusesTemp = new ToggleStatuses();
         ExecutionHandler.Execute(() =>
         {
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadToggleStatuses(out toggleStatusesTemp);
         });
         toggleStatuses = toggleStatusesTemp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadDigitalStatuses(out IDictionary<int, bool> digitalStatuses, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         DigitalStatuses statuses = new DigitalStatuses();
         ExecutionHandler.Execute(() =>
         {
            // The proxy method name differs from this method's name: it reads the digital operator
            // statuses.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadDigitalOperatorStatuses(out statuses);
         });
         digitalStatuses = statuses;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadAnalogStatuses(out IDictionary<int, int> analogStatuses, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         AnalogStatuses statuses = new AnalogStatuses();
         ExecutionHandler.Execute(() =>
         {
            // Values are ints keyed by int, handed out as the service's AnalogStatuses object.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadAnalogOperatorStatuses(out statuses);
         });
         analogStatuses = statuses;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadPersistentDigitalStatuses(out IDictionary<int, bool> digitalStatuses, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         DigitalStatuses statuses = new DigitalStatuses();
         ExecutionHandler.Execute(() =>
         {
            // Same as ReadDigitalStatuses, but against the persistent digital operator statuses.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadDigitalPersistentOperatorStatuses(out statuses);
         });
         digitalStatuses = statuses;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadPersistentAnalogStatuses(out IDictionary<int, int> analogStatuses, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         AnalogStatuses statuses = new AnalogStatuses();
         ExecutionHandler.Execute(() =>
         {
            // Same as ReadAnalogStatuses, but against the persistent analog operator statuses.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadAnalogPersistentOperatorStatuses(out statuses);
         });
         analogStatuses = statuses;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadDtc(uint dtcId, out RalsaviaDtc dtc, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         RalsaviaDtc dtcTemp = null;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // Looks up one DTC by its numeric id. dtc stays null if the proxy does not assign it.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadDtc(dtcId, out dtcTemp);
         });
         dtc = dtcTemp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadFreezeFrame(RalsaviaDtc dtc, out RalsaviaFreezeFrame frame, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         RalsaviaFreezeFrame frameTemp = null;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The RalsaviaDtc is passed to the service as given, and the freeze frame for it comes
            // back through the out argument.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadFreezeFrame(dtc, out frameTemp);
         });
         frame = frameTemp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void ReadIo(string ioName, out IIOData ioData)
      {
         ThrowIfFaultedState();

         // ioData stays null when the service supplies no data.
         ioData = null;
         DiagnosticInterface.IOData ioDataTmp = null;
         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.ReadIO(ioName, out ioDataTmp);
         });

         // The more specific IxranoStateIOData is tested first, so a state value is wrapped in
         // the state wrapper and not in the plain IOData wrapper.
         if (ioDataTmp is DiagnosticInterface.IxranoStateIOData)
         {
            ioData = new IxranoStateIOData(ioDataTmp as DiagnosticInterface.IxranoStateIOData);
         }
         else if (ioDataTmp != null)
         {
            ioData = new IOData(ioDataTmp);
         }
      }

      public void BeginReadIo(string ioName, out bool success)
      {
         ThrowIfFaultedState();

         bool successTmp = false;
         ExecutionHandler.Execute(() =>
         {
            // Only the bool result is returned, and no IO data is read here.
            successTmp = WcfSession.CommunicationProxy.BeginReadIO(ioName);
         });
         success = successTmp;
      }

      public void EndReadIo(string ioName = null)
      {
         ThrowIfFaultedState();

         // Without an argument, null is what reaches the service's EndReadIO.
         if (ioName == null)
         {
            ExecutionHandler.Execute(() =>
            {
               WcfSession.CommunicationProxy.EndReadIO(null);
            });
         }
         else
         {
            ExecutionHandler.Execute(() =>
            {
               WcfSession.CommunicationProxy.EndReadIO(ioName);
            });
         }
      }

      public void PollIo(string ioName, out IIOData ioData)
      {
         ThrowIfFaultedState();

         ioData = null;
         DiagnosticInterface.IOData ioDataTmp = null;

         ExecutionHandler.Execute(() =>
         {
            // Unlike ReadIo, the service returns the data directly instead of through an out
            // parameter. The wrapping below is the same.
            ioDataTmp = WcfSession.CommunicationProxy.PollIo(ioName);
         });

         if (ioDataTmp is DiagnosticInterface.IxranoStateIOData)
         {
            ioData = new IxranoStateIOData(ioDataTmp as DiagnosticInterface.IxranoStateIOData);
         }
         else if (ioDataTmp != null)
         {
            ioData = new IOData(ioDataTmp);
         }
      }

      public void UpdateIo(IIOData ioData, out bool success)
      {
         // The faulted check comes before the null check, so a faulted channel throws even when
         // ioData is null.
         ThrowIfFaultedState();

         success = false;

         // A null ioData leaves success false and makes no service call.
         if (ioData == null)
            return;

         bool successTmp = false;

         DiagnosticInterface.IOData ioDataTmp;
         // State IO data is tested first. Its service object carries name, value, type, state and
         // status, but no Unit.
         if (ioData is IIxranoStateIOData)
         {
            var ixranoStateIOData = ioData as IIxranoStateIOData;
            DiagnosticInterface.IOType type = Utils.ConvertToIoType(ixranoStateIOData.IOType);
            DiagnosticInterface.IxranoState ixranoState = Utils.ConvertToIxranoState(ixranoStateIOData.IxranoState);
            DiagnosticInterface.DataStatus dataStatus = Utils.ConvertToDataStatus(ixranoStateIOData.Status);
            ioDataTmp = new DiagnosticInterface.IxranoStateIOData(ixranoStateIOData.Name,
               ixranoStateIOData.Value, type, ixranoState, dataStatus);
         }
         else
         {
            // Plain IO data maps to a service IOData with name, value, unit, type and status.
            DiagnosticInterface.IOType type = Utils.ConvertToIoType(ioData.IOType);
            DiagnosticInterface.DataStatus dataStatus = Utils.ConvertToDataStatus(ioData.Status);
            ioDataTmp = new DiagnosticInterface.IOData(ioData.Name,
               ioData.Value, ioData.Unit, type, dataStatus);
         }

         // Conversion happens before Execute, so a failure in a Utils conversion occurs outside
         // the handler.
         ExecutionHandler.Execute(() =>
         {
            successTmp = WcfSession.CommunicationProxy.UpdateIo(ioDataTmp);
         });
         success = successTmp;
      }

      public void ResetIo(string ioName)
      {
         ThrowIfFaultedState();

         ExecutionHandler.Execute(() =>
         {
            // Only the IO name is sent to the service.
            WcfSession.CommunicationProxy.ResetIO(ioName);
         });
      }

      public void ReadSopsValue(string name, out string value)
      {
         ThrowIfFaultedState();

         string valueTmp = string.Empty;
         ExecutionHandler.Execute(() =>
         {
            // Reads a named value. The result stays empty if nothing is assigned.
            valueTmp = WcfSession.CommunicationProxy.ReadSopsValue(name);
         });
         value = valueTmp;
      }

      public void HasConnectionToVehicle(out bool hasConnectionToVehicle)
      {
         ThrowIfFaultedState();

         bool hasConnectionWithVehicleTmp = false;
         ExecutionHandler.Execute(() =>
         {
            // Asks the service whether it reaches the vehicle. The default is false.
            hasConnectionWithVehicleTmp =
               WcfSession.CommunicationProxy.HasConnectionToVehicle();
         });
         hasConnectionToVehicle = hasConnectionWithVehicleTmp;
      }

      public void IsDemoVehicle(out bool isDemoVehicle)
      {
         ThrowIfFaultedState();

         bool isDemoVechileTmp = false;
         ExecutionHandler.Execute(() =>
         {
            isDemoVechileTmp =
               WcfSession.CommunicationProxy.IsDemoVehicle();
         });
         isDemoVehicle = isDemoVechileTmp;
      }

      public void IsEolProgrammed(out bool isEolProgrammed)
      {
         ThrowIfFaultedState();

         bool isEolProgrammedTmp = false;
         ExecutionHandler.Execute(() =>
         {
            isEolProgrammedTmp =
               WcfSession.CommunicationProxy.IsEolProgrammed();
         });
         isEolProgrammed = isEolProgrammedTmp;
      }

      public void GetProductIdentifier(out string productIdentifier)
      {
         ThrowIfFaultedState();

         string productIdentiferTmp = string.Empty;
         ExecutionHandler.Execute(() =>
         {
            productIdentiferTmp =
               WcfSession.CommunicationProxy.GetProductIdentifier();
         });
         productIdentifier = productIdentiferTmp;
      }

      public void IsServerConsistent(out bool isConsistent, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         bool isConsistentTmp = false;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The service returns a tuple: Item1 is the error info and Item2 is the consistency
            // flag.
            var tmpData =
               WcfSession.CommunicationProxy.IsServerConsistent();
            serverErrorInfoTmp = tmpData.Item1;
            isConsistentTmp = tmpData.Item2;
         });
         isConsistent = isConsistentTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void PerformSparePartAdaption()
      {
         ThrowIfFaultedState();

         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.PerformSparePartAdaption();
         });
      }

      public void PerformReconfigurations(List<IReconfigData> reconfigs)
      {
         ThrowIfFaultedState();

         // The conversion runs before Execute and outside the handler. A null list makes
         // Enumerable.Select throw ArgumentNullException, and two entries, for example ids 3 and
         // 5, become two service ReconfigData objects.
         List<DiagnosticInterface.ReconfigData> reconfigDatas = reconfigs.Select(r => new DiagnosticInterface.ReconfigData(r.ReconfigId, r.ReconfigValue)).ToList();
         ExecutionHandler.Execute(() =>
         {
            WcfSession.CommunicationProxy.PerformReconfigurations(reconfigDatas);
         });
      }

      public bool GetAvailableReconfigurations(out List<IReconfigData> availableReconfigurations)
      {
         ThrowIfFaultedState();

         // The caller always gets a list: it is empty when the service reports false.
         availableReconfigurations = new List<IReconfigData>();
         List<DiagnosticInterface.ReconfigData> availableReconfigurationsTmp = null;
         bool result = false;
         ExecutionHandler.Execute(() =>
         {
            result = WcfSession.CommunicationProxy.GetAvailableReconfigurations(out availableReconfigurationsTmp);
         });
         
         // The service list is read only when the result is true. Each entry is wrapped in the
         // tool's ReconfigData, so two entries yield two items in the same order.
         if (result)
            availableReconfigurations.AddRange(availableReconfigurationsTmp.Select(reconfig => new ReconfigData(reconfig)));

         return result;
      }

      public void ReadStatusOfBicSchemas(out string bicSchemaStatus, out IServerErrorInfo serverErrorInfo)
      {
         ThrowIfFaultedState();

         string bicSchemaStatusTmp = string.Empty;
         DiagnosticInterface.ServerErrorInfo serverErrorInfoTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The schema status comes back as a single string alongside the error info.
            serverErrorInfoTmp =
               WcfSession.CommunicationProxy.ReadStatusOfBicSchemas(out bicSchemaStatusTmp);
         });
         bicSchemaStatus = bicSchemaStatusTmp;
         serverErrorInfo = new ServerErrorInfo(serverErrorInfoTmp);
      }

      public void StartListeningOnIOActivationForbiddenCondition()
      {
         ThrowIfFaultedState();

         ExecutionHandler.Execute(() =>
         {
            // After this call the service may send callbacks, which surface through
            // IOActivationForbiddenEvent.
            WcfSession.CommunicationProxy.StartListeningOnIOActivationForbiddenCondition();
         });
      }

      public void StopListeningOnIOActivationForbiddenCondition()
      {
         ThrowIfFaultedState();

         ExecutionHandler.Execute(() =>
         {
            // Asks the service to stop the callbacks that
            // StartListeningOnIOActivationForbiddenCondition began.
            WcfSession.CommunicationProxy.StopListeningOnIOActivationForbiddenCondition();
         });
      }

      public void UploadConfigFileToIxrano(string bicProgramId, byte[] bicConfigFile, out Infrastructure.Communication.Diagnostic.UploadBicProjectResult uploadBicProjectResult)
      {
         ThrowIfFaultedState();

         // Starts as InternalError, so the converted result is the InternalError mapping if no assignment
         // happens.
         DiagnosticInterface.UploadBicProjectResult uploadBicProjectResultTmp = DiagnosticInterface.UploadBicProjectResult.InternalError;
         ExecutionHandler.Execute(() =>
         {
            uploadBicProjectResultTmp = WcfSession.CommunicationProxy.UploadConfigFileToIxrano(bicProgramId, bicConfigFile);
         });
         uploadBicProjectResult = Utils.ConvertToUploadBicResult(uploadBicProjectResultTmp);
      }

      public void DownloadBicConfigFile(string bicProgramId, out byte[] bicBuffer, out Infrastructure.Communication.Diagnostic.DownloadBicProjectResult downloadBicProjectResult)
      {
         ThrowIfFaultedState();

         DiagnosticInterface.DownloadBicProjectResult downloadBicProjectResultTmp = DiagnosticInterface.DownloadBicProjectResult.InternalError;
         byte[] bicFileBufferTmp = null;
         ExecutionHandler.Execute(() =>
         {
            // The result code and the file bytes come from one call. The buffer stays null if the
            // proxy does not assign it.
            downloadBicProjectResultTmp = WcfSession.CommunicationProxy.DownloadBicConfigFile(bicProgramId, out bicFileBufferTmp);
         });
         // The result is converted before the buffer is copied out. The two are independent, so
         // the caller must check the result before trusting the buffer.
         downloadBicProjectResult = Utils.ConvertToDownloadBicResult(downloadBicProjectResultTmp);
         bicBuffer = bicFileBufferTmp;
      }

      public void Dispose()
      {
         // After an explicit Dispose, SuppressFinalize removes the finalizer call.
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      private void Dispose(bool disposing)
      {
         // A second call returns at once, because _disposed is already true.
         if (_disposed) return;

         // The session is released only on the explicit path. The finalizer leaves it untouched.
         if (disposing) WcfSession.Dispose();
         _disposed = true;
      }

      ~WCFCommunicationDispatcher()
      {
         // Reached only if Dispose was never called, because Dispose suppresses finalization.
         Dispose(false);
      }

      #endregion

      #region Callback method
      private void OnProgressCallBackEvent(DiagnosticInterface.Progress progress)
      {
         // Each service Progress is wrapped in a new tool Progress. With no subscribers, the
         // null-conditional call does nothing.
         ProgressCallBackEvent?.Invoke(new Progress(progress));
      }

      private void OnIOActivationForbiddenCallBackEvent(bool conditionValue)
      {
         // The bool from the service is passed through unchanged.
         IOActivationForbiddenEvent?.Invoke(conditionValue);
      }

      void ServiceChannelClosed(object sender, EventArgs e)
      {        
         // A normal close notifies subscribers but leaves _isFaulted false, so later requests
         // still go to the proxy.
         CommunicationFaultedEvent?.Invoke();
      }

      void ServiceChannelFaulted(object sender, EventArgs e)
      {
         // The flag is set before subscribers are notified, so a handler that issues a request
         // during the event already gets the exception.
         _isFaulted = true;        
         CommunicationFaultedEvent?.Invoke();
      }
      #endregion

      private void ThrowIfFaultedState()
      {
         // Called first in every public request method, before any temporaries are built or the
         // proxy is used.
         if (_isFaulted)
         {
            throw new Exceptions.CommunicationException("Communication channel is faulted");
         }
      }
   }
}
