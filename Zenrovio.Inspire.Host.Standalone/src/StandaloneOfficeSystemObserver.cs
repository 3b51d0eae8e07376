/*
 * Lets a standalone office system edit an audiogram. The incoming bytes are loaded into an editor
 * view model, and the editor is shown as a modal dialog owned by the top-level window. The edited
 * bytes are returned only when the dialog result is true; otherwise the original bytes are handed
 * back. The launch method always returns true and reports the same blob version it loaded with.
 * Printing is delegated to a print menu item's action.
 */
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem.StandAlone;
using System;

namespace Zenrovio.Inspire.Host.Standalone
{
    public class StandaloneOfficeSystemObserver : IStandaloneObserver
    {
        public bool LaunchStandaloneAudiogramModule(
            byte[] audiogramData,
            out byte[] updatedAudiogramData,
            out bool didUpdateAudiogramData,
            out int audiogramBlobNoahVersion,
            out bool printAudiogram)
        {
            // The same constant is used to load the data and is reported back to the caller.
            const int supportedBlobVersion = 200;
            var audiogramEditorVM = new AudiogramEditorViewModel(null, null, null);
            audiogramEditorVM.SetAudiogramData(audiogramData, supportedBlobVersion);

            var audiogramTool = new AudiogramEditor { DataContext = audiogramEditorVM };

            InspireBootstrapper.Instance.SetTopLevelWindowAsOwner(audiogramTool);

            var dlgResult = audiogramTool.ShowDialog();
            // A null or false dialog result is treated as cancel.
            if (dlgResult.HasValue && dlgResult.Value)
            {
                updatedAudiogramData = audiogramEditorVM.GetAudiogramData();
                didUpdateAudiogramData = true;
            }
            else
            {
                updatedAudiogramData = audiogramData;
                didUpdateAudiogramData = false;
            }

            // The print request is read whether or not the audiogram was updated.
            printAudiogram = audiogramEditorVM.ShouldPrintAfterClose;

            audiogramBlobNoahVersion = supportedBlobVersion;
            return true;
        }

        public void PrintAudiogram()
        {
            var printMenuItem = new MenuItem_Zenrovio_Print();
            printMenuItem.Action(7);
        }
    }
}
