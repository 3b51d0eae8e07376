/*
 * Pairs translated display text with a transducer, acoustic transform or client type enum key, so
 * a list control shows the text while the code reads the key back. Each item's ToString returns
 * only the text, which is what a control displays when no template is set. The dialog close event
 * args are immutable and carry three flags set once in the constructor.
 */
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;

namespace Zenrovio.Inspire.FittingViews.WPF.DSLIOOptions
{
    /// <summary>
    /// A value type, so copying an item copies both the text and the key.
    /// </summary>
    public struct AudiometryItem
    {
        public string Text;
        public Transducer_Type Key;

        public AudiometryItem(string text, Transducer_Type key)
        {
            Text = text;
            Key = key;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public struct AcousticTransformItem
    {
        public string Text;
        public Acoustic_Transform_Procedures Key;

        public AcousticTransformItem(string text, Acoustic_Transform_Procedures key)
        {
            Text = text;
            Key = key;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public struct PatientTypeItem
    {
        public string Text;
        public Client_Type Key;

        public PatientTypeItem(string text, Client_Type key)
        {
            Text = text;
            Key = key;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class DSLIOOptionsDialogCloseEventArgs : EventArgs
    {
        public bool DoBestFit
        {
            get { return _DoBestFit; }
        }
        private readonly bool _DoBestFit;

        public bool DoRealEar
        {
            get { return _DoRealEar; }
        }
        private readonly bool _DoRealEar;

        public bool Cancelled
        {
            get { return _Cancelled; }
        }
        private readonly bool _Cancelled;

        /// <summary>
        /// Only doBestFit is required; for example, passing just true gives DoBestFit true,
        /// DoRealEar false and Cancelled false.
        /// </summary>
        public DSLIOOptionsDialogCloseEventArgs(bool doBestFit, bool doRealEar = false, bool cancelled = false)
        {
            _DoBestFit = doBestFit;
            _DoRealEar = doRealEar;
            _Cancelled = cancelled;
        }
    }
}
