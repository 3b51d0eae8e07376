/*
 * Presents a Noah Modules FastView through the IFastView interface, reading dates, version and
 * data straight from the wrapped object. The format moves between the Himsa FastViewDataFormat and
 * Noah4FastViewDataFormat enums through matching switches, and anything unrecognised becomes
 * Unknown. A wrapper around null reports IsSet false. Its Data and Format members then fall back
 * to null, to Unknown or to a silent no-op instead of reaching the missing object.
 */
using System;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// Wrapper for the Noah 4 API fastview type
    /// </summary>
    public class HimsaFastViewWrapper : IFastView
    {
        /// <summary>
        /// Null only when the first constructor received null; the default constructor starts from
        /// an empty FastView.
        /// </summary>
        private FastView _fastView;

        public HimsaFastViewWrapper(FastView fastView)
        {
            _fastView = fastView;
        }

        public HimsaFastViewWrapper()
        {
            _fastView = new FastView();
        }

        public DateTime CreateDate
        {
            get
            {
                return _fastView.CreateDate;
            }
        }

        public byte[] Data
        {
            get
            {
                if (null != _fastView)
                {
                    return _fastView.Data;
                }
                // With no wrapped fast view there are no bytes, so null is returned rather than an
                // empty array.
                return null;
            }
            set
            {
                _fastView.Data = value;
            }
        }

        public Noah4FastViewDataFormat Format
        {
            get
            {
                if (null == _fastView)
                {
                    return Noah4FastViewDataFormat.Unknown;
                }
                switch (_fastView.Format)
                {
                    case FastViewDataFormat.Unknown:
                        return Noah4FastViewDataFormat.Unknown;
                    case FastViewDataFormat.Pdf:
                        return Noah4FastViewDataFormat.Pdf;
                    case FastViewDataFormat.Rtf:
                        return Noah4FastViewDataFormat.Rtf;
                    case FastViewDataFormat.Jpg:
                        return Noah4FastViewDataFormat.Jpg;
                    // Himsa values outside the four named ones are reported as Unknown.
                    default:
                        return Noah4FastViewDataFormat.Unknown;
                }
            }
            set
            {
                if (null == _fastView)
                {
                    // Setting the format on a wrapper with nothing inside is ignored rather than
                    // creating a fast view.
                    return;
                }
                switch (value)
                {
                    case Noah4FastViewDataFormat.Unknown:
                        _fastView.Format = FastViewDataFormat.Unknown;
                        break;
                    case Noah4FastViewDataFormat.Pdf:
                        _fastView.Format = FastViewDataFormat.Pdf;
                        break;
                    case Noah4FastViewDataFormat.Rtf:
                        _fastView.Format = FastViewDataFormat.Rtf;
                        break;
                    case Noah4FastViewDataFormat.Jpg:
                        _fastView.Format = FastViewDataFormat.Jpg;
                        break;
                    // Values outside the four named members are stored as Unknown, mirroring the
                    // getter.
                    default:
                        _fastView.Format = FastViewDataFormat.Unknown;
                        break;
                }
            }
        }

        public DateTime LastModifiedDate
        {
            get
            {
                return _fastView.LastModifiedDate;
            }
        }

        public int Version
        {
            get
            {
                return _fastView.Version;
            }
        }

        public bool IsSet()
        {
            return (null != _fastView);
        }
    }
}
