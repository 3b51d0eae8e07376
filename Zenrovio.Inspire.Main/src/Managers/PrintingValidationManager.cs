/*
 * Keeps printing settings derived from the installed printers and the default page settings:
 * whether printing is available, whether the preview matches the paper, the margins and the paper
 * kind. One shared instance is created on first access. Its values stay at the field defaults
 * (printing unavailable, Letter paper, margins of 100) until ReValidateSettings runs
 * CheckInstalledPrinters. Margins and paper sizes are in hundredths of an inch.
 */
namespace Zenrovio.Inspire.Main.Managers
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// Class PrintingValidationManager.
    /// </summary>
    internal sealed class PrintingValidationManager
    {
        /// <summary>
        /// The m_instance
        /// </summary>
        static PrintingValidationManager m_instance;

        /// <summary>
        /// The m_printing available
        /// </summary>
        private bool m_printingAvailable;
        /// <summary>
        /// The m_is correct preview
        /// </summary>
        private bool m_isCorrectPreview;
        /// <summary>
        /// The m_printing margins
        /// </summary>
        private Margins m_printingMargins =  new Margins(100, 100, 100, 100);
        /// <summary>
        /// The m_paper kind
        /// </summary>
        private PaperKind m_paperKind = PaperKind.Letter;

        /// <summary>
        /// Prevents a default instance of the <see cref="PrintingValidationManager"/> class from being created.
        /// </summary>
        private PrintingValidationManager()
		{
		}

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static PrintingValidationManager Instance
        {
            // Created lazily on the first read and reused after that.
            get
            {
                if (m_instance == null)
                {
                    m_instance = new PrintingValidationManager();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Res the validate settings.
        /// </summary>
        public void ReValidateSettings()
        {
            // Goes through Instance, which is this object whenever the method is called on the
            // shared instance.
            Instance.CheckInstalledPrinters();
        }

        /// <summary>
        /// Gets a value indicating whether [printing available].
        /// </summary>
        /// <value><c>true</c> if [printing available]; otherwise, <c>false</c>.</value>
        public bool PrintingAvailable
        {
            get { return this.m_printingAvailable; }
            private set
            {
                this.m_printingAvailable = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is correct preview.
        /// </summary>
        /// <value><c>true</c> if this instance is correct preview; otherwise, <c>false</c>.</value>
        public bool IsCorrectPreview
        {
            get { return this.m_isCorrectPreview; }
            private set
            {
                m_isCorrectPreview = value;
            }
        }

        /// <summary>
        /// Checks the installed printers.
        /// </summary>
        private void CheckInstalledPrinters()
        {
            PrinterSettings.StringCollection StringCollection = null;
            try
            {
                // Reading InstalledPrinters can throw Win32Exception, which is handled below by
                // marking both printing and preview as unavailable.
                StringCollection = PrinterSettings.InstalledPrinters;
                // Set before the paper checks, which can only clear it. When the printer list is
                // empty or the default printer is invalid, it stays true.
                IsCorrectPreview = true;
                PrintingAvailable =  (StringCollection != null && StringCollection.Count > 0);
            }
            catch(System.ComponentModel.Win32Exception)
            {
                PrintingAvailable = false;
                IsCorrectPreview = false;
            }
            
            if(PrintingAvailable)
            {
                // A new PageSettings reflects the default printer, so the checks below concern
                // that printer only.
                PageSettings pageSettings = new PageSettings();
                // An invalid default printer turns printing off even though printers are
                // installed, and applies the 500-left margins with Custom paper.
                if (!pageSettings.PrinterSettings.IsValid)
                {
                    PrintingAvailable = false;
                    PrintingPaperKind = PaperKind.Custom;
                    PrintingMargins = new Margins(500,200,300,200);
                    return;
                }
                PaperSize paperSize = null;
                try
                {
                    // This read acts as a probe: if it throws InvalidPrinterException, the preview
                    // is marked incorrect and the fallback margins and Custom paper are applied.
                    paperSize = pageSettings.PaperSize;
                }
                catch (InvalidPrinterException)
                {
                    IsCorrectPreview = false;
                    PrintingMargins = new Margins(500, 200, 300, 200);
                    PrintingPaperKind = PaperKind.Custom;
                    return;
                }

                // A4 gets a left margin of 400 (4 inches), while the other cases below use 500;
                // right, top and bottom follow the Margins constructor order.
                if (pageSettings.PaperSize.Kind == PaperKind.A4)
                {
                    PrintingMargins = new Margins(400, 200, 200, 200);
                    PrintingPaperKind = PaperKind.A4;
                }
                else if ((pageSettings.PaperSize.Kind == PaperKind.Letter) ||
                    (pageSettings.PaperSize.Kind == PaperKind.Custom &&
                    pageSettings.PaperSize.Height == 1100 &&
                    pageSettings.PaperSize.Width == 850))
                {
                    // Reached for Letter, or for a Custom size 850 wide by 1100 high, which is 8.5
                    // by 11 inches and matches Letter.
                    PrintingMargins = new Margins(500, 200, 300, 200);
                    PrintingPaperKind = PaperKind.Letter;
                }
                else
                {
                    // Any other paper keeps printing available but marks the preview as not
                    // matching and falls back to Custom.
                    IsCorrectPreview = false;
                    PrintingMargins = new Margins(500, 200, 300, 200);
                    PrintingPaperKind = PaperKind.Custom;
                }
            }
            else
            {               
                // No installed printers, or enumeration failed: fallback margins with Custom
                // paper.
                PrintingMargins = new Margins(500, 200, 300, 200);
                PrintingPaperKind = PaperKind.Custom;
            }
        }

        /// <summary>
        /// Gets the printing margins.
        /// </summary>
        /// <value>The printing margins.</value>
        public Margins PrintingMargins
        {
            get { return this.m_printingMargins; }
            private set
            {
                  this.m_printingMargins = value;
            }
        }

        /// <summary>
        /// Gets the paper kind.
        /// </summary>
        /// <value>The paper kind.</value>
        public PaperKind PrintingPaperKind
        {
            // Each read queries the default printer. The stored kind is returned only if that
            // printer lists a paper size of that kind, otherwise Custom; for example, after A4 is
            // stored, a printer offering only Letter reads back Custom.
            get
            {
                PageSettings pageSettings = new PageSettings();
                IEnumerator paperSizes = pageSettings.PrinterSettings.PaperSizes.GetEnumerator();
                while (paperSizes.MoveNext())
                {
                    if ((paperSizes.Current as PaperSize).Kind == this.m_paperKind)
                    {
                        return this.m_paperKind;
                    }
                }
                return PaperKind.Custom;
            }
            private set
            {
                // Writes only store the kind; the printer check happens on each read.
                if (this.m_paperKind != value)
                {
                    this.m_paperKind = value;
                }
            }
        }

    }
}
