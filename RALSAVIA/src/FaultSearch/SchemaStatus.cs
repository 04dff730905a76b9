/*
 * Polls the product in a background task about once per second, for the status of selected BIC
 * schemas and for freeze frames of the project's DTCs. It raises events when a schema's status
 * changes, and when a new freeze frame matches or does not match the BIC program read at start-up.
 * The constructor starts the polling, and Dispose only sets a flag that the loop checks. All
 * events are raised on the background thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Obvavia;
using Obvavia.Errors.Exceptions;
using Ixrano.RALSAVIA.DiagnosticInterface;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.Taldanex.LogFramework;
using Ralsavia.Model;
using Ixrano.RALSAVIA.Logic;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
    public class SchemaStatus : IDisposable
    {
        private readonly IDiagnosticCommunicationDispatcher _diagnosticCommunicationDispatcher;

        private readonly int[] _schemaIndices;

        private readonly Infrastructure.Resource.DTC.IDtc[] _dtcList;
        /// <summary>
        /// Null per index until the first successful read; keyed by exactly the indices passed in.
        /// </summary>
        private Dictionary<int, bool?> _lastReadStatus;

        public delegate void FreezeFrameHandler(RalsaviaFreezeFrame frame);

        public delegate void FreezeFrameMismatch();

        public delegate void SchemaStatusHandler(int schema, bool schemaStatus);

        public event SchemaStatusHandler OnSchemaStatusChanged;

        public event FreezeFrameHandler OnFreezeFrameAvailable;
        public event FreezeFrameMismatch OnFreezeFrameMismatch;

        /// <summary>
        /// Keyed by DTC unique id and never cleared, so each DTC's freeze frame is reported at most
        /// once per instance.
        /// </summary>
        private readonly Dictionary<uint, RalsaviaFreezeFrame> _activeFreezeFrames = new Dictionary<uint, RalsaviaFreezeFrame>();
        private bool _shutDown;

        private IBicProgram _bicProgram;

        public SchemaStatus(IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher, int[] schemaIndices)
        {
            _diagnosticCommunicationDispatcher = diagnosticCommunicationDispatcher;
            _schemaIndices = schemaIndices;
            _lastReadStatus = schemaIndices.ToDictionary(n => n, n => (bool?) null);
            _dtcList = ProjectHandler.Instance.Project.Product.ConfigurationPackage.DtcList.ToArray();
            // Polling starts inside the constructor, so handlers attached afterwards can miss
            // events from the first cycle.
            Task.Factory.StartNew(ReadStatus);
        }

        /// <summary>
        /// The loop ends when Dispose sets the flag, when a status read returns no data, or when
        /// any exception occurs. An exception is logged and raises no event.
        /// </summary>
        private void ReadStatus()
        {
            try
            {
                _bicProgram = GetBicProgram();

                while (!_shutDown)
                {
                    if (!ReadSchemaStatus())
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent($"BIC.ReadStatus did not return any data");
                        _shutDown = true;
                    }
                    else
                    {
                        ReadFreezeFrameStatus();
                        // Dispose takes effect only at the next loop check, so polling can
                        // continue for up to a second plus one read cycle.
                        Thread.Sleep(1000);
                    }
                }
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent($"General error in BIC.ReadStatus: {Utils.GetCompleteExceptionInfo(exception)}");
            }
        }

        public void Dispose()
        {
            _shutDown = true;
        }

        private void ReadFreezeFrameStatus()
        {
            List<RalsaviaFreezeFrame> freezeFrames = new List<RalsaviaFreezeFrame>();

            foreach (Infrastructure.Resource.DTC.IDtc dtc in _dtcList)
            {
                _diagnosticCommunicationDispatcher.ReadDtc(dtc.Id, out RalsaviaDtc readDtc, out _);
                // DTCs whose frame was already reported are skipped before the freeze frame is
                // requested.
                if (readDtc != null && !_activeFreezeFrames.ContainsKey(readDtc.UniqueId))
                {
                    _diagnosticCommunicationDispatcher.ReadFreezeFrame(readDtc, out RalsaviaFreezeFrame readFreezeFrame, out _);

                    if (readFreezeFrame != null && !_activeFreezeFrames.ContainsKey(readDtc.UniqueId))
                    {
                        freezeFrames.Add(readFreezeFrame);
                    }
                }
            }

            foreach (RalsaviaFreezeFrame freezeFrame in freezeFrames)
            {
                // The frame is stored whether or not it matches, so a mismatch is raised only once
                // for that DTC.
                _activeFreezeFrames.Add(freezeFrame.Dtc.UniqueId, freezeFrame);

                // Compares against the checksum of the program read at start-up; a mismatch event
                // carries no frame.
                if (freezeFrame.ProgramID == _bicProgram.Checksum.ToString())
                {
                    OnFreezeFrameAvailable?.Invoke(freezeFrame);
                }
                else
                {
                    OnFreezeFrameMismatch?.Invoke();
                }
            }
        }

        private bool ReadSchemaStatus()
        {
            _diagnosticCommunicationDispatcher.ReadStatusOfBicSchemas(out string data, out _);

            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            // The data is comma-separated status codes indexed by schema index, and "0" means
            // true. An index beyond the list throws, which ends polling through the catch in
            // ReadStatus.
            string[] res = data.Split(',');

            foreach (int schemaIndex in _schemaIndices)
            {
                string statusCode = res[schemaIndex];
                bool schemaStatus = statusCode == "0";

                // On the first read the last status is seeded with the opposite value, so every
                // schema raises one event. Example: data "0,3", indices {0,1}: schema 0 reports
                // true and schema 1 reports false on the first cycle.
                if (_lastReadStatus[schemaIndex] == null)
                {
                    _lastReadStatus[schemaIndex] = !schemaStatus;
                }

                if (schemaStatus != _lastReadStatus[schemaIndex])
                {
                    OnSchemaStatusChanged?.Invoke(schemaIndex, schemaStatus);
                    _lastReadStatus[schemaIndex] = schemaStatus;
                }
            }

            return true;
        }

        private IBicProgram GetBicProgram()
        {
            // Error info is discarded; if the data cannot be parsed, CreateInstance throws into
            // ReadStatus, and polling stops before any status read.
            _diagnosticCommunicationDispatcher.ReadBicProgram(out string programData, out List<FidsItem> _, out IServerErrorInfo _);
            return new BicProgramFactory().CreateInstance(programData);
        }
    }
}
