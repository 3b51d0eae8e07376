/*
 * Hosts a TechnicalToolBoxControl that fills a Windows Forms dialog, and keeps the dialog's size
 * and position between openings in an XML file in per-user, per-domain isolated storage. The
 * constructor builds the control from the fitting model and communication services and lays out
 * the form with default dimensions. It then overrides those dimensions from the stored file, or
 * creates the file from the defaults if it is missing. On closing, the handler unsubscribes itself
 * and rewrites the file with the current height, width, top and left. The dialog is also
 * registered with the fitting controller under the SessionEnd disposal rule.
 */
namespace Zenrovio.Inspire.Main
{
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.TechnicalToolbox;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml;
    using System.Windows.Forms;
    using System.Resources;
    using System.IO.IsolatedStorage;
    using System.IO;
    using InspireStringEnums;
    using System.Text;
    using Zenrovio.Inspire.Framework.UnhandledExceptions;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    /// <summary>
    /// The dialog that hosts the technical toolbox control.
    /// </summary>
    public class TechnicalToolBoxDialog : ShellFormView
    {
        private TechnicalToolBoxControl M_TechToolBox;
        /// <summary>
        /// Cache behind State, filled on first read.
        /// </summary>
        private FittingModel _State;
        /// <summary>
        /// Reads the model from the controller on first access and caches it; the cast throws
        /// InvalidCastException if the controller is not a Controller&lt;FittingModel&gt;.
        /// </summary>
        protected FittingModel State
        {
            get
            {
                return (this._State ??
                    (this._State = ((Controller<FittingModel>)this.Controller).Model));
            }
        }

        private IContainer components;

        /// <summary>
        /// Name of the settings file in isolated storage; the lookup, reading and writing all use
        /// this exact name.
        /// </summary>
        private string _IsoloatedStorageFileName = "TechToolBoxSettings.xml";

        public TechnicalToolBoxDialog()
        {
            // The control must exist before InitializeComponent, which configures it and adds it
            // to Controls; building it reads State, so Controller must already be available.
            this.M_TechToolBox = new TechnicalToolBoxControl(State, Controller.CommServices);
            this.InitializeComponent();

            // Runs after InitializeComponent so that stored values replace the 1200 by 1000
            // defaults; on first use, those defaults are what gets written.
            GetSizeBasedOnIsoStorage();

            this.FormClosing += new FormClosingEventHandler(TechnicalToolBoxDialog_FormClosing);
            AppController.Instance.SessionController.FittingController.AddTrackedObject(this,
                DisposalRule.SessionEnd);
        }

        void TechnicalToolBoxDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching first means the settings are saved at most once per dialog instance, on
            // the first FormClosing.
            FormClosing -= TechnicalToolBoxDialog_FormClosing;


            //Store the dialog size for the next time this is opened.
            StoreSettings();

        }


        protected override Boolean RequiresSpecialModalProcessing
        {
            get { return false; }
        }

        private void CreateStorageFile()
        {
            // The store is scoped to the current user and application domain, so each user keeps
            // separate settings.
            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForDomain();

            // FileMode.Create truncates any existing file, so the XML written below fully replaces
            // the previous contents.
            IsolatedStorageFileStream isoStream =
            new IsolatedStorageFileStream(_IsoloatedStorageFileName,
                                          FileMode.Create, isoStore);

            XmlTextWriter xmlWriter = new XmlTextWriter(isoStream,
                                                        Encoding.UTF8);


            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartDocument();
            // Writes a TechToolBoxSettings root holding DialogSettings with Height, Width, Top and
            // Left children, the element names GetSizeBasedOnIsoStorage matches on.
            xmlWriter.WriteStartElement("TechToolBoxSettings");

            xmlWriter.WriteStartElement("DialogSettings");


            xmlWriter.WriteStartElement("Height");
            xmlWriter.WriteValue(this.Height);
            xmlWriter.WriteEndElement();


            xmlWriter.WriteStartElement("Width");
            xmlWriter.WriteValue(this.Width);
            xmlWriter.WriteEndElement();


            xmlWriter.WriteStartElement("Top");
            xmlWriter.WriteValue(this.Top);
            xmlWriter.WriteEndElement();


            xmlWriter.WriteStartElement("Left");
            xmlWriter.WriteValue(this.Left);
            xmlWriter.WriteEndElement();


            xmlWriter.WriteEndElement();//close DialogSettings

            xmlWriter.WriteEndElement();//close TechToolBoxSettings


            xmlWriter.WriteEndDocument();


            // Flushing pushes buffered XML to the stream; the writer, stream and store are then
            // closed in that order.
            xmlWriter.Flush();
            xmlWriter.Close();
            isoStream.Close();
            isoStore.Close();
        }

