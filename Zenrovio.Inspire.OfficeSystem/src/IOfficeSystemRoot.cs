using System;

namespace Zenrovio.Inspire.OfficeSystem
{
  /// <summary>
  /// Entry point of the host connection; it owns the current client, user and order and must be
  /// disposed with the session.
  /// </summary>
  public interface IOfficeSystemRoot : IOfficeSystemCommon, IDisposable
  {
    /// <summary>
    /// Item the module was launched with; check HasStartingItem first, since a launch may supply
    /// none.
    /// </summary>
    IOfficeSystemItem StartingItem { get; }

    bool HasStartingItem { get; }

    IOfficeSystemClient CurrentClient { get; }

    IOfficeSystemUser CurrentUser { get; }

    IOfficeSystemOrder CurrentOrder { get; }

    /// <summary>
    /// When false, orders stay on paper and no electronic order should be created.
    /// </summary>
    bool ElectronicOrderingEnabled { get; set; }

    /// <summary>
    /// Builder used to turn orders and selections into order schema objects.
    /// </summary>
    IOrderSchemaBuilder OrderSchemaBuilder { get; set; }

    /// <summary>
    /// Session date shared by tokens created during this session.
    /// </summary>
    DateTime CurrentSessionDate { get; }

    string Version { get; }

    /// <summary>
    /// Descriptions longer than this value may not be stored by the host.
    /// </summary>
    int ItemDescriptionMaxLength { get; }

    /// <summary>
    /// Upper limit used for an order's MaxCount.
    /// </summary>
    int MaxOrderItemCount { get; }

    string DescriptionSeparator { get; }

    /// <summary>
    /// Stays false until Initialize has succeeded.
    /// </summary>
    bool IsInitialized { get; }

    string OfficeSystemName { get; }

    string OfficeSystemDisplayName { get; }    

    /// <summary>
    /// True between SuspendHostEvents and ResumeHostEvents.
    /// </summary>
    bool HostEventsSuspended { get; }

    /// <summary>
    /// Check before GetRawAudiogramData or LaunchAudiogramEditor.
    /// </summary>
    bool CanRetrieveAudiogram { get; }

    /// <summary>
    /// A model determined to provide beyond client specific audiogram functionality.
    /// Specifically intended to be used to drive the Unified onboarding wizard.
    /// </summary>
    IOfficeSystemClientlessAudiogramProvider ClientlessAudiogramProvider { get; }


    /// <summary>
    /// Occurs before Inspire is closing
    /// </summary>
    event OfficeSystemClosingEventHandler Closing;

    /// <summary>
    /// Raised before resources are localized, so listeners can prepare.
    /// </summary>
    event EventHandler BeginResourceLocalization;

    /// <summary>
    /// Raised when the current client is removed, after which CurrentClient can change.
    /// </summary>
    event EventHandler CurrentClientRemoved;

    event EventHandler CurrentClientAdded;      

    /// <summary>
    /// Occurs when new patient is selected
    /// </summary>
    event EventHandler PatientChanged;

    /// <summary>
    /// First-run values describe the setup the module was first run with.
    /// </summary>
    string FirstRunRegion { get; }

    string FirstRunCountry { get; }

    string FirstRunTargetAudience { get; }

    string FirstRunLocale { get; }

    /// <summary>
    /// Gate the use of FastViewData on fittings.
    /// </summary>
    bool SupportsFastData { get; }

    bool SupportsAutoRealEar { get; }

    /// <summary>
    /// Override on cloud building blocks that supports remote programming integration.
    /// Allows the IsHostAwareBuildingBlock method to determine if the building block 
    /// has a dependency on remote programming and appropriately handle initialization 
    /// when it is not supported, logging a concise error for diagnostics and not surfacing
    /// the error to the user.
    /// </summary>
    bool SupportsRemoteProgrammingIntegration { get; }

    /// <summary>
    /// Returns false when setup fails; the content of the criteria array is host specific.
    /// </summary>
    bool Initialize(object[] initializationCriteria);

    /// <summary>
    /// Resets the session around a new starting item.
    /// </summary>
    void ReInitialize(IOfficeSystemItem startingItem);

    /// <summary>
    /// Passing true also clears the cached items, so they are loaded again.
    /// </summary>
    void ReInitialize(IOfficeSystemItem startingItem, bool clearItemsCache);

    /// <summary>
    /// A factory method to create a new earmold that is suitable for persistence
    /// by Inspire. This earmold can only be created once. Users should use the
    /// TryGetStartingItemWithOfficeSystemType to retrieve the starting item
    /// that they would be required to see if they have launched via directive.
    /// </summary>
    /// <returns>New earmold instance.</returns>
    /// <remarks>Building blocks should avoid calls to this method when
    /// Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemEarmold CreateEarmold();

