/*
 * Provides a fixed, always-enabled IOptionAdjustmentChoice that carries only an index and a taper.
 * UserVolumeData uses it to build attenuation steps for sequential analog volume controls. Every
 * other member returns a constant: empty strings, a null ID and child adjustment, and Right for
 * each side property.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
	public class FakeAttenuationAdjustmentChoice : IOptionAdjustmentChoice
	{
		private readonly int index;
		private readonly double taper;

		public FakeAttenuationAdjustmentChoice(int index, double taper)
		{
			this.index = index;
			this.taper = taper;
		}

		public string Name { get { return String.Empty; } }
		public string GroupName { get { return String.Empty; } }
		public object ID { get { return null; } }
		public int Index { get { return index; } }
		public bool IsEnabled { get { return true; } }
		public double Taper { get { return taper; } }
		/// <summary>
		/// Setters ignore writes, so these choices never report selected or previewed, even after a
		/// click sets IsSelected.
		/// </summary>
		public bool IsSelected { get { return false; } set { } }
		public bool IsSelectionPreviewed { get { return false; } set { } }
		public String ToolTip { get { return String.Empty; } }
		public bool ShowExternalDescription { get { return false; } set { } }
		public Side Side { get { return Side.Right; } set { } }
		public Side SelectedSide { get { return Side.Right; } set { } }
		public Side SidePreviewed { get { return Side.Right; } set { } }
		public IOptionAdjustmentViewModel ChildAdjustment { get { return null; } }
		public void UnWireHandlers() { }
	}
}
