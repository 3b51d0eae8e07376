namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    using System;

    /// <summary>
    /// This is in order and shares the enumeration numbers with product style.
    /// 
    /// Adding the following code to an Action class:
    /// int value = (int)Enum.Parse(typeof(eTONAOrderItemStyle), OrderItemStyle.ToString());
    /// 
    /// will convert OrderItemStyle (of the ITONA Interface) into it'd corresponding integer value, which
    /// matches the value on Noah 3.0's ProductStyle property, as well.
    /// </summary>
    public enum eTONAOrderItemStyle
    {
        /// <summary>
        /// Value = 0
        /// </summary>
        Half_Shell,

        /// <summary>
        /// Value = 1
        /// </summary>
        Full_Shell,

        /// <summary>
        /// Value = 2
        /// </summary>
        ITE,

        /// <summary>
        /// Value = 3
        /// </summary>
        BTE,

        /// <summary>
        /// Value = 4
        /// </summary>
        Low_Profile,

        /// <summary>
        /// Value = 5
        /// </summary>
        Canal,

        /// <summary>
        /// Value = 6
        /// </summary>
        Mini_Canal,

        /// <summary>
        /// Value = 7
        /// </summary>
        CIC,

        /// <summary>
        /// Value = 8
        /// </summary>
        Stock
    }
}
