/*
 * Read-only display model that shows a session instrument's acoustic option, receiver matrix and
 * receiver type as localized strings for one ear. Each property builds its text on every get from
 * the fields captured in the constructor and returns an empty string when the acoustic option or
 * matrix is null. Nothing raises change notifications, so the shown values stay fixed for the life
 * of the instance.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    public class ReadonlyAcousticOptionsSideViewModel
    {
        private IAcousticOption acousticOptionWithVent;
        private Matrix matrix;
        /// <summary>
        /// Passed to the vent's GetCatString to choose whether the vent text includes measurements.
        /// </summary>
        private bool showMeasurements;
        private RICReceiverTypeEnum receiverType;

        public ReadonlyAcousticOptionsSideViewModel(IAcousticOption acousticOptionWithVent, Matrix matrix, RICReceiverTypeEnum receiverType, bool showMeasurements)
        {
            this.acousticOptionWithVent = acousticOptionWithVent;
            this.matrix = matrix;
            this.showMeasurements = showMeasurements;
            this.receiverType = receiverType;
        }

        public string Matrix
        {
            get
            {
                return matrix != null ? matrix.ToString() : string.Empty;
            }
        }

        public string ReceiverType
        {
            get
            {
                string receiver;
                // Custom, Semi_Custom and ResistiveStock each map to their own text; every other
                // value falls to the standard receiver text.
                switch (receiverType)
                {
                    case RICReceiverTypeEnum.Custom:
                        receiver = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RICRECEIVERCUSTOM);
                        break;
                    case RICReceiverTypeEnum.Semi_Custom:
                        receiver = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RICRECEIVERCUSTOMBASIC);
                        break;
                    case RICReceiverTypeEnum.ResistiveStock:
                        receiver = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RESISTIVESTOCKRECEIVER);
                        break;
                    default:
                        receiver = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RICRECEIVERSTANDARD);
                        break;
                }

                return receiver;
            }
        }

        public string Connector
        {
            get
            {
                string connector = acousticOptionWithVent != null ? acousticOptionWithVent.ConnectorType.GetCatString() : string.Empty;

                return connector;
            }
        }

        public string TubeSize
        {
            get
            {
                string tubeSize = acousticOptionWithVent != null ? acousticOptionWithVent.TubeSizeString : string.Empty;

                return tubeSize;
            }
        }

        public string Vent
        {
            get
            {
                string vent;

                if (acousticOptionWithVent == null)
                {
                    vent = string.Empty;
                }
                else if (acousticOptionWithVent.EarpieceType == EarpieceType.Foam)
                {
                    // Foam earpieces show the earbud type in the vent slot instead of the vent
                    // itself, which matches VentHeading showing the waxguard heading for foam.
                    vent = acousticOptionWithVent.EarbudType.GetCatString();
                }
                else
                {
                    vent = acousticOptionWithVent.Vent.GetCatString(showMeasurements);
                }

                return vent;
            }
        }

        public string Earpiece
        {
            get
            {
                string earpiece;

                if (acousticOptionWithVent == null)
                {
                    earpiece = string.Empty;
                }
                else if (receiverType == RICReceiverTypeEnum.Custom)
                {
                    // With a custom receiver, the earpiece uses the RIC-stock form of its text
                    // rather than the plain one.
                    earpiece = acousticOptionWithVent.EarpieceType.GetCatStringForRICStock();
                }
                else
                {
                    earpiece = acousticOptionWithVent.EarpieceType.GetCatString();
                }

                return earpiece;
            }
        }

        public string VentHeading
        {
            get
            {
                // Starts empty, so a null option, or an earpiece type not listed below, gives an
                // empty heading.
                string vent = string.Empty;
                if (acousticOptionWithVent != null)
                {
                    switch (acousticOptionWithVent.EarpieceType)
                    {
                        // Waxguard
                        case EarpieceType.Foam:
                            vent = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WAXGUARD);
                            break;

                        // All Vents
                        case EarpieceType.Standard:
                        case EarpieceType.Silicone:
                        case EarpieceType.Semi_Custom:
                            vent = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DISCHARGE_PORT);
                            break;

                        // Custom options
                        case EarpieceType.Custom:
                            // A custom earpiece with an occluded vent shows the receiver-change ID
                            // heading; any other vent on a custom earpiece shows the
                            // discharge-port heading.
                            if (acousticOptionWithVent.Vent == ModelingVent.Occluded)
                            {
                                vent = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RECEIVER_CHANGE_ID);
                            }
                            else
                            {
                                vent = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DISCHARGE_PORT);
                            }

                            break;
                    }
                }

                return vent;
            }
        }
    }
}
