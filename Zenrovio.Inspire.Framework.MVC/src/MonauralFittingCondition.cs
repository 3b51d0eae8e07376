using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Common class for deriving new dedicated classes for the standard type monaural processes in Inspire.  All of them have to specify the 
    /// source of the instrument construction of some kind, but all of them access one and only one instrument that needer any matching for.
    /// 
    /// </summary>
    public abstract class MonauralFittingCondition : FittingCondition
    {
        private readonly IAudiologyInstrument _AudiologyInstrument;
        private readonly Side _Side;
        protected FittingStateSerializer _Serializer;
        protected string _FittingComments;

        protected MonauralFittingCondition(IAudiologyInstrument audiologyInstrument, Side side, AudiogramComposer audiogramComposer)
            : base(audiogramComposer)
        {
            if (audiologyInstrument == null)
            {
                // Rejected here because every member below returns or dereferences this
                // instrument.
                throw new Exception("Incoming instrument for a MonauralFittingCondition is not allowed to be null");
            }
            _AudiologyInstrument = audiologyInstrument;
            _Side = side;

            // Calls a virtual method from the base constructor, so derived overrides run before
            // their own constructor bodies and must not rely on their own fields.
            _AudiologyInstrument.IsCloudFitting = GetContextInitializeCondition(_Side) == FittingInstrumentSource.Cloud;
        }

        public override IAudiologyInstrument GetAudiologyInstrument(Side side)
        {
            // Only the side given at construction is valid; any other side, Both included, throws.
            if (side != Side)
            {
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid side {0} fed into MonauralFittingCondition -- GetAudiologyInstrument -- with side {1}", side, Side));
            }
            return _AudiologyInstrument;
        }

        public Side Side
        {
            get { return _Side; }
        }

        protected FittingStateSerializer Serializer
        {
            get
            {
                // Created lazily on first use and then shared, so every side gets the same
                // serializer.
                if (_Serializer == null)
                {
                    _Serializer = new FittingStateSerializer();
                }
                return _Serializer;
            }
        }

        public override FittingStateSerializer GetFittingStateSerializer(Side side)
        {
            return Serializer;
        }

        public override bool IsBinaural
        {
            get { return false; }
        }

        public override bool IsSideSupportedForFitting(Side side)
        {
            return side == Side;
        }

        public override void Cleanup()
        {            
        }

        public override void CheckForAudiogramConflict(AudiogramConflictResolution? resolutionToApply)
        {
            // Always true here because IsBinaural returns false, so the check always runs for this
            // side.
            if (IsBinaural == false)
            {
                AudiogramComposer.CheckForAudiogramConflict(Side, resolutionToApply);
            }
        }

        public override string FittingComments
        {
            get 
            { 
                // Null unless a derived class assigns it.
                return _FittingComments;
            }
        }

        /// <summary>
        /// Allows for access to an ai used to edit noah3 orders.  ProHear will not need to use this.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public virtual IAudiologyInstrument GetSavedInstrumentForSwapFit(Side side)
        {
            // The base returns null; only derived conditions that support swap fits override it.
            return null;
        }
    }
}
