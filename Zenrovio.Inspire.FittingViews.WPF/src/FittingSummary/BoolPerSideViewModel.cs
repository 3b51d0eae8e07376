/*
 * Holds one row of per-ear boolean status: its position, a name, the current side, and its own
 * status value for each ear.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    public class BoolPerSideViewModel : PropertyChangedViewModel
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public Zenrovio.Hia.Audiology.Side CurrentSide { get; set; }
        /// <summary>
        /// Right and left are kept as separate values, so each ear can show a different status.
        /// </summary>
        public BoolPerSideStatus RightStatus { get; set; }

        public BoolPerSideStatus LeftStatus { get; set; }
    }
}
