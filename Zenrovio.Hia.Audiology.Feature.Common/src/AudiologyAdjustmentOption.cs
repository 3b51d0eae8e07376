using System;

namespace Zenrovio.Hia.Audiology.Feature.Common

{
    /// <summary>
    /// An AudiologyAdjustmentOption is an option that the end-user is given to select from a grid interface.
    /// </summary>
    public struct  AudiologyAdjustmentOption
    { 
        
        /// <summary>
        /// Provides a valid copy construct.
        /// </summary>
        /// <param name="option">The option to copy.</param>
        public AudiologyAdjustmentOption(AudiologyAdjustmentOption option)
            : this()
        {
            // Copies every property, including those Equals ignores, so the copy keeps the same
            // Enabled state, tooltip and action. SelectionAction is a delegate reference, so both
            // options invoke the same action.
            DisplayString = option.DisplayString;
            Position = option.Position;
            Taper = option.Taper;
            SelectionAction = option.SelectionAction;
            Enabled = option.Enabled;
            ToolTip = option.ToolTip;
      
        }
        /// <summary>
        /// A string to be used for visual content. This string tells the user what the option means.
        /// </summary>
        public string DisplayString
        { 
            get;
            set;
        }

        /// <summary>
        /// An integer indicates this AdjustmentOption's relative position to the default option (0).
        /// </summary>
        public int Position
        {
            get;
            set;
        }

        /// <summary>
        /// Allows multiplying the difference between the functionaly midpoint and this option's midpoint.
        /// </summary>
        public double Taper
        {
            get;
            set;
        }

        /// <summary>
        /// Executes UI commands based on the UI implements this method.
        /// </summary>
        public Action SelectionAction
        {
            get;
            set;
        }

        /// <summary>
        /// Enables or disables the adjustment option's selectability.
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }
        /// <summary>
        /// Tool tip for this option;
        /// </summary>
        /// <value>The tool tip.</value>
        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// Determines wether another AdjustmentOption has the same DisplayString, Position, and Taper.
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        public override bool Equals(Object obj)
        {
            // Equality compares only DisplayString, Position and Taper; Enabled, ToolTip and
            // SelectionAction are ignored, so two options that differ only in those count as
            // equal. Taper uses exact double comparison, so 0.1 + 0.2 does not equal 0.3.
            return (obj is AudiologyAdjustmentOption)
                ? ((AudiologyAdjustmentOption)obj).DisplayString == DisplayString && ((AudiologyAdjustmentOption)obj).Position == Position && ((AudiologyAdjustmentOption)obj).Taper == Taper
                : base.Equals(obj);
        }

        /// <summary>
        /// Hashes this object based on its DisplayString, Position and Taper.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash sums the same three fields Equals compares, so equal options always hash
            // alike. A null DisplayString contributes 0, which matches Equals treating two null
            // strings as equal. Integer addition wraps silently on overflow in the default
            // unchecked context.
            return (DisplayString != null ? DisplayString.GetHashCode() : 0) + Taper.GetHashCode() + Position.GetHashCode();
        }

    }

}
