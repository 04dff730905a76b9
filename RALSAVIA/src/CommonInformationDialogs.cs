/*
 * Shows fixed, localized message boxes for common situations such as connection, saving, ECU read,
 * project import and BCI support problems. Every method follows the same steps: it saves
 * Mouse.OverrideCursor, clears it, shows the message through ExtendedMessageBox.SafeShow and then
 * puts the saved cursor back. Clearing the override means the normal pointer shows over the box
 * even while the caller has a busy cursor set. The title and body both come from Utils.GetText
 * resource keys. Only the spare part adaption method reports which button the user pressed.
 */
using System;

using System.Windows;
using System.Windows.Input;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Stateless helpers; the only shared state they touch is the application-wide
    /// Mouse.OverrideCursor, which each method leaves as it found it.
    /// </summary>
    public static class CommonInformationDialogs
    {
        public static void ShowConnectToVehicleFirstMessage()
        {
            // Keep whatever override the caller set (often a wait cursor, possibly null) so it can
            // be restored after the box returns.
            var cursor = Mouse.OverrideCursor;
            // Null removes the override, so WPF falls back to each element's own cursor while the
            // message is up.
            Mouse.OverrideCursor = null;
            // The box offers Yes and No, but the result is dropped, so the caller cannot tell
            // which button was pressed.
            ExtendedMessageBox.SafeShow(Utils.GetText("ConnectToVehicleFirstText"), Utils.GetText("ConnectHeader"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Question);
            // Restore the caller's cursor; without this a busy cursor set before the call would be
            // lost for the rest of the operation.
            Mouse.OverrideCursor = cursor;
        }

        public static void ActOnErrorSavingProjectMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("ErrorSavingProjectText"), Utils.GetText("ErrorSavingProjectHeader"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowOperationResultToBigMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("OperationResultToBigText"), Utils.GetText("OperationResultToBigHeader"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowToggleNotRelevantMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("TogglenotSupportedText"), Utils.GetText("TogglenotSupportedHeader"), ExtendedMessageBoxButton.YesNo,
                ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowBciNotSupportedMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("NoSupportForBciText"), Utils.GetText("NoSupportForBciLabel"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }
		
		public static void ShowUnsupportedFeaturesInBciMessage()
		{
			var cursor = Mouse.OverrideCursor;
			Mouse.OverrideCursor = null;
			// Uses the Information image, while the other BCI notices in this class use Warning.
			ExtendedMessageBox.SafeShow(Utils.GetText("UnsupportedFeaturesInBciText"), Utils.GetText("UnsupportedFeaturesInBciLabel"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Information);
			Mouse.OverrideCursor = cursor;
		}

        public static void ShowAnErrorOccurredWhileCreatingTheProjectMessage(Exception ex)
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            // The text is taken only from the resource keys, so the message is the same whatever
            // exception is passed in.
            ExtendedMessageBox.SafeShow(Utils.GetText("AnErrorOccurredCreatingProjectText"), Utils.GetText("AnErrorOccurredCreatingProjectLabel"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowNoCompilerSupportMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("NoCompilerSupportText"), Utils.GetText("NoCompilerSupportLabel"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowAnCommunicationErrorOccurredMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            // The header reuses the generic ErrorText key rather than a key of its own.
            ExtendedMessageBox.SafeShow(Utils.GetText("CommunicationFaultedText"), Utils.GetText("ErrorText"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowGeneralErrorOccurredMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("AnGeneralErrorOccurredText"), Utils.GetText("AnGeneralErrorOccurredLabel"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowCouldNotReadFromEcuMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("CouldNotReadFromEcuText"), Utils.GetText("CouldNotReadFromEcuLabel"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        /// <returns>True when the user chose to perform the spare part adaption.</returns>
        public static bool ShowSparepartAdaptionNeedsToBePerformedMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            // Unlike the other methods, the chosen button is kept so it can be returned once the
            // cursor has been restored.
            var result = ExtendedMessageBox.SafeShow(Utils.GetText("SparePartAdaptionNeedsToBePerformedText"), Utils.GetText("SparePartAdaptionNeedsToBePerformedHeader"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
            // Only Yes gives true; No or any other result, such as the box being dismissed another
            // way, gives false.
            return result == ExtendedMessageBoxResult.Yes;
        }

        /// <summary>
        /// The bus and truck variants of each import check share one header key and differ only in
        /// the body text key.
        /// </summary>
        public static void ShowProductTypeDiffersInImportLogicDiagramForBusMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("ProductTypeDiffersImportLogicDiagramBusText"), Utils.GetText("ProductTypeDiffersImportLogicDiagramLabel"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowProductTypeDiffersInImportProjectForBusMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("ProductTypeDiffersImportProjectBusText"), Utils.GetText("ProductTypeDiffersImportProjectLabel"), ExtendedMessageBoxButton.YesNo,
                ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Truck counterpart of the bus logic diagram message; it uses the same header key with the
        /// truck-specific text.
        /// </summary>
        public static void ShowProductTypeDiffersInImportLogicDiagramForTruckMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("ProductTypeDiffersImportLogicDiagramTruckText"), Utils.GetText("ProductTypeDiffersImportLogicDiagramLabel"),
                ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// Truck counterpart of the bus project import message, again sharing its header key.
        /// </summary>
        public static void ShowProductTypeDiffersInImportProjectForTruckMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            ExtendedMessageBox.SafeShow(Utils.GetText("ProductTypeDiffersImportProjectTruckText"), Utils.GetText("ProductTypeDiffersImportProjectLabel"), ExtendedMessageBoxButton.YesNo,
                ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }

        public static void ShowWriteProjectBciIsInFieldTestStatusMessage()
        {
            var cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = null;
            // Warns before writing a project whose BCI has field test status; like most methods
            // here, it returns nothing to the caller.
            ExtendedMessageBox.SafeShow(Utils.GetText("WriteProjectBciInFieldTestStatusText"),
                Utils.GetText("WriteProjectBciInFieldTestStatusLabel"), ExtendedMessageBoxButton.YesNo,
                ExtendedMessageBoxImage.Warning);
            Mouse.OverrideCursor = cursor;
        }
    }
}
