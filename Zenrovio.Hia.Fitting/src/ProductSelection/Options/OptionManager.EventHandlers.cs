using System;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Fitting.ComponentModel;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// Handler for Option Validation
    /// </summary>
    /// <param name="sender">Data Model calling the event</param>
    /// <param name="e">Event Args indicationg the reason product text changed</param>
    /// <returns>void</returns>
    public delegate void OptionActiveAlertsTextChangedEventHandler(object sender, OptionActiveAlertsTextChangedEventArgs e);

    /// <summary>
    /// Handler for notifying that selected options are not compatible
    /// </summary>
    /// <param name="sender">Object calling the event</param>
    /// <param name="e">Event Args indicationg the reason the cancel action occurred</param>
    /// <returns>void</returns>
    public delegate void OptionCanalAcceptChangeEventHandler(object sender, System.ComponentModel.CancelEventArgs e);

    /// <summary>
    /// Handler for Option Validation
    /// </summary>
    /// <param name="sender">Data Model calling the event</param>
    /// <param name="e">Event Args indicationg the reason product failed validation</param>
    /// <returns>void</returns>
    public delegate void OptionDataErrorTextChangedEventHandler(object sender, OptionDataErrorTextChangedEventArgs e);

    /// <summary>
    /// Handler for notifying that multiselect properties have been changed
    /// </summary>
    /// <param name="sender">Data Model calling the event</param>
    /// <param name="e">Event Args indicationg the multiselect properties have been changed</param>
    /// <returns>void</returns>
    public delegate void OptionMultiSelectPropertyChangedEventHandler(object sender, OptionMultiSelectPropertyChangedEventArgs e);

    /// <summary>
    /// Handler for Option Validation
    /// </summary>
    /// <param name="sender">Data Model calling the event</param>
    /// <param name="e">Event Args indicationg the reason product failed validation</param>
    /// <returns>void</returns>
    public delegate void OptionPrefersTextChangedEventHandler(object sender, OptionPrefersTextChangedEventArgs e);

    /// <summary>
    /// Handler for determining if there are previously deselected options that need to be reselected
    /// </summary>
    /// <param name="sender">Object calling the event</param>
    /// <param name="e">Event Args indicationg the reason the rule change occurred</param>
    /// <returns>void</returns>
    public delegate void OptionPreviouslySelectedNotAvailableEventHandler(object sender, OptionPreviouslySelectedNotAvailableEventArgs e);
}
