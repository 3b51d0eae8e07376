/*
 * Saves a right and a left fitting, linked as siblings, in a fresh standalone office-system
 * folder. It reads the sessions back through OfficeSystemUtil into the sessions view model and
 * expects one row whose product name gives each ear's product after its translated side label.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Standalone;
using StringKeys = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.GlobalViews.WPF.Tests
{
    /// <summary>
    /// The session list: a binaural fitting saved in the standalone office system is listed as one row.
    /// </summary>
    public class SessionListTests
    {
        [Fact]
        public void BinauralFittingWithTwoProductsNamesEachProductWithItsOwnEar()
        {
            // Each run points the standalone root at a new, uniquely named temp folder, so
            // sessions saved by other runs cannot add rows to the list read below.
            SARoot.Instance.Initialize(new object[] { Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid().ToString("N")), null });
            OfficeSystemFitting right = OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting));
            right.Side = OfficeSystemSide.Right;
            right.ProductName = "Model R";
            OfficeSystemFitting left = OfficeSystemFitting.Create(new OfficeSystemInfo(OfficeSystemType.Fitting));
            left.Side = OfficeSystemSide.Left;
            left.ProductName = "Model L";
            // The sibling link is set on the right fitting only, and before either fitting is
            // saved.
            right.Sibling = left;
            right.Save();
            left.Save();

            SwapFitSessionsViewModel sessions = new SwapFitSessionsViewModel(null);
            sessions.UpdateSessions(OfficeSystemUtil.GetSessionItems(item => false));

            // The left ear is expected first, though the right fitting was created and saved
            // first, with ", " between the two parts; Single also fails if the pair came back as
            // two rows.
            Assert.Equal(UITranslator.GetString(StringKeys.Fitting_ProductSelection_ProductSelectionSide_Left) + ": Model L, "
                + UITranslator.GetString(StringKeys.Fitting_ProductSelection_ProductSelectionSide_Right) + ": Model R",
                sessions.RetrievedActions.Single().ProductName);
        }
    }
}
