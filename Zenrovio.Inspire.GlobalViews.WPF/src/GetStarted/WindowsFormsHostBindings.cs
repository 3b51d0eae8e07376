/*
 * Adds an attached property that lets XAML bind a Windows Forms control into a WindowsFormsHost.
 * Setting the property on a host replaces the host's child with the new control.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	public static class WindowsFormsHostBindings
	{
		public static readonly DependencyProperty ChildControlProperty = DependencyProperty.RegisterAttached("ChildControl",
																typeof(object),
																typeof(WindowsFormsHostBindings),
																new UIPropertyMetadata(null, ChildControlPropertyChanged));

		public static object GetChildControl(DependencyObject obj)
		{
			return obj.GetValue(ChildControlProperty);
		}

		public static void SetChildControl(DependencyObject obj, object value)
		{
			obj.SetValue(ChildControlProperty, value);
		}

		#region Implementation
		/// <summary>
		/// The value is ignored on non-host targets. On a host, a null or non-Control value leaves
		/// the current child in place.
		/// </summary>
		private static void ChildControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is WindowsFormsHost host)
			{
				if (e.NewValue is Control child)
				{
					host.Child = child;
				}
			}
		}
		#endregion
	}
}
