/*
 * Describes each kind of graph adjustment: which curve can be dragged, which input-level region is
 * shown, and how a displayed frequency maps to band or channel indices of a memory and to the
 * adjustment object at an index. BasicAdjustmentInfoBase builds a Region from CurveInputLevel and
 * RegionAlphaValue on first access and caches it. AdjustmentInfoBase<T> answers frequency queries
 * by scanning the memory's ranges and comparing each range's frequency. The Verify variants look
 * frequencies up in a frequency-to-channel-index map given to their constructor, and never use the
 * memory for those queries. The concrete classes differ in adjustment name, input level, modeling
 * level and which curve of the decorator they return.
 */
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    /// <summary>
    /// Shared base for all adjustment infos: it supplies the cached region and the default symbol
    /// and tracker choices that subclasses may override.
    /// </summary>
    public abstract class BasicAdjustmentInfoBase
    {
        protected BasicAdjustmentInfoBase(){}
        public abstract CurveInputLevel CurveInputLevel { get; }
        public abstract double GetModelingLevel(Model model);

        /// <summary>
        /// Null until the Region getter first runs, then reused for the lifetime of this object.
        /// </summary>
        private Region _Region;

        public abstract InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator);

        public string AdjustmentName { get; protected set; }

        public virtual SymbolStyles SymbolStyles
        {
            get { return SymbolStyles.GraphGrabHandleEllipse; }
        }

        public Region Region
        {
            get
            {
                // CurveInputLevel, RegionAlphaValue and RegionsVisibleByDefault are read only
                // here, on first access. Later changes a caller makes to Region.Visible therefore
                // persist and are not reset.
                if (this._Region == null)
                {
                    this._Region = AdjustmentRegionFactory.CreateRegion(CurveInputLevel,RegionAlphaValue);
                    this._Region.Visible = RegionsVisibleByDefault;
                }

                return _Region;
            }
        }

        /// <summary>
        /// Alpha passed to AdjustmentRegionFactory when the region is first built.
        /// </summary>
        public virtual int RegionAlphaValue
        {
            get
            {
                return 128;
            }
        }

        /// <summary>
        /// VerifyLoudAdjustmentInfo overrides this to give the tracker its frequency-to-channel
        /// map.
        /// </summary>
        public virtual CustomMultiAdjustmentTracker CreateAdjustmentTracker()
        {
            return new CustomMultiAdjustmentTracker();
        }

        /// <summary>
        /// The Verify variants return false, so their regions start hidden.
        /// </summary>
        protected virtual bool RegionsVisibleByDefault
        {
            get { return true; }
        }

    }

    /// <summary>
    /// T is the range type whose list the memory exposes (Band or IChannel). Subclasses supply that
    /// list and the frequency of each range.
    /// </summary>
    public abstract class AdjustmentInfoBase<T> : BasicAdjustmentInfoBase, IGraphicalAdjustmentInfo
    {
        #region IGraphicalAdjustmentInfo Members

        /// <summary>
        /// Returns true for any instrument; ai is not inspected.
        /// </summary>
        public bool SupportsGraphicalAdjustments(IAudiologyInstrument ai)
        {
            return true;
        }

        public abstract object GetAdjustmentByMemoryAndIndex(IMemory memory, int index);
        protected abstract IList<T> GetFrequencyRangesByMemory(IMemory memory);
        protected abstract int GetFrequencyFromRange(T t);

        public bool AlwaysShowSymbols
        {
            get { return false; }
        }

        public bool EnableCurveInteractiveness
        {
            get { return true; }
        }

        /// <summary>
        /// Linear scan that stops at the first range with an equal frequency. For ranges at 500,
        /// 1000, 1000, a query for 1000 returns true at index 1, and a query for 750 returns false.
        /// </summary>
        public bool IsAdjustableFrequency(IMemory memory, int frequency)
        {
            foreach (T range in GetFrequencyRangesByMemory(memory))
            {
                if (GetFrequencyFromRange(range) == frequency)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Iterator: the range list is fetched only when enumeration starts, and it is fetched
        /// again on each enumeration. Every matching index is yielded, so for ranges at 500, 1000,
        /// 1000 and frequency 1000 it yields 1 then 2. With no match it yields nothing.
        /// </summary>
        public virtual IEnumerable<int> GetFrequencyIndices(IMemory memory, int frequency)
        {
            IList<T> ranges = GetFrequencyRangesByMemory(memory);

            for (int i = 0; i < ranges.Count; i++)
            {
                if (GetFrequencyFromRange(ranges[i]) == frequency)
                    yield return i;
            }
        }

        #endregion
    }

    /// <summary>
    /// Bands are matched by DisplayFrequency, shown at the medium input level and modeled at the
    /// model's average input level.
    /// </summary>
    public abstract class BandBasedAdjustmentInfo : AdjustmentInfoBase<Band>
    {
        public BandBasedAdjustmentInfo()
        {
            this.AdjustmentName = "Band";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.Medium; }
        }

        public override double GetModelingLevel(Model model)
        {
            return model.AverageInputLevel;
        }

        protected override IList<Band> GetFrequencyRangesByMemory(IMemory memory)
        {
            return memory.Bands;
        }

        protected override int GetFrequencyFromRange(Band band)
        {
            return band.DisplayFrequency;
        }

        /// <summary>
        /// Expects the decorator to be a ResponseCurveDecorator and returns its band curve.
        /// </summary>
        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as ResponseCurveDecorator).BandAdjustmentCurve;
        }
    }

    public class BandAdjustmentInfo : BandBasedAdjustmentInfo
    {
        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Bands[index].Adjustment;
        }
    }

    /// <summary>
    /// Channels are matched by ModelCenterFrequency. The adjustment is looked up by AdjustmentName,
    /// so each subclass must set that name in its constructor.
    /// </summary>
    public abstract class ChannelAdjustmentInfo : AdjustmentInfoBase<IChannel>
    {
        protected override IList<IChannel> GetFrequencyRangesByMemory(IMemory memory)
        {
            return memory.Channels;
        }

        protected override int GetFrequencyFromRange(IChannel channel)
        {
            return channel.ModelCenterFrequency;
        }

        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            // The name set by the subclass selects the entry; for example "GSoft" for
            // ChannelSoftAdjustmentInfo.
            return memory.Channels[index].Adjustments[this.AdjustmentName];
        }
    }

    public class ChannelSoftAdjustmentInfo : ChannelAdjustmentInfo
    {
        public ChannelSoftAdjustmentInfo()
        {
            this.AdjustmentName = "GSoft";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.Soft; }
        }

        public override double GetModelingLevel(Model model)
        {
            return model.SoftInputLevel;
        }

        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as ResponseCurveDecorator).SoftAdjustmentCurve;
        }
    }
    public class ChannelLoudAdjustmentInfo : ChannelAdjustmentInfo
    {
        public ChannelLoudAdjustmentInfo()
        {
            this.AdjustmentName = "GLoud";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.Loud; }
        }

        public override double GetModelingLevel(Model model)
        {
            return model.LoudInputLevel;
        }

        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as ResponseCurveDecorator).LoudAdjustmentCurve;
        }
    }
    public class ChannelMaxOutputAdjustmentInfo : ChannelAdjustmentInfo
    {
        public ChannelMaxOutputAdjustmentInfo()
        {
            this.AdjustmentName = "MaxOutput";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.MaxOutput; }
        }

        public override double GetModelingLevel(Model model)
        {
            // Max output is modeled at the model's HeadRoomInputLevel.
            return model.HeadRoomInputLevel;
        }

        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as ResponseCurveDecorator).MaxOutputCurve;
        }
    }

    /// <summary>
    /// For Verify variants, frequency queries depend only on the shared map, never on the memory.
    /// Symbols are always shown as circles, curves are not interactive, and regions start hidden.
    /// </summary>
    public abstract class VerifyAdjustmentInfo : BasicAdjustmentInfoBase,IGraphicalAdjustmentInfo
    {
        /// <summary>
        /// Maps each frequency to the channel indices it controls. The reference is stored as
        /// given, so later changes by the owner of the list are seen here.
        /// </summary>
        protected readonly SortedList<int, int[]> _FrequencyChannelIndexMapping;

        public abstract object GetAdjustmentByMemoryAndIndex(IMemory memory, int index);

        public VerifyAdjustmentInfo(SortedList<int, int[]> frequencyChannelIndexMapping)
        {
            this._FrequencyChannelIndexMapping = frequencyChannelIndexMapping;
        }

        public override SymbolStyles SymbolStyles
        {
            get{ return SymbolStyles.GraphGrabHandleCircle; }
        }

        public virtual bool AlwaysShowSymbols
        {
            get { return true; }
        }

        protected override bool RegionsVisibleByDefault
        {
            get { return false; }
        }

        public bool SupportsGraphicalAdjustments(IAudiologyInstrument ai)
        {
            // Graphical adjustment is offered only when the instrument's definition reports the
            // VerifyLoudnessMgmt feature.
            return ai.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.VerifyLoudnessMgmt);
        }

        public bool EnableCurveInteractiveness
        {
            get { return false; }
        }

        public bool IsAdjustableFrequency(IMemory memory, int frequency)
        {
            // The memory argument is ignored; only the keys of the map count.
            return _FrequencyChannelIndexMapping.ContainsKey(frequency);
        }

        /// <summary>
        /// Returns the mapped array itself. An unmapped frequency gives an empty array, so callers
        /// can enumerate without a null check.
        /// </summary>
        public IEnumerable<int> GetFrequencyIndices(IMemory memory, int frequency)
        {
            int[] indices;
            
            if (!_FrequencyChannelIndexMapping.TryGetValue(frequency, out indices))
                indices = new int[] {};

            return indices;
        }

    }

    public class VerifySoftAdjustmentInfo : VerifyAdjustmentInfo
    {
        public VerifySoftAdjustmentInfo(SortedList<int, int[]> frequencyChannelIndexMapping) : base(frequencyChannelIndexMapping) 
        {
            this.AdjustmentName = "GSoft";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.Soft; }
        }

        public override double GetModelingLevel(Model model)
        {
            // Fixed modeling level; the model argument is not read.
            return 50.0;
        }

        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Channels[index].Adjustments[this.AdjustmentName];
        }

        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as VerifyLoudnessResponseCurveDecorator).SoftAdjustmentCurve;
        }
    }
    public class VerifyLoudAdjustmentInfo : VerifyAdjustmentInfo
    {
        public VerifyLoudAdjustmentInfo(SortedList<int, int[]> frequencyChannelIndexMapping) : base(frequencyChannelIndexMapping) 
        {
            // This name selects an entry in the channel's MultiAdjustments rather than in
            // Adjustments.
            this.AdjustmentName = "MaxOutputLoudSoftPushableCombined";
        }

        public override CurveInputLevel CurveInputLevel
        {
            get { return CurveInputLevel.Loud; }
        }

        public override double GetModelingLevel(Model model)
        {
            // Fixed modeling level; the model argument is not read.
            return 90.0;
        }

        public override CustomMultiAdjustmentTracker CreateAdjustmentTracker()
        {
            // The tracker receives the same frequency-to-channel map that this object uses for its
            // queries.
            return new CustomVerifyMultiAdjustmentTracker(_FrequencyChannelIndexMapping);
        }

        public override object GetAdjustmentByMemoryAndIndex(IMemory memory, int index)
        {
            return memory.Channels[index].MultiAdjustments[this.AdjustmentName];
        }

        public override InteractiveCurve GetAdjustmentCurve(GraphDecoratorBase curveDecorator)
        {
            return (curveDecorator as VerifyLoudnessResponseCurveDecorator).LoudAdjustmentCurve;
        }
    }
}
