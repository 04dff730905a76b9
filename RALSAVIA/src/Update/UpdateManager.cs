/*
 * Reads which update increments are installed for this application and feeds them into the
 * resource configuration. SetupUpdates drives the flow: it asks GetInstalledIncrements for the
 * increments, has them interpreted, copies the resulting data-increment root paths into the passed
 * properties, and then records the highest installed increment id in the global configuration.
 * Both query methods build a contract from the injected version information through CreateContract
 * and ask the injected factory for an update handler on PropertiesHandler.UpdatePath. Update
 * framework failures are logged as serious events and become an empty list, a false return or an
 * early exit instead of an exception.
 */
using Ixrano.RALSAVIA.Application.ConfigurationProperties;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.Taldanex.ApplicationFramework;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.UpdateFramework;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Application.Update
{
    class UpdateManager
    {
        /// <summary>
        /// Supplies the application and the four version numbers that CreateContract turns into a
        /// contract for the update handler.
        /// </summary>
        private readonly IUpdateConfigurationInformation _updateConfigurationInformation;
        private readonly IFileSystemCommunicator _fileSystem;
        private readonly IUpdateFactory _updateFactory;

        public UpdateManager(IUpdateConfigurationInformation updateConfigurationInformation, IFileSystemCommunicator fileSystem, IUpdateFactory updateFactory)
        {
            _updateConfigurationInformation = updateConfigurationInformation;
            _fileSystem = fileSystem;
            _updateFactory = updateFactory;
        }

        /// <summary>
        /// Setup the updates
        /// </summary>
        /// <param name="resourceFrameworkConfigurationProperties">The ResourceFramework configuration properties that holds setting for updates</param>
        public void SetupUpdates(ResourceFrameworkConfigurationProperties resourceFrameworkConfigurationProperties)
        {
            // Comes back empty rather than throwing when no contract can be made or the update
            // framework fails, so interpretation still receives a collection.
            SortedList<int, IIncrementDescriptor> installedIncrements = GetInstalledIncrements();

            ITaldanex3IncrementInterpretation taldanex3IncrementInterpretation = null;
            try
            {
                // A caught failure here leaves the interpretation null, which the check below
                // turns into an early return after the event has been logged.
                taldanex3IncrementInterpretation = UpdateFactory.InterpreteAsTaldanex3Increment(installedIncrements);
            }
            catch (UpdateFrameworkException e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Unable to interprete increments. " + e.GetCompleteExceptionInfo());
            }

            // Covers both a caught exception and a null result; in either case
            // DataIncrementRootPaths and the configured increment are left unchanged.
            if (taldanex3IncrementInterpretation == null)
            {
                return;
            }

            resourceFrameworkConfigurationProperties.DataIncrementRootPaths = taldanex3IncrementInterpretation.RalsaviaDataIncrementRootPaths;

            // Builds a second contract and handler independently of the first query; if this one
            // fails, the root paths above are already set but Configuration.Increment keeps its
            // previous value.
            if (GetMaximumInstalledIncrementId(out int maximumInstalledIncrementId))
            {
                // Stored as the decimal string of the id, so an id of 7 becomes "7".
                ConfigurationManager.Configuration.Increment = maximumInstalledIncrementId.ToString();
            }
        }

        /// <summary>
        /// Get a list of the installed increments
        /// </summary>
        /// <returns>The installed increments</returns>
        public SortedList<int, IIncrementDescriptor> GetInstalledIncrements()
        {
            // Created up front so that a null contract or a caught UpdateFrameworkException still
            // returns an empty list instead of null.
            SortedList<int, IIncrementDescriptor> installedIncrements = new SortedList<int, IIncrementDescriptor>();
            try
            {
                IContract contract = CreateContract();

                if (contract == null)
                {
                    return installedIncrements;
                }

                // A new update handler is requested on every call; only UpdateFrameworkException
                // is caught here, and any other exception reaches the caller.
                installedIncrements = _updateFactory.GetUpdateHandler(PropertiesHandler.UpdatePath, _fileSystem, contract).GetInstalledIncrements();
            }
            catch (UpdateFrameworkException e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Unable to get installed increments. " + e.GetCompleteExceptionInfo());
            }

            return installedIncrements;
        }

        /// <summary>
        /// Get the maximum installed increment id
        /// </summary>
        /// <param name="maximumInstalledIncrementId">The maximum installed increment id that will be out</param>
        /// <returns>True if it was possible to get the maximum installed increment id, otherwise false</returns>
        public bool GetMaximumInstalledIncrementId(out int maximumInstalledIncrementId)
        {
            // Assigned first because an out parameter must be set on every path; callers see 0
            // whenever false is returned.
            maximumInstalledIncrementId = 0;

            try
            {
                IContract contract = CreateContract();

                if (contract == null)
                {
                    return false;
                }
            
                IUpdateHandler updateHandler = _updateFactory.GetUpdateHandler(PropertiesHandler.UpdatePath, _fileSystem, contract);

                maximumInstalledIncrementId = updateHandler.GetMaximumInstalledIncrementId();
            }
            catch (UpdateFrameworkException e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Unable to get maximum installed increment id. " + e.GetCompleteExceptionInfo());
                return false;
            }

            // Reached only when a contract was created and the handler returned an id without
            // throwing.
            return true;
        }

        /// <summary>
        /// Create the contract for the current application
        /// </summary>
        /// <returns>A contract</returns>
        public IContract CreateContract()
        {
            // Passes the application and its major, minor, revision and build numbers in that
            // order; a null result makes both query methods stop without touching the update path.
            return _updateFactory.CreateContract(_updateConfigurationInformation.Application, _updateConfigurationInformation.MajorNumber, _updateConfigurationInformation.MinorNumber, _updateConfigurationInformation.RevisionNumber, _updateConfigurationInformation.BuildNumber);
        }
    }
}
