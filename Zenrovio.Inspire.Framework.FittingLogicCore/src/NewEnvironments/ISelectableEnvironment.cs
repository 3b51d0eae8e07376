namespace Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments
{
    using System;
    using System.Collections.Generic;
    using Instrument = Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology;

    /// <summary>
    /// One selectable entry in the environment list. Select commits a choice while PreviewSelect
    /// only previews it, and both raise PreviewChanged with arguments telling which happened.
    /// Because selected and previewed are queried separately, an entry can be previewed without
    /// being selected. SubSelectableEnvironments lists the entries a call on this one may change,
    /// so callers refreshing state should include them.
    /// </summary>
    public interface ISelectableEnvironment
    {
        /// <summary>
        /// Gets a delegate that when invoked will select this audio path <see cref="ISelectableEnvironment"/>
        /// </summary>
        Action Select { get; }

        /// <summary>
        /// Gets a delegate that when invoked will preview this audio path <see cref="ISelectableEnvironment"/>
        /// </summary>
        Action<bool> PreviewSelect { get; }

        /// <summary>
        /// Gets a bool indicating if this audio path <see cref="ISelectableEnvironment"/> is selected
        /// </summary>
        /// <returns>A bool indicating if this audio path <see cref="ISelectableEnvironment"/> is selected</returns>
        bool GetIsSelected();

        /// <summary>
        /// Gets a bool indicating if this audio path <see cref="ISelectableEnvironment"/> is previewed
        /// </summary>
        /// <returns>A bool indicating if this audio path <see cref="ISelectableEnvironment"/> is previewed</returns>
        bool GetIsPreviewed();

        /// <summary>
        /// Gets a bool indicating if this audio path <see cref="ISelectableEnvironment"/> is selectable
        /// </summary>
        /// <returns>A bool indicating if this audio path <see cref="ISelectableEnvironment"/> is selectable</returns>
        bool GetIsSelectable();

        /// <summary>
        /// Invoked when <see cref="Select"/> or <see cref="PreviewSelect"/> is invoked with an event argument stating if the event was an actual selection or a preview selection 
        /// </summary>
        event EventHandler<EnvironmentPreviewEventArgs> PreviewChanged;

        /// <summary>
        /// Gets the display name of this audio path <see cref="ISelectableEnvironment"/>.  Some <see cref="ISelectableEnvironment"/> may have different neames for different sides of <see cref="Instrument"/>.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        string GetDisplayName(Side side);

        /// <summary>
        /// The <see cref="AudioPath"/> that this <see cref="ISelectableEnvironment"/> is based off of
        /// </summary>
        MemoryEnvironment BaseEnvironment { get; }

        /// <summary>
        /// A list of <see cref="ISelectableEnvironment"/> that represent the <see cref="ISelectableEnvironment"/>s that may be affected by calls to this audio path
        /// </summary>
        List<ISelectableEnvironment> SubSelectableEnvironments { get; }
    }
}
