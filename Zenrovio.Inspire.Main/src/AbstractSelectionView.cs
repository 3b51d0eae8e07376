using System.Windows.Forms;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Base of the product selection views (the simulated products and their details).
	/// </summary>
	public abstract class AbstractSelectionView : AbstractSelectionViewBase<SelectionModel, SelectionController, SelectionViewType>, ISelectionView
	{
		protected AbstractSelectionView(SelectionController controller, SelectionViewType viewType)
			: base(controller, viewType)
		{
		}

		/// <summary>
		/// Changing the selection during a fitting drops the fitting's data.
		/// </summary>
		public override string SelectionChangePromptString
		{
			get { return UITranslator.GetString(InspireStringKeys.Main_DataWillBeLost); }
		}

		public void AlertToNullSelection()
		{
			SimpleCustomWpfMessageBox.Show(
				UITranslator.GetString(InspireStringKeys.GENERAL_Youmustselectavalue),
				UITranslator.GetString(InspireStringKeys.OkOrCancelMessageBoxTitle),
				MessageBoxButtons.OK,
				CustomMessageBoxIcon.Warning);
		}
	}
}
