/*
 * Creates a duplex TCP (localhost) client to a local diagnostic service, exposing the channel as
 * CommunicationProxy and the callback object that receives service-to-client calls. The
 * constructor builds and opens the channel synchronously, logging warnings rather than throwing on
 * setup failures. Dispose later closes the channel once, or the finalizer aborts it.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Ixrano.RALSAVIA.DiagnosticInterface;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class WCFSession : IDisposable
    {
        private ProgressCallback _callBack;
        private bool _disposed;
        private DuplexChannelFactory<IRalsavia> _duplexChannelFactory;

        public WCFSession()
        {
            // The constructor blocks on this task, so the proxy and callback are set (or left
            // null) before the constructor returns.
            var task = Task.Factory.StartNew(InitializeCommunicationChannel);
            task.Wait();
        }

        public IRalsavia CommunicationProxy { get; private set; }

        public ProgressCallback CallBack
        {
            get { return _callBack; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~WCFSession()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both paths release communication once, kept to a single attempt by _disposed; the
        /// finalizer only aborts, so that thread never blocks on a close.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                CloseCommunication(disposing);
                _disposed = true;
            }
        }

        private void InitializeCommunicationChannel()
        {
            try
            {
                _callBack = new ProgressCallback();
                // The callback instance is passed to the factory so the service can call back into
                // it; timeouts are unlimited at the binding level, and message and buffer sizes
                // are capped at 100000000 bytes. No transport security: Windows authentication needs a
                // domain, and the server is on this machine.
                _duplexChannelFactory = new DuplexChannelFactory<IRalsavia>(new InstanceContext(_callBack), new NetTcpBinding(SecurityMode.None)
                {
                    SendTimeout = TimeSpan.MaxValue,
                    ReceiveTimeout = TimeSpan.MaxValue,
                    MaxBufferSize = 100000000,
                    MaxReceivedMessageSize = 100000000
                },
                    new EndpointAddress("net.tcp://localhost/RALSAVIA/RalsaviaCommunicationChannel"));

                CommunicationProxy = _duplexChannelFactory.CreateChannel();

                if (CommunicationProxy == null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Communication channel could not be created");
                }

                ((IClientChannel)CommunicationProxy).OperationTimeout = new TimeSpan(0, 0, 10, 1);

                // Opening is attempted only if the channel is not already open; a failure here is
                // logged but the proxy is kept.
                if (((IClientChannel)CommunicationProxy).State != CommunicationState.Opened)
                {
                    try
                    {
                        ((IClientChannel)CommunicationProxy).Open();
                    }
                    catch (Exception ex)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not initiate communication channel. " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure before opening leaves CommunicationProxy null, which callers can
                // check.
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not initiate communication channel. " + ex.Message);
                CommunicationProxy = null;
            }
        }

        private void CloseCommunication(bool close)
        {
            try
            {
                // Only a channel in the Opened state is closed and disposed, together with its
                // factory, on an explicit Dispose; otherwise the channel and factory are aborted.
                if (close && CommunicationProxy != null && ((IClientChannel)CommunicationProxy).State == CommunicationState.Opened)
                {
                    ((IClientChannel)CommunicationProxy).Close();
                    ((IClientChannel)CommunicationProxy).Dispose();

                    _duplexChannelFactory.Close();
                }
                else
                {
                    if (CommunicationProxy != null)
                    {
                        ((IClientChannel)CommunicationProxy).Abort();
                    }

                    if (_duplexChannelFactory != null)
                    {
                        _duplexChannelFactory.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to close communcation channel. " + ex.Message);
            }
        }
    }
}