    /// <summary>
    /// A factory method to create a new repair that is suitable for persistence
    /// by Inspire. This repair can only be created once. Users should use the
    /// TryGetStartingItemWithOfficeSystemType to retrieve the starting repair
    /// that they would be required to see if they have launched via directive.
    /// </summary>
    /// <remarks>Building blocks should avoid calls to this method when
    /// Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemRepair CreateRepair();

    /// <summary>
    /// A factory method to create a new order that is suitable for persistence
    /// by Inspire. This order can only be created once. Users should use the
    /// TryGetStartingItemWithOfficeSystemType to retrieve the starting order
    /// that they would be required to see if they have launched via directive.
    /// </summary>
    /// <remarks>Building blocks should avoid calls to this method when
    /// Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemOrder CreateOrder();

    /// <summary>
    /// A factory method to create a new hearing aid that is suitable for persistence
    /// by Inspire. This hearing aid can only be created once. Users should use the
    /// TryGetStartingItemWithOfficeSystemType to retrieve the starting hearing aid
    /// that they would be required to see if they have launched via directive.
    /// </summary>
    /// <remarks>Building blocks should avoid calls to this method when
    /// Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemHearingAid CreateHearingAid();

    /// <summary>
    /// Dummy selection, the DummySelection kind of OfficeSystemType.
    /// </summary>
    IOfficeSystemDummySelection CreateDummySelection();

    /// <summary>
    /// A factory method to create a new fitting that is suitable for persistence
    /// by Inspire. This fitting can only be created once. Users should use the
    /// TryGetStartingItemWithOfficeSystemType to retrieve the starting fitting
    /// that they would be required to see if they have launched via directive.
    /// </summary>
    /// <remarks>Building blocks should avoid calls to this method when
    /// Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemFitting CreateFitting();

    /// <summary>
    /// Creates a data logger item for storing logged data.
    /// </summary>
    IOfficeSystemDataLogger CreateDataLogger();

    /// <summary>
    /// A factory method to create a new order that is suitable for persistence
    /// by Inspire based on a specific IOfficeSystemToken. This differs from the
    /// other factory methods in that it utilizes an input and does not limit the
    /// number of objects that can be created. This was designed for the new remote
    /// fitting feature. 
    /// </summary>
    /// <remarks>Building blocks should avoid calls to this method when
    ///     Outlook Integration is enabled (i.e. Cas values contains --OLI--)</remarks>
    IOfficeSystemItem CreateItem(IOfficeSystemToken token);

    /// <summary>
    /// For load launching from Inspire client application.
    /// </summary>
    void LaunchAudiogramEditor();

    /// <summary>
    /// This function will call a debug method from the underlying OfficeSystem Assembly.
    /// But it will only do so if the DebugMode is true. If it is false, this method should
    /// do nothing.
    /// <param name="item">The office system item to view in the debug interface.</param>
    /// </summary>
    void ShowDebugInfo(IOfficeSystemItem item);

    /// <summary>
    /// Closes without the normal closing flow.
    /// </summary>
    void ForceClose();

    /// <summary>
    /// Saves the deleted items db xml string to the deleted items table.
    /// </summary>
    void SaveDeletedItems();

    /// <summary>
    /// Pair every call with ResumeHostEvents; HostEventsSuspended shows the state.
    /// </summary>
    void SuspendHostEvents();

    void ResumeHostEvents();

    /// <summary>
    /// A helper method to convert exceptions bubbled up from db calls. The main purpose of this is so
    /// that can better determine when we have locking issues with the repository server. This was made
    /// into a method on IOfficeSystemRoot instead of just a shared helper class because the logic will
    /// differ based on which host we are hosted in. 
    /// </summary>
    /// <param name="ex">The exception that was bubbled up from the database.</param>
    /// <param name="exceptionCause">The cause that was found if there is one. OfficeSystemRootClosingException.TableLocked by default.</param>
    /// <returns>True if we found a cause.</returns>
    /// <remarks>This is very hacky. We do not pass the database codes down in the DbException class, and I don't want to add new Sql calls to pull
    /// back more tables on each initialization. We have to break from Inspire so we should probably just handle these situations directly. Ideally
    /// we add a try/catch in the core and an additional greater try/catch in the underlying root. </remarks>
    bool TryGetExceptionCause(Exception ex, out string exceptionCause);

    /// <summary>
    /// A method to get audiogram data from an open office system, without having to import the
    /// raw noah data into Inspire.
    /// </summary>
    /// <returns>Will return an instance of OfficeSystemRawAudigoramData containing an array of noah formatted data. NULL if there is nothing to return. </returns>
    OfficeSystemRawAudiogramData GetRawAudiogramData();
  }
}