        private void GetSizeBasedOnIsoStorage()
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain();

            bool filefound = false;
            // GetFileNames takes a search pattern, and the exact comparison confirms that the file
            // itself exists.
            foreach (string file in isoFile.GetFileNames(_IsoloatedStorageFileName))
            {
                if (file == _IsoloatedStorageFileName)
                {
                    filefound = true;
                    break;
                }
            }

            if (!filefound)
            {
                // With no file yet, the current bounds, still the defaults from
                // InitializeComponent, are saved and nothing is read.
                CreateStorageFile();
                return;
            }
            else
            {
                IsolatedStorageFileStream isoStream =
                new IsolatedStorageFileStream(_IsoloatedStorageFileName,
                                              FileMode.Open, FileAccess.Read, isoFile);
                StreamReader reader = new StreamReader(isoStream);

                XmlTextReader xmlReader = new XmlTextReader(reader);
                // A null resolver keeps the reader from resolving external resources referenced in
                // the document.
                xmlReader.XmlResolver = null;
                try
                {
                    while (xmlReader.Read())
                    {
                        // Name is checked on every node the reader visits; a matching element's
                        // text is parsed as an integer and applied directly to the form.
                        switch (xmlReader.Name)
                        {
                            case "Height":
                                try
                                {
                                    // A value that fails to parse is skipped and leaves that
                                    // dimension unchanged; for example, a Height of "abc" keeps
                                    // the 1000 default.
                                    this.Height = Int32.Parse(xmlReader.ReadString(), System.Globalization.CultureInfo.CurrentCulture);
                                }
                                catch
                                {
                                }
                                break;
                            case "Width":
                                try
                                {
                                    this.Width = Int32.Parse(xmlReader.ReadString(), System.Globalization.CultureInfo.CurrentCulture);
                                }
                                catch
                                {
                                }
                                break;
                            case "Top":
                                try
                                {
                                    this.Top = Int32.Parse(xmlReader.ReadString(), System.Globalization.CultureInfo.CurrentCulture);
                                }
                                catch
                                {
                                }
                                break;
                            case "Left":
                                try
                                {
                                    this.Left = Int32.Parse(xmlReader.ReadString(), System.Globalization.CultureInfo.CurrentCulture);
                                }
                                catch
                                {
                                }
                                break;
                        }
                    }
                }
                catch
                {
                    // A malformed file stops reading here, and values applied before the error
                    // stay; the finally block still closes the XML reader, stream reader and
                    // stream.
                    return;
                }
                finally
                {
                    xmlReader.Close();
                    reader.Close();
                    isoStream.Close();
                }
                
            }

        }
       
        /// <summary>
        /// Deletes any existing settings file, then writes a fresh one from the dialog's current
        /// bounds.
        /// </summary>
        private void StoreSettings()
        {
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForDomain();
            bool filefound = false;
            foreach (string file in isoFile.GetFileNames(_IsoloatedStorageFileName))
            {
                if (file == _IsoloatedStorageFileName)
                {
                    filefound = true;
                    break;
                }
            }

            if (filefound)
            {
                isoFile.DeleteFile(_IsoloatedStorageFileName);
            }

            CreateStorageFile();
        }

        protected override void Dispose(bool disposing)
        {
            // The components container is released only when disposing from code; the base form
            // then releases the rest.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the form is set up and resumed without forcing a layout pass;
        /// M_TechToolBox must already exist, since it is configured and added here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.M_TechToolBox.Dock = DockStyle.Fill;
            this.M_TechToolBox.Name = "M_TechToolBox";
            this.M_TechToolBox.Dock = DockStyle.Fill;
            this.M_TechToolBox.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.M_TechToolBox);
            this.Name = "TechnicalToolBoxDialog";
            this.Text = "Technical ToolBox";
            this.Width = 1200;
            this.Height = 1000;
            this.ShowInTaskbar = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Fills the client area with a horizontal gradient from the theme's background highlight
        /// colour to the assessment background end colour, then disposes the brush.
        /// </summary>
        private void TechnicalToolboxDialog_Paint(object sender, PaintEventArgs e)
        {
            Control control = (sender as Control);

            if (control != null)
            {
                LinearGradientBrush gradientBrush =
                    new LinearGradientBrush(control.ClientRectangle,
                                            ColorTheme.GetColor(ThemeColor.BackgroundHighlight),
                                            ColorTheme.GetColor(ThemeColor.AssessmentBackgroundEnd),
                                            LinearGradientMode.Horizontal);

                e.Graphics.FillRectangle(gradientBrush, this.ClientRectangle);

                gradientBrush.Dispose();
            }
        }
    }
}
