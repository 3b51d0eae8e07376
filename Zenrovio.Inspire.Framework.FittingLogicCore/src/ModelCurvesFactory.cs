/*
 * Creates chart curve objects by type through one shared instance. The constructor registers a
 * creator delegate for each supported curve type, and CreateCurves looks up the requested type and
 * calls its creator with the fitting instrument and a memory index. Single-memory types are built
 * from the instrument for that memory. Multicurve types cover every editable memory at a level
 * taken from user preferences.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Here is a factory for creating the various calculated curves required by charts.
    /// Method CreateCurves will construct
    /// curves that take into consideration the multicurve level as found in UserPreferences.
    /// </summary>
    public class ModelCurvesFactory
    {
        private TargetTabUserPreferencesFacade                    _TargetPrefs    = new TargetTabUserPreferencesFacade();
        /// <summary>
        /// Maps each supported curve type to its creator. Lookup is by the exact types registered
        /// in the constructor, so a derived or unlisted type is not found.
        /// </summary>
        private Dictionary<Type, CurveCreator> _CurveCreators  = new Dictionary<Type, CurveCreator>();

        /// <summary>
        /// The single shared factory. The constructor is private, so no other instance can be
        /// created from outside.
        /// </summary>
        internal static ModelCurvesFactory Instance = new ModelCurvesFactory();

        private delegate IModelCurves CurveCreator( FittingInstrument fi, int memoryIndex );

        private ModelCurvesFactory()
        {
            _CurveCreators[typeof( ModelGainCurves )]            = CreateModelGainCurves;
            _CurveCreators[typeof( VerifyLoudnessCurves )]       = CreateVerifyLoudnessCurves;
            _CurveCreators[typeof( ModelOutputCurves )]          = CreateModelOutputCurves;
            _CurveCreators[typeof( ModelMulticurveGainCurves )]  = CreateModelMulticurveGainCurves;
            _CurveCreators[typeof( ModelMulticurveOutputCurves )]= CreateModelMulticurveOutputCurves;
            _CurveCreators[typeof( InputGainCurves )]            = CreateInputGainCurves;
            _CurveCreators[typeof( InputOutputCurves )]          = CreateInputOutputCurves;
        }

        public IModelCurves CreateCurves( FittingInstrument fi, Type curvesType )
        {
            // The dictionary indexer throws KeyNotFoundException for a type that was not
            // registered. This overload uses the instrument's current memory index.
            CurveCreator creator = _CurveCreators[curvesType];
            return creator( fi, fi.CurrentMemoryIndex );
        }

        public IModelCurves CreateCurves( FittingInstrument fi, int memoryIndex, Type curvesType )
        {
            CurveCreator creator = _CurveCreators[curvesType];
            return creator( fi, memoryIndex );
        }

        private IModelCurves CreateModelOutputCurves( FittingInstrument fi, int memoryIndex )
        {
            return new ModelOutputCurves( fi.Instrument, memoryIndex );
        }

        private IModelCurves CreateVerifyLoudnessCurves( FittingInstrument fi, int memoryIndex )
        {
            return new VerifyLoudnessCurves( fi.Instrument, memoryIndex );
        }

        private IModelCurves CreateModelGainCurves( FittingInstrument fi, int memoryIndex )
        {
            return new ModelGainCurves( fi.Instrument, memoryIndex );
        }

        private IModelCurves CreateModelMulticurveGainCurves( FittingInstrument fi, int memoryIndex )
        {
            // The memory index is ignored here, because the multicurve classes compute a curve for
            // every editable memory. The multicurve level is read from the preferences facade each
            // time a creator is called.
            return new ModelMulticurveGainCurves( fi, _TargetPrefs.MulticurveLevel );
        }

        private IModelCurves CreateModelMulticurveOutputCurves( FittingInstrument fi, int memoryIndex )
        {
            return new ModelMulticurveOutputCurves( fi, _TargetPrefs.MulticurveLevel );
        }

        private IModelCurves CreateInputGainCurves( FittingInstrument fi, int memoryIndex )
        {
            return new InputGainCurves( fi.Instrument, memoryIndex );
        }

        private IModelCurves CreateInputOutputCurves( FittingInstrument fi, int memoryIndex )
        {
            return new InputOutputCurves( fi.Instrument, memoryIndex );
        }
    }
}
