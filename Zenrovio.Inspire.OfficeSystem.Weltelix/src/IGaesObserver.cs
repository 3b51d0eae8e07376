using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Interface that handles notifications from GaesRoot back to the GaesView class
    /// </summary>
    public interface IGaesObserver
    {
        /// <summary>
        /// Determines the path of the executable.
        /// </summary>
        /// <returns>The path of the executable if it exists, empty string otherwise</returns>
        string ExecutablePath();

        /// <summary>
        /// Executes a method on the UI thread.
        /// </summary>
        /// <param name="method">The method to execute.</param>
        /// <param name="args">Arguments of the method.</param>
        void ExecuteOnUIThread(System.Delegate method, params object[] args);

        /// <summary>
        /// Invokes the shutdown.
        /// </summary>
        void InvokeShutdown();

        /// <summary>
        /// Determines whether Inspire is dirty.
        /// </summary>
        /// <returns>True if Inspire is dirty, False otherwise</returns>
        bool IsDirty();

        /// <summary>
        /// Shows the patient prompt screen OR resets the view
        /// </summary>
        /// <param name="displaySavePrompt">if set to <c>true</c> [display save prompt].</param>
        void NavigateToWelcome(bool displaySavePrompt);

        /// <summary>
        /// Determines whether [is session active].
        /// </summary>
        /// <returns>
        /// True if session is active, False otherwise
        /// </returns>
        bool IsSessionActive();

        /// <summary>
        /// Restores the cursor.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        void RestoreCursor(CursorType cursorType);

        /// <summary>
        /// Sets the cursor.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        void SetCursor(CursorType cursorType);

        /// <summary>
        /// Sets the title of Inspire
        /// </summary>
        /// <param name="title">The title.</param>
        void SetTitle(string title);

        /// <summary>
        /// Shows the debug message.
        /// </summary>
        /// <param name="message">The message.</param>
        void ShowDebugMessage(string message);

        /// <summary>
        /// Shows the save dialog.
        /// </summary>
        /// <param name="promptOverride">The prompt override.</param>
        /// <returns>True if save dialog shows, False otherwise</returns>
        bool ShowSaveDialog(string promptOverride);

        /// <summary>
        /// Displays a Gaes style message box
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="caption">The caption of the message dialog</param>
        /// <param name="buttons">The button types desired to be show.</param>
        /// <param name="icon">The icon that should show.</param>
        /// <returns>True if allowed to be shown, False otherwise</returns>
        bool ShowUIMessageBox(string message, string caption, ButtonTypes buttons, IconTypes icon);
        
        /// <summary>
        /// Closes an open splash screen. Use to close the splash screen when checking software is running.
        /// </summary>
        void CloseSplashScreen();
        
        /// <summary>
        /// Aborts a switch patient request (outside of a Gaes request)
        /// </summary>
        /// <returns>True if the switch patient operation should be aborted, false otherwise</returns>
        bool AbortSwitchPatient();
        
        /// <summary>
        /// Launches the standalone audiogram wizard.
        /// </summary>
        /// <param name="audiogramData">The audiogram data.</param>
        /// <param name="updatedAudiogramData">The updated audiogram data.</param>
        /// <param name="didUpdateAudiogramData">Update Yes/No.</param>
        /// <param name="audiogramBlobGaesVersion">The audiogram blob gaes version.</param>
        /// <param name="printAudiogram">Do we need to print the audiogram.</param>
        bool LaunchStandaloneAudiogramModule(byte[] audiogramData, out byte[] updatedAudiogramData, out bool didUpdateAudiogramData, out int audiogramBlobGaesVersion, out bool printAudiogram);

        /// <summary>
        /// Prints the audiogram.
        /// </summary>
        void PrintAudiogram();
    }
}
