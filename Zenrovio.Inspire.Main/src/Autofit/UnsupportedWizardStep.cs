/*
 * Wizard step that does no work: its constructor only passes the controller to WizardStepBase, and
 * both Run and Cancel throw a general Exception on every call.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Autofit
{
    public class UnsupportedWizardStep : WizardStepBase
    {
        public UnsupportedWizardStep(InspireFittingController controller) : base(controller)
        {

        }

        public override void Run(Side side)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Cancel()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
