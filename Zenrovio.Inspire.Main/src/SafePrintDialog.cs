/*
 * Wraps a native print dialog and XPS printing, and keeps the chosen print queue, ticket and page
 * range between calls. Queue and ticket are filled lazily from the local print server's default
 * queue when they are first read. If there is no default printer, the queue stays null and the
 * ticket falls back to a blank one. ShowDialog copies the dialog's choices back only on Print or
 * Apply, and PrintDocument writes a paginator through an XpsDocumentWriter using the stored
 * ticket. The printable area comes from the queue's capabilities, or else from the ticket's media
 * size and orientation.
 */
using System;
using System.Drawing.Printing;
using System.Printing;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Serialization;

namespace Zenrovio.Inspire.Main
{
    public class SafePrintDialog
    {
        /// <summary>
        /// Return codes of NativePrintDialog.ShowDialog that this class checks.
        /// </summary>
        private const uint PrintDialogResultPrint = 1;
        private const uint PrintDialogResultApply = 2;

        private double _printableHeight;
        private double _printableWidth;
        private bool _heightUpdated;
        private bool _widthUpdated;

        private PrintQueue _printQueue;
        private PrintTicket _printTicket;
        private PageRangeSelection _pageRangeSelection;
        private PageRange _pageRange;

        /// <summary>
        /// Only fields that are still null are filled, so values set through the properties are
        /// kept. A null queue is looked up again on the next call.
        /// </summary>
        private void VerifyPrintSettings()
        {
            if (null == _printQueue)
            {
                _printQueue = DefaultPrintQueue();
            }
            if (null == _printTicket)
            {
                _printTicket = DefaultPrintTicket();
            }

        }

        private static PrintQueue DefaultPrintQueue()
        {
            // The printing permission is asserted only around print server access and is reverted
            // in finally.
            new PrintingPermission(PrintingPermissionLevel.DefaultPrinting).Assert();
            try
            {
                // Any exception here is treated as having no default printer.
                return new LocalPrintServer().DefaultPrintQueue;
            }
            catch (Exception)
            {
                // No default printer
                return null;
            }
            finally
            {
                PrintingPermission.RevertAssert();
            }

        }

        private PrintTicket DefaultPrintTicket()
        {
            new PrintingPermission(PrintingPermissionLevel.DefaultPrinting).Assert();
            PrintTicket ticket = null;
            try
            {
                // The queue's user ticket is preferred over its default ticket; a null queue gives
                // null, which becomes a new blank PrintTicket below.
                ticket = _printQueue?.UserPrintTicket ?? _printQueue?.DefaultPrintTicket;
            }
            catch (PrintSystemException)
            {
                ticket = null;
            }
            finally
            {
                PrintingPermission.RevertAssert();
            }
            return ticket ?? new PrintTicket();
        }

        /// <summary>
        /// Widths and heights are in 1/96-inch units, as the fallback values show.
        /// </summary>
        private void UpdateArea()
        {
            VerifyPrintSettings();
            PrintCapabilities capabilities = null;
            if (_printQueue != null)
            {
                capabilities = _printQueue.GetPrintCapabilities(_printTicket);
            }

            // Capability sizes are already oriented, so only the ticket-based fallback needs the
            // landscape swap.
            if ((null != capabilities) && (capabilities.OrientedPageMediaWidth != null) && (capabilities.OrientedPageMediaHeight != null))
            {
                _printableWidth = capabilities.OrientedPageMediaWidth.Value;
                _printableHeight = capabilities.OrientedPageMediaHeight.Value;
            }
            else
            {
                _printableWidth = 816; //8.5" page * 96dpi
                _printableHeight = 1056; //11" page * 96dpi

                if ((null != _printTicket.PageMediaSize) && (_printTicket.PageMediaSize.Width != null) && (_printTicket.PageMediaSize.Height != null))
                {
                    _printableWidth = _printTicket.PageMediaSize.Width.Value;
                    _printableHeight = _printTicket.PageMediaSize.Height.Value;
                }

                // For example, a 816 by 1056 ticket in landscape gives a width of 1056 and a
                // height of 816.
                if (null != _printTicket.PageOrientation)
                {
                    if ((_printTicket.PageOrientation == PageOrientation.Landscape) || (_printTicket.PageOrientation == PageOrientation.ReverseLandscape))
                    {
                        double temp = _printableWidth;
                        _printableWidth = _printableHeight;
                        _printableHeight = temp;
                    }
                }
            }
        }

