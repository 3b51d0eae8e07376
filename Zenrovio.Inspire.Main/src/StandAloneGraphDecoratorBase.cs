using System.Collections.Generic;
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Region = Zenrovio.Graphing.GraphControl.Region;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base class for a graph decorator which draws and controls events that fall outside of the graph widget. 
    /// This option is enabled by setting the 'StandAlone' property in the GraphControl = True.
    /// </summary>
    public class StandAloneGraphDecoratorBase 
    {
        #region Fields

        private GraphControl _GraphControl = null;
        /// <summary>
        /// Gets the graph control.
        /// </summary>
        /// <value>The graph control.</value>
        protected GraphControl GraphControl
        {
            get { return this._GraphControl; }
        }

        private StandAloneGraphDecoratorBase _OtherSideDecorator = null;

        private bool _IsDecorated = false;

        private List<StandAloneGraphDecoratorBase> _ChildDecorators = new List<StandAloneGraphDecoratorBase>(4);
        /// <summary>
        /// Gets the list of decorators owned by this decorator.
        /// </summary>
        /// <value>The list of child decorators.</value>
        protected List<StandAloneGraphDecoratorBase> ChildDecorators
        {
            get { return this._ChildDecorators; }
        }

        private bool _Enabled = true;

        private Dictionary<Curve, Color> _EnableCurves = new Dictionary<Curve, Color>(1);
        private Dictionary<Region, Color> _EnableRegions = new Dictionary<Region, Color>(1);
        private Dictionary<Curve, SymbolImages> _EnableCurveSymbols = new Dictionary<Curve, SymbolImages>(1);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StandAloneGraphDecoratorBase"/> class.
        /// </summary>
        /// <param name="graphcontrol">The graphcontrol.</param>
        public StandAloneGraphDecoratorBase(GraphControl graphcontrol)
        {
            this._GraphControl = graphcontrol;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Restores each registered object to the colour it had when it was registered, not to the
        /// colour it has at the time of the call.
        /// </summary>
        private void EnableRegisteredGraphObjects()
        {
            foreach (KeyValuePair<Curve, Color> curveReg in this._EnableCurves)
            {
                curveReg.Key.CurveStyle.Color = curveReg.Value;
            }
            foreach (KeyValuePair<Region, Color> regionReg in this._EnableRegions)
            {
                regionReg.Key.RegionStyle.Color = regionReg.Value;
            }
            foreach (KeyValuePair<Curve, SymbolImages> symbolCurveReg in this._EnableCurveSymbols)
            {
                foreach (Symbol symbol in symbolCurveReg.Key.Symbols)
                {
                    // Symbol images are set only on symbols present right now; symbols added later
                    // keep whatever image they were created with.
                    symbol.SymbolStyle.Image = symbolCurveReg.Value.NormalImage;
                }
            }
        }

        private void DisableRegisteredGraphObjects()
        {
            foreach (KeyValuePair<Curve, Color> curveReg in this._EnableCurves)
            {
                curveReg.Key.CurveStyle.Color = System.Drawing.Color.Gray;
            }
            foreach (KeyValuePair<Region, Color> regionReg in this._EnableRegions)
            {
                // Keeps the original alpha so a translucent region stays translucent while greyed.
                regionReg.Key.RegionStyle.Color = Color.FromArgb(regionReg.Value.A, Color.Gray);
            }
            foreach (KeyValuePair<Curve, SymbolImages> symbolCurveReg in this._EnableCurveSymbols)
            {
                foreach (Symbol symbol in symbolCurveReg.Key.Symbols)
                {
                    symbol.SymbolStyle.Image = symbolCurveReg.Value.DisabledImage;
                }
            }
        }

        /// <summary>
        /// Adds the specified curve to the GraphControl.
        /// </summary>
        /// <param name="curve">The curve.</param>
        protected void AddCurveToGraphControl(Curve curve)
        {
            this.GraphControl.Curves.Add(curve);
        }

        /// <summary>
        /// Adds the curve to GraphControl.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="isAutoEnableDisable">if set to <c>true</c> the curve is auto enable/disabled.</param>
        protected void AddCurveToGraphControl(Curve curve, bool isAutoEnableDisable)
        {
            AddCurveToGraphControl(curve);
            if (isAutoEnableDisable)
            {
                RegisterCurveForAutoEnableDisable(curve);
            }
        }


        /// <summary>
        /// Adds the curve to GraphControl (register toggle colors and toggle symbol images).
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="isCurveAutoEnableDisable">if set to <c>true</c> the curve is auto enable/disabled.</param>
        /// <param name="normalImage">Symbol image when curve enabled.</param>
        /// <param name="disabledImage">Symbol image when curve disabled.</param>
        protected void AddCurveToGraphControl(Curve curve, bool isCurveAutoEnableDisable, Image normalImage, Image disabledImage)
        {
            this.AddCurveToGraphControl(curve, isCurveAutoEnableDisable);
            RegisterCurveSymbolsForAutoEnableDisable(curve, normalImage, disabledImage);
        }

        /// <summary>
        /// Removes the curve from GraphControl.
        /// </summary>
        /// <param name="curve">The curve.</param>
        protected void RemoveCurveFromGraphControl(Curve curve)
        {
            if (curve == null)
            {
                return;
            }

            // Only the first matching instance is removed. Unregistering still happens even when
            // the curve was not in the collection.
            for (int i = 0; i < this._GraphControl.Curves.Count; i++)
            {
                if (curve.Equals(this._GraphControl.Curves[i]))
                {
                    this._GraphControl.Curves.RemoveAt(i);
                    break;
                }
            }
            UnRegisterCurveFromAutoEnableDisable(curve);
            UnRegisterCurveSymbolsForAutoEnableDisable(curve);
        }

        /// <summary>
        /// Adds the region to GraphControl.
        /// </summary>
        /// <param name="region">The region.</param>
        protected void AddRegionToGraphControl(Region region)
        {
            this._GraphControl.Regions.Add(region);
        }

        /// <summary>
        /// Adds the region to GraphControl.
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="isAutoEnableDisable">if set to <c>true</c> the region will be auto enable/disabled.</param>
        protected void AddRegionToGraphControl(Region region, bool isAutoEnableDisable)
        {
            AddRegionToGraphControl(region);
            if (isAutoEnableDisable)
            {
                RegisterRegionForAutoEnableDisable(region);
            }
        }

        /// <summary>
        /// Removes the region from GraphControl.
        /// </summary>
        /// <param name="region">The region.</param>
        protected void RemoveRegionFromGraphControl(Region region)
        {
            // There is no null guard here, unlike RemoveCurveFromGraphControl; a null region
            // throws on Equals once the collection is non-empty.
            for (int i = 0; i < this._GraphControl.Regions.Count; i++)
            {
                if (region.Equals(this._GraphControl.Regions[i]))
                {
                    this._GraphControl.Regions.RemoveAt(i);
                    break;
                }
            }
            UnRegisterRegionFromAutoEnableDisable(region);
        }

        /// <summary>
        /// Registers the curve for auto enable disable.
        /// </summary>
        /// <param name="curve">The curve.</param>
        protected void RegisterCurveForAutoEnableDisable(Curve curve)
        {
            // The colour is captured at registration time, so it should be registered while
            // showing its enabled colour. Registering it while greyed would make grey the colour
            // that Enable restores.
            if (!this._EnableCurves.ContainsKey(curve))
            {
                // Curves are dictionary keys, so lookup depends on Curve's Equals and GetHashCode.
                this._EnableCurves.Add(curve, curve.CurveStyle.Color);
            }
        }

        /// <summary>
        /// Unregisters the curve from auto enable disable.
        /// </summary>
        /// <param name="curve">The curve.</param>
        protected void UnRegisterCurveFromAutoEnableDisable(Curve curve)
        {
            this._EnableCurves.Remove(curve);
        }

        /// <summary>
        /// Registers the curve symbols for auto enable disable.
        /// </summary>
        /// <param name="curve">The curve.</param>
        /// <param name="normalImage">Symbol image when curve enabled.</param>
        /// <param name="disabledImage">Symbol image when curve disabled.</param>
        protected void RegisterCurveSymbolsForAutoEnableDisable(Curve curve, Image normalImage, Image disabledImage)
        {
            // A repeated registration keeps the first image pair, and the new images are ignored.
            if (!this._EnableCurveSymbols.ContainsKey(curve))
            {
                this._EnableCurveSymbols.Add(curve, new SymbolImages(normalImage, disabledImage));
            }
        }

        /// <summary>
        /// Unregisters the curve symbols from auto enable disable.
        /// </summary>
        /// <param name="curve">The curve.</param>
        protected void UnRegisterCurveSymbolsForAutoEnableDisable(Curve curve)
        {
            this._EnableCurveSymbols.Remove(curve);
        }

        /// <summary>
        /// Registers the region for auto enable disable.
        /// </summary>
        /// <param name="region">The region.</param>
        protected void RegisterRegionForAutoEnableDisable(Region region)
        {
            if (!this._EnableRegions.ContainsKey(region))
            {
                this._EnableRegions.Add(region, region.RegionStyle.Color);
            }
        }

        /// <summary>
        /// Unregisters the region from auto enable disable.
        /// </summary>
        /// <param name="region">The region.</param>
        protected void UnRegisterRegionFromAutoEnableDisable(Region region)
        {
            this._EnableRegions.Remove(region);
        }

        #endregion

        #region Decorator

        /// <summary>
        /// Add decorator and its children to the specified graph.
        /// </summary>
        /// <param name="recurse">if set to <c>true</c> then decorate child decorators as well as the parent decorator.</param>
        public virtual void Decorate(bool recurse)
        {
            // The parent is decorated before its children, and undecorating follows the same
            // parent-first order.
            this.Decorate();
            if (recurse)
            {
                foreach (StandAloneGraphDecoratorBase childDecorator in this._ChildDecorators)
                {
                    childDecorator.Decorate(recurse);
                }
            }
        }

        /// <summary>
        /// Add decorator to the specified graph.
        /// </summary>
        protected virtual void Decorate()
        {
            if (this._IsDecorated)
            {
                return;
            }

            // Objects registered before this point are greyed here if the decorator was disabled
            // while not decorated. Subclasses therefore call base.Decorate last.
            this._IsDecorated = true;

            // Nothing is re-enabled here, since registered objects already hold their enabled
            // colours unless Enabled was set to false.
            if (!this.Enabled)
            {
                DisableRegisteredGraphObjects();
            }
        }

        /// <summary>
        /// Removes decorator and its children from the specified graph.
        /// </summary>
        /// <param name="recurse">if set to <c>true</c> then undecorate child decorators as well as the parent decorator.</param>
        public virtual void UnDecorate(bool recurse)
        {
            this.UnDecorate();

            if (recurse)
            {
                foreach (StandAloneGraphDecoratorBase childDecorator in this._ChildDecorators)
                {
                    childDecorator.UnDecorate(recurse);
                }
            }
        }

        /// <summary>
        /// Remove decorator from the specified graph.
        /// </summary>
        protected virtual void UnDecorate()
        {
            if (!this._IsDecorated)
            {
                return;
            }

            this._IsDecorated = false;
        }

        /// <summary>
        /// Gets or sets the decorator for the opposite side.
        /// </summary>
        public StandAloneGraphDecoratorBase OtherSideDecorator
        {
            get { return this._OtherSideDecorator; }
            set
            {
                this._OtherSideDecorator = value;
            }
        }

        /// <summary>
        /// Adds the child decorator.
        /// </summary>
        /// <param name="childDecorator">The child decorator.</param>
        public virtual void AddDecorator(StandAloneGraphDecoratorBase childDecorator)
        {
            // Duplicates are not checked, so a child added twice is decorated and enabled twice.
            this._ChildDecorators.Add(childDecorator);
        }

        /// <summary>
        /// Removes the child decorator.
        /// </summary>
        /// <param name="childDecorator">The child decorator.</param>
        public virtual void RemoveDecorator(StandAloneGraphDecoratorBase childDecorator)
        {
            this._ChildDecorators.Remove(childDecorator);
        }

        #endregion

        #region Auto Enable/Disable

        public bool Enabled
        {
            get { return this._Enabled; }
            set
            {
                // Applies to registered objects whether or not the decorator is decorated, and the
                // new value always propagates to every child, overriding any state a child had.
                this._Enabled = value;
                if (this._Enabled)
                {
                    this.EnableRegisteredGraphObjects();
                }
                else
                {

                    this.DisableRegisteredGraphObjects();
                }
                foreach (StandAloneGraphDecoratorBase childDecorator in this._ChildDecorators)
                {
                    childDecorator.Enabled = value;
                }
            }
        }

        #endregion

        private struct SymbolImages
        {
            public Image NormalImage;
            public Image DisabledImage;

            public SymbolImages(Image normalImage, Image disabledImage)
            {
                NormalImage = normalImage;
                DisabledImage = disabledImage;
            }
        }
    }
}
