/*
 * Drives the application through repeated navigation passes for manual exercise of its views. Most
 * handlers go to hearing-aid selection, choose a product item from the first product group for the
 * right and then the left side, and call Application.DoEvents between steps so queued window
 * messages are handled before the next step. Passes repeat n times. Some handlers then move on to
 * the welcome screen or to the fitting view by way of a placeholder view. The `as` casts yield
 * null unless the session controller is a SelectProductsSessionController, which is why the
 * handlers navigate to HASelect before reading it.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Main;

namespace Zenrovio.Inspire.Host.Standalone
{
    public partial class AutomatedProcessesForm : Form
    {
        /// <summary>
        /// Pass count for every loop below; with i % 2 the six passes pick item indexes 0, 1, 0, 1,
        /// 0, 1.
        /// </summary>
        private const int n = 6;
        /// <summary>
        /// Sides receive the chosen product in this order, right first.
        /// </summary>
        private readonly Side[] sides = { Side.Right, Side.Left };
        /// <summary>
        /// One shared instance, handed to InspireController as the save prompt result so the prompt
        /// gets an empty custom description.
        /// </summary>
        private readonly PromptForSaveResult overrideWithEmptyDescription = new PromptForSaveResult { CustomDescription = string.Empty };

        public AutomatedProcessesForm()
        {
            InitializeComponent();
        }

        private void chooseSelection_Click(object sender, EventArgs e)
        {
            AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);
            var controller = AppController.Instance.SessionController as SelectProductsSessionController;
            var model = controller.SelectionController.Model;

            // Read once and reused for all passes, although each pass navigates to HASelect again.
            var manager = model.SelectionManager;

            Timer timer = new Timer { Interval = 10000 };
            timer.Tick += (s, ea) =>
            {
            };

            for (int i = 0; i < n; i++)
            {
                AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);

                // i % 2 alternates the first two items, so the first group needs at least two; for
                // example, i = 3 picks index 1.
                int productItemId = manager.ProductGroups[0].ProductItems[i % 2].ID;
                foreach (Side side in sides)
                {
                    manager.GetSide(side).ChooseProductItem(productItemId);
                }
                // Lets the navigation and selection messages be processed, then forces a garbage
                // collection before the next pass.
                Application.DoEvents();
                GC.Collect();
            }
        }

        private void saveHearingAidWelcome_Click(object sender, EventArgs e)
        {
            AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);

            for (int i = 0; i < n; i++)
            {
                AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);
                // Fetched again on each pass because the previous pass ended on the welcome
                // screen.
                var controller = AppController.Instance.SessionController as SelectProductsSessionController;
                var model = controller.SelectionController.Model;

                var manager = model.SelectionManager;
                int productItemId = manager.ProductGroups[0].ProductItems[i % 2].ID;
                foreach (Side side in sides)
                {
                    manager.GetSide(side).ChooseProductItem(productItemId);
                }

                Application.DoEvents();

                // Set before each NavigateToWelcome so that any save prompt raised on leaving the
                // selection uses the empty description.
                InspireController.Instance.OverrideSavePromptResult = overrideWithEmptyDescription;

                AppController.Instance.NavigateToWelcome();

                Application.DoEvents();

                GC.Collect();
            }
        }

        private void simulateSameFitting_Click(object sender, EventArgs e)
        {
            AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);
            var controller = AppController.Instance.SessionController as SelectProductsSessionController;
            var model = controller.SelectionController.Model;
            var manager = model.SelectionManager;
            // Index 0 in this handler, so every pass fits the same product, chosen once before the
            // loop.
            int productItemId = manager.ProductGroups[0].ProductItems[0].ID;
            foreach (Side side in sides)
            {
                manager.GetSide(side).ChooseProductItem(productItemId);
            }

            Application.DoEvents();

            // One placeholder instance serves as the navigation target in every pass.
            NullView view = new NullView();

            for (int i = 0; i < n; i++)
            {
                // Moving to the placeholder first means each NavigateToFitting starts from a view
                // other than the selection view.
                AppController.Instance.NavigateToView(view);

                Application.DoEvents();
                AppController.Instance.NavigateToFitting(FittingViewType.Default);

                Application.DoEvents();
                AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// IView with no controller, no model and an empty description. It reports itself as never
        /// disposed and as matching no view type.
        /// </summary>
        private class NullView : IView
        {
            public Controller GetController() { return null; }
            public object GetModel() { return null; }
            public string GetViewDescription() { return ""; }
            public bool IsDisposed { get { return false; } }
            public bool IsViewType(object type) { return false; }
            public void Dispose() { }
        }

        private void simulateDifferentFittings_Click(object sender, EventArgs e)
        {
            AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);

            NullView view = new NullView();

            Timer timer = new Timer { Interval = 3000 };
            timer.Tick += (s, ea) =>
            {
            };

            for (int i = 0; i < n; i++)
            {
                var controller = AppController.Instance.SessionController as SelectProductsSessionController;
                var model = controller.SelectionController.Model;
                var manager = model.SelectionManager;
                // The selection is made inside the loop here, so each fitting pass follows a
                // change of product.
                int productItemId = manager.ProductGroups[0].ProductItems[i % 2].ID;
                foreach (Side side in sides)
                {
                    manager.GetSide(side).ChooseProductItem(productItemId);
                }

                Application.DoEvents();

                AppController.Instance.NavigateToView(view);

                Application.DoEvents();
                AppController.Instance.NavigateToFitting(FittingViewType.Default);

                AppController.Instance.NavigateToSelection(SelectionViewType.HASelect);
                Application.DoEvents();
            }
        }

        private void sameLiveFittingButton_Click(object sender, EventArgs e)
        {
            ((InspireController)AppController.Instance).OverrideSavePromptResult = overrideWithEmptyDescription;
            throw new NotImplementedException("This should be re-implemented with the Workflows");
        }
    }
}