        /// <summary>
        /// The stored queue and ticket are passed as they are, without the lazy defaults that the
        /// properties apply.
        /// </summary>
        public bool ShowDialog(Window window)
        {
            var printDialog = new NativePrintDialog
            {
                PrintTicket = _printTicket,
                PrintQueue = _printQueue,
                MinPage = 1,
                MaxPage = 200,
                PageRangeEnabled = false,
                PageRange = new PageRange(Math.Max(1, _pageRange.PageFrom), Math.Min(200, _pageRange.PageTo)),
                PageRangeSelection = _pageRangeSelection
            };
            var result = printDialog.ShowDialog(window);
            if ((result == PrintDialogResultPrint) || (result == PrintDialogResultApply))
            {
                _printQueue = printDialog.PrintQueue;
                _printTicket = printDialog.PrintTicket;
                _pageRange = printDialog.PageRange;
                _pageRangeSelection = printDialog.PageRangeSelection;
            }
            // Apply stores the settings but returns false; only Print returns true.
            return (result == PrintDialogResultPrint);
        }

        /// <summary>
        /// Prints the document on the chosen printer with the chosen ticket (the ticket is also given to the document
        /// sequence when the writer asks for it).
        /// </summary>
        public void PrintDocument(DocumentPaginator documentPaginator, string description)
        {
            VerifyPrintSettings();
            _printQueue.CurrentJobSettings.Description = description;
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(_printQueue);
            // The ticket is captured when this runs, and the handler supplies it when the writer
            // asks at document-sequence level.
            writer.WritingPrintTicketRequired += new TicketEventHandler(_printTicket).SetPrintTicket;
            writer.Write(documentPaginator, _printTicket);
        }

        public PageRange PageRange
        {
            get
            {
                return _pageRange;
            }
            set
            {
                // Zero or negative bounds are rejected. A reversed range is swapped, so 7 to 3 is
                // stored as 3 to 7. PageRange is a struct, so only the stored copy changes.
                if ((value.PageTo <= 0) || (value.PageFrom <= 0))
                {
                    throw new Exception("PageRange is not valid.");
                }
                _pageRange = value;
                if (_pageRange.PageFrom > _pageRange.PageTo)
                {
                    var tmp = _pageRange.PageFrom;
                    _pageRange.PageFrom = _pageRange.PageTo;
                    _pageRange.PageTo = tmp;
                }
            }
        }

        public PageRangeSelection PageRangeSelection
        {
            get
            {
                return _pageRangeSelection;
            }
            set
            {
                _pageRangeSelection = value;
            }
        }

        public double PrintableAreaHeight
        {
            get
            {
                // The flags limit recomputation. From the initial state, reading the height calls
                // UpdateArea and a following width read returns the cached value. Each further
                // height read recomputes while the width flag stays false.
                if ((!_widthUpdated && !_heightUpdated) ||
                    (!_widthUpdated && _heightUpdated))
                {
                    _widthUpdated = false;
                    _heightUpdated = true;
                    UpdateArea();
                }
                return _printableHeight;
            }
        }

        public double PrintableAreaWidth
        {
            get
            {
                // Mirrors the height getter: width-then-height costs one UpdateArea, and repeated
                // width reads recompute while the height flag stays false.
                if ((!_widthUpdated && !_heightUpdated) ||
                    (_widthUpdated && !_heightUpdated))
                {
                    _widthUpdated = true;
                    _heightUpdated = false;
                    UpdateArea();
                }
                return _printableWidth;
            }
        }

        public PrintQueue PrintQueue
        {
            get
            {
                VerifyPrintSettings();
                return _printQueue;
            }
            set
            {
                _printQueue = value;
            }
        }

        public PrintTicket PrintTicket
        {
            get
            {
                VerifyPrintSettings();
                return _printTicket;
            }
            set
            {
                _printTicket = value;
            }
        }

        /// <summary>
        /// Holds the chosen ticket for XpsDocumentWriter's event; only the fixed-document-sequence
        /// level is set, and other levels keep the writer's tickets.
        /// </summary>
        private sealed class TicketEventHandler
        {
            private readonly PrintTicket _printTicket;
            public TicketEventHandler(PrintTicket printTicket)
            {
                _printTicket = printTicket;
            }
            public void SetPrintTicket(object sender, WritingPrintTicketRequiredEventArgs args)
            {
                if (args.CurrentPrintTicketLevel == PrintTicketLevel.FixedDocumentSequencePrintTicket)
                {
                    args.CurrentPrintTicket = _printTicket;
                }
            }
        }
    }
}
