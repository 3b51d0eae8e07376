// Stand-in for the PdfSharp.Xps XPS-to-PDF converter, which no registry serves (the served PDFsharp 6 converts no XPS): it opens an XPS document but reports the conversion unavailable.
using System;
using System.IO;

namespace PdfSharp.Xps.XpsModel
{
    /// <summary>An XPS document read from a stream.</summary>
    public class XpsDocument
    {
        private readonly Stream _stream;

        private XpsDocument(Stream stream)
        {
            _stream = stream;
        }

        public static XpsDocument Open(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }
            return new XpsDocument(stream);
        }
    }
}

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        /// <summary>Converting XPS to PDF is not available here.</summary>
        public static MemoryStream ConvertToStream(XpsModel.XpsDocument document)
        {
            throw new NotSupportedException("XPS to PDF conversion is not available.");
        }
    }
}
