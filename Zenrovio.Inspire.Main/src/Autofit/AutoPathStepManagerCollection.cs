using System.Collections.Generic;

namespace Zenrovio.Inspire.Main.Autofit
{
    /// <summary>
    /// Manage the collection of AutoPathStepManagers
    /// </summary>
    public class AutoPathStepManagerCollection : List<AutoPathStepManager>
    {
        /// <summary>
        /// Constructor for managing the AutoPathStepManagers
        /// </summary>
        /// <param name="controls">Collection of AutoPathStepManagers</param>
        public AutoPathStepManagerCollection(params AutoPathStepManager[] controls)
        {
            // Keeps the given order, which becomes the order of the wizard steps; duplicates and
            // null entries are not filtered.
            this.AddRange(controls);
        }
    }
}
