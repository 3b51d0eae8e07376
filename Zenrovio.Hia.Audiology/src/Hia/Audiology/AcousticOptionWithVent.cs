/*
 * Holds one acoustic configuration for an engineering instrument as a mutable record behind
 * IAcousticOption. It is filled either from an instrument id plus receiver type or by copying
 * another option member by member. ToString renders every value on one line, and IsOpen derives
 * openness from the earpiece choice. The instrument id and receiver type can only be set at
 * construction.
 */
using System;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology
{
    public sealed class AcousticOptionWithVent : IAcousticOption
    {
        /// <summary>
        /// Only the id and receiver type are set; the other properties keep their defaults, so
        /// TubeSizeString starts empty and reference properties start null.
        /// </summary>
        public AcousticOptionWithVent(int eiId, RICReceiverTypeEnum receiverType = RICReceiverTypeEnum.Thirty35) {
            EngineeringInstrumentId = eiId;
            RICReceiverTypeEnum = receiverType;
        }

        /// <summary>
        /// Copies each interface member in turn; a null that throws NullReferenceException, and a
        /// null TubeSizeString on it makes the setter below throw ArgumentNullException.
        /// </summary>
        public AcousticOptionWithVent(IAcousticOption that) {
            EngineeringInstrumentId = that.EngineeringInstrumentId;
            DefaultWeighting        = that.DefaultWeighting;
            ConnectorType           = that.ConnectorType;
            Vent                    = that.Vent;
            TubeSizeString          = that.TubeSizeString;
            AcousticPlumbingItem    = that.AcousticPlumbingItem;
            EarpieceType            = that.EarpieceType;
            EarbudType              = that.EarbudType;
            RICReceiverTypeEnum     = that.RICReceiverTypeEnum;
        }

        public override string ToString() {
            string apiId =  AcousticPlumbingItem != null ? AcousticPlumbingItem.Id.ToString(CultureInfo.InvariantCulture) : "null";
            // Argument 8 is the instrument id, so it prints first although it is passed last; the
            // invariant culture keeps the output identical across machine locales.
            string s = String.Format(CultureInfo.InvariantCulture, "eiId={8}, API={0}, Connector={1}, Vent={2}, TubeSize={3}, Earpiece={4}, Earbud={5}, DefaultWeighting={6}, RICReceiverTypeEnum={7}", 
                apiId, ConnectorType, Vent, TubeSizeString, EarpieceType, EarbudType, DefaultWeighting, RICReceiverTypeEnum, EngineeringInstrumentId );
            return s;
        }

        public int DefaultWeighting {get;set;}

        public Connector ConnectorType {get;set;}

        public ModelingVent Vent {get;set;}

        /// <summary>
        /// Starts empty and the setter rejects null, so the getter never returns null.
        /// </summary>
        string _tubeSizeString = string.Empty;
        public String TubeSizeString {
            get => _tubeSizeString;
            set => _tubeSizeString = value ?? throw new ArgumentNullException(nameof(value));
        }

        public AcousticPlumbingItem AcousticPlumbingItem {get;set;}

        public EarpieceType EarpieceType {get;set;}

        public EarbudType EarbudType {get;set;}

        public RICReceiverTypeEnum RICReceiverTypeEnum { get; private set; }

        public int EngineeringInstrumentId { get; private set; }

        /// <summary>
        /// An earbud earpiece asks the earbud type whether it is open; any other earpiece asks the
        /// vent instead.
        /// </summary>
        public bool IsOpen =>
                EarpieceType == EarpieceType.Earbud
                    ? EarbudType.IsOpen()
                    : Vent.IsOpen();

    }
}
