/*
 * Wraps a set of warnings for binding. The constructor copies them into a list once and finds the
 * most severe one, and both properties then return these results unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin {
    public class WarningsViewModel : PropertyChangedViewModel
    {
        private readonly List<IWarning> _warnings;
        /// <summary>
        /// The highest severity among the warnings, computed once. It is InformationOnly when the
        /// list is empty.
        /// </summary>
        private readonly WarningSeverity _worstWarning;

        public WarningsViewModel(IEnumerable<IWarning> warnings)
        {
            // ToList copies the sequence, so later changes to the source are not seen. A null
            // argument throws.
            _warnings = warnings.ToList();
            _worstWarning = WarningSeverity.InformationOnly;
            foreach (IWarning warning in _warnings)
            {
                // This uses the enum's numeric order, so a member with a larger value counts as
                // worse. Ties keep the current value.
                if (warning.Severity > _worstWarning)
                {
                    _worstWarning = warning.Severity;
                }
            }
            RaisePropertyChanged(() => WarningsList);
        }

        public List<IWarning> WarningsList
        {
            get
            {
                return _warnings;
            }
        }

        public WarningSeverity WorstWarning
        {
            get
            {
                return _worstWarning;
            }
        }
    }
}
