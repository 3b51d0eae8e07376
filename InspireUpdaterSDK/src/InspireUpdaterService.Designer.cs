namespace InspireUpdaterSDK
{
    partial class InspireUpdaterService
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ServiceName = "Inspire Updater Service 2.0";
        }
    }
}
