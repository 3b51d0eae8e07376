/*
 * A button that, when clicked, opens the popup of the BubbleTipTarget in its template, if one is
 * present, and then raises the normal click. Standard tooltips are turned off for this type by
 * default.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF
{
	[TemplatePart(Name = "PART_BubbleTipTarget", Type = typeof(BubbleTipTarget))]
	public class BubbleTipButton : ButtonBase
	{
		static BubbleTipButton()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BubbleTipButton),
				new FrameworkPropertyMetadata(typeof(BubbleTipButton)));

			ToolTipService.IsEnabledProperty.OverrideMetadata(typeof(BubbleTipButton),
				new FrameworkPropertyMetadata(false));
		}

		protected override void OnClick()
		{
			BubbleTipTarget BubbleTipTarget =
				GetTemplateChild("PART_BubbleTipTarget") as BubbleTipTarget;

			if(BubbleTipTarget != null)
				BubbleTipTarget.IsPopupOpen = true;

			base.OnClick();
		}

		/// <summary>
		/// Marks every double-click as handled at the preview stage, so handlers further along the
		/// route do not see it.
		/// </summary>
		protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
		{
			e.Handled = true;

			base.OnPreviewMouseDoubleClick(e);
		}
	}
}
