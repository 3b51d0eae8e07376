/*
 * Exposes, for one ear, the side's display name and the auto real ear graph and legend images. It
 * loads both images from file paths held as static members of AutoRealEarViewModel. The side given
 * at construction picks the right-side paths for Side.Right and the left-side paths for any other
 * side.
 */
using System;
using System.Windows.Media.Imaging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AutoRealEar;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    public class FittingReportAutoRealEarGraphViewModel : ViewModelBase
    {
        #region Data Members

        // Used to specify whether this is a view model for the left or the right hearing instrument.
        private readonly Side _side;

        #endregion

        public FittingReportAutoRealEarGraphViewModel(Side side)
        {
            _side = side;
            SideName = FittingReportUtils.GetSideName(side);
        }

        #region Properties

        public string SideName { get; }

        public BitmapImage GraphImage
        {
            get
            {
                string pathname = _side == Side.Right ? AutoRealEarViewModel.RightGraphPathname : AutoRealEarViewModel.LeftGraphPathname;

                // A new bitmap is built on every read of the property, so each binding refresh
                // reads the file again.
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole file during EndInit, so the file is not kept open once
                // the image is built.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                // IgnoreImageCache makes WPF read the file again instead of reusing a cached image
                // for the same URI, so a graph rewritten at the same path shows its new content.
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(pathname);
                bitmap.EndInit();
                return bitmap;
            }
        }

        public BitmapImage GraphLegendImage
        {
            get
            {
                // Built the same way as GraphImage, but from the legend path for the side.
                string pathname = _side == Side.Right ? AutoRealEarViewModel.RightGraphLegendPathname : AutoRealEarViewModel.LeftGraphLegendPathname;

                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(pathname);
                bitmap.EndInit();
                return bitmap;
            }
        }

        #endregion
    }
}
