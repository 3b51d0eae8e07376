/*
 * Adds a strongly typed bound adjustment on top of AdjustmentControlBase, gives subclasses bind
 * and unbind hooks, and spreads tooltip text over nested child controls. Setting Adjustment runs
 * UnbindFromAdjustment while the old value is still stored, then stores the new value, then runs
 * BindToAdjustment if it is not null. SetToolTipText appends the translated side, keeps the result
 * in ToolTipText and walks the child control tree, applying it through a PFSToolTip that is
 * created on first use from a private component container. Dispose clears the adjustment, which
 * runs the unbind hook, before disposing that container.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.Widgets;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using hwr = Zenrovio.Shared.Controls.Widgets;
using inspireStringsEnum = InspireStringEnums.InspireStringKeys;
using Zenrovio.Inspire.Framework.GlobalResources;


namespace Zenrovio.Inspire.Controls.General
{
    public class GenericAdjustmentControlBase<T> : AdjustmentControlBase where T : IToolTipAdjustment
    {
        /// <summary>
        /// Backing field for Adjustment; only the Adjustment setter writes it.
        /// </summary>
        private T _boundAdjustment;
        #region WinForm Support
        /// <summary>
        /// Component container the lazily created tooltip is made from; Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer _components = new System.ComponentModel.Container();

        /// <summary>
        /// Bound adjustment, as the non generic tooltip adjustment.
        /// </summary>
        public override IToolTipAdjustment BoundAdjustment
        {
            get { return Adjustment; }
            // A null value becomes default(T); any other value is cast to T, which throws
            // InvalidCastException when the object is not a T.
            set { Adjustment = (value != null) ? (T)value : default(T); }
        }

        /// <summary>
        /// Tells the designer the default is null, so a null value is not serialized.
        /// </summary>
        [DefaultValue((string)null)]
        public T Adjustment
        {
            get { return _boundAdjustment; }
            set
            {
                // Unbinding runs before the field changes, so overrides still see the old
                // adjustment through Adjustment and can detach handlers from it.
                if (_boundAdjustment != null)
                {
                    UnbindFromAdjustment();
                }

                _boundAdjustment = value;

                if (value != null)
                {
                    // Binding runs after the field is set, so overrides read the new adjustment
                    // through Adjustment.
                    BindToAdjustment();
                }
            }
        }

        protected virtual void BindToAdjustment() { }

        protected virtual void UnbindFromAdjustment() { }
        #endregion

        #region Tooltip Setup

        protected void SetToolTip(T adjustment)
        {
            // The text comes from the adjustment's ToolTipTextWithSide rather than from
            // GetFormattedToolTip, so the adjustment must not be null.
            SetToolTipsForAllEmbeddedControls(adjustment.ToolTipTextWithSide);
        }

        protected void SetToolTip(string toolTip)
        {
            SetToolTipsForAllEmbeddedControls(toolTip);
        }

        protected void SetToolTip(Type controlType, string toolTip)
        {
            SetToolTipsForAllEmbeddedControls(controlType, toolTip);
        }

        /// <summary>
        /// Holds the last formatted text; only the SetToolTipText overloads write it.
        /// </summary>
        protected string ToolTipText { get; set; }

        /// <summary>
        /// Append side to tooltip for various controls in control
        /// </summary>
        /// <param name="toolTipText">The tool tip text.</param>
        /// <param name="side">The side.</param>
        public void SetToolTipText(string toolTipText, Side side)
        {
            // Formats first, then applies to every eligible child; for example "Gain" with a side
            // translated as " right " becomes "Gain right".
            ToolTipText = GetFormattedToolTip(toolTipText, side);
            SetToolTip(ToolTipText);
        }

        /// <summary>
        /// Append side to tooltip for various controls in control
        /// </summary>
        /// <param name="controlType">The control type <see cref="Control.GetType()">Control GetType</see>.</param>
        /// <param name="toolTipText">The tool tip text.</param>
        /// <param name="side">The side.</param>
        public void SetToolTipText(Type controlType, string toolTipText, Side side)
        {
            ToolTipText = GetFormattedToolTip(toolTipText, side);
            SetToolTip(controlType, ToolTipText);
        }

        /// <summary>
        /// Gets the formatted tool tip.
        /// </summary>
        /// <param name="toolTipText">The tool tip text.</param>
        /// <param name="side">The side.</param>
        /// <returns></returns>
        private string GetFormattedToolTip(string toolTipText, Side side)
        {
            string sideText = SideEnumTranslator.GetTranslatedAudiologySideToLower(side).Trim();
            // Tooltip text and side are joined by a single space; the side text is trimmed first,
            // so surrounding spaces in the translation do not double it.
            return string.Format(CultureInfo.CurrentCulture, "{0} {1}", toolTipText, sideText);
        }

        private void SetToolTipsForAllEmbeddedControls(string toolTip)
        {
            // Only direct children are seen here; children that have their own children are walked
            // first, and then the child itself gets the tooltip.
            foreach (Control control in this.Controls)
            {
                if (control.Controls.Count > 0)
                {
                    RecurrsivlyLoopAllControls(control, toolTip);
                }

                // At the top level, DoubleBufferedPanel and MonauralOptionAdjustmentControl are
                // skipped, while their children are still reached by the recursion above.
                if (!((control is hwr.DoubleBufferedPanel) || (control is MonauralOptionAdjustmentControl)))
                {
                    ToolTip.SetToolTip(control, toolTip);
                }
            }
        }

        private void SetToolTipsForAllEmbeddedControls(Type controlType, string toolTip)
        {
            foreach (Control control in this.Controls)
            {
                if (control.Controls.Count > 0)
                {
                    RecurrsivlyLoopAllControls(control, controlType, toolTip);
                }

                // The match uses GetType() equality, so controls of a type derived from
                // controlType are not matched.
                if (control.GetType() == controlType)
                {
                    ToolTip.SetToolTip(control, toolTip);
                }
            }
        }

        private void RecurrsivlyLoopAllControls(Control parentControl, string toolTip)
        {
            foreach (Control control in parentControl.Controls)
            {
                // Below the top level, the skipped types are DoubleBufferedPanel and
                // RoundedOptionGroup instead.
                if (!((control is hwr.DoubleBufferedPanel) || (control is hwr.RoundedOptionGroup)))
                {
                    ToolTip.SetToolTip(control, toolTip);
                }

                // Recursion goes into every control that has at least one child.
                if (control.Controls.Count > 0)
                {
                    RecurrsivlyLoopAllControls(control, toolTip);
                }
            }
        }

        private void RecurrsivlyLoopAllControls(Control parentControl, Type controlType, string toolTip)
        {
            foreach (Control control in parentControl.Controls)
            {
                // Exact type match, as at the top level; non-matching containers are still
                // searched.
                if (control.GetType() == controlType)
                {
                    ToolTip.SetToolTip(control, toolTip);
                }

                if (control.Controls.Count > 0)
                {
                    RecurrsivlyLoopAllControls(control, controlType, toolTip);
                }
            }
        }
        #endregion

        #region WinForm Support
        /// <summary>
        /// Stays null until ToolTip is first read or set.
        /// </summary>
        private PFSToolTip _toolTip;

        /// <summary>
        /// Used for Microsoft Windows Designer support
        /// </summary>
        public PFSToolTip ToolTip
        {
            get
            {
                if (_toolTip == null)
                {
                    // Created on first read from the private container, so every tooltip call
                    // shares one instance.
                    _toolTip = PFSToolTip.CreateToolTip(_components);
                }

                return _toolTip;
            }
            set
            {
                // The old tooltip is removed and disposed only when it belongs to the private
                // container; a tooltip assigned from outside is left for its owner to dispose.
                if (_toolTip != value)
                {
                    if (_toolTip != null && IsComponentInComponents(_toolTip))
                    {
                        _components.Remove(_toolTip);
                        _toolTip.Dispose();
                    }

                    _toolTip = value;
                }
            }
        }

        /// <summary>
        /// Linear search by reference through the container's components.
        /// </summary>
        private bool IsComponentInComponents(IComponent componentToFind)
        {
            bool result = false;
            foreach (IComponent component in _components.Components)
            {
                if (component == componentToFind)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }
        #endregion

        #region Dispose Support
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the Adjustment setter runs UnbindFromAdjustment before the
                // components are disposed.
                Adjustment = default(T);

                // Dispose the components
                if (_components != null) _components.Dispose();
            }

            // let the base class clean itself up
            base.Dispose(disposing);

        }
        #endregion Dispose Support

    }
}
