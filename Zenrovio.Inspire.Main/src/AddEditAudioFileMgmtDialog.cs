/*
 * Hosts the audio files management dialog: it paints its own vertical gradient and hands layout
 * and OK handling to one of four decorators, chosen by the dialog type. The public constructor
 * chains to the private one, so the manager singleton is set before the decorators are built
 * around it. On load, the matching decorator is decorated; the two audio file decorators first get
 * the filter index kept in a static field. On closing, that index is read back, so the last filter
 * choice carries over to the next audio file dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Summary description for AddEditAudioFileMgmtDialog.
    /// </summary>
    public class AddEditAudioFileMgmtDialog : DialogBase
    {
        private AudioFilesManagementManager _audioFilesMgmtManager;
        private AudioFilesDialogType _dialogType;

        /// <summary>
        /// One decorator per dialog type is built in the constructor, though Load only decorates
        /// the one matching _dialogType.
        /// </summary>
        private AddEditAudioFileMgmtDecoratorBase _addCategoryDecorator;
        private AddEditAudioFileMgmtDecoratorBase _editCategoryDecorator;
        private AddEditAudioFileMgmtDecoratorBase _addAudioFileDecorator;
        private AddEditAudioFileMgmtDecoratorBase _editAudioFileDecorator;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Filter index shared by every instance of this dialog for the life of the process; it
        /// starts at 0 and changes only when an audio file dialog closes.
        /// </summary>
        private static int _lastAudioFileExtension = 0;

        private AddEditAudioFileMgmtDialog()
        {
            // We do our own painting
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            InitializeComponent();

            _audioFilesMgmtManager = AudioFilesManagementManager.Instance;
        }

        public AddEditAudioFileMgmtDialog(AudioFilesDialogType dialogType)
            : this()
        {
            _dialogType = dialogType;

            _addCategoryDecorator = new AddEditCategoryDecorator(_audioFilesMgmtManager, this);
            _editCategoryDecorator = new AddEditCategoryDecorator(_audioFilesMgmtManager, this);
            _addAudioFileDecorator = new AddEditAudioFileDecorator(_audioFilesMgmtManager, this);
            _editAudioFileDecorator = new AddEditAudioFileDecorator(_audioFilesMgmtManager, this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Custom drawing for window.  No standard background, use our own gradient.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Make sure we have a valid window
            Control control = this;
            // Painting is skipped when the client area has zero width or height, since a gradient
            // brush can't be made over an empty rectangle.
            if ((null != control) && (control.Width > 0) && (control.Height > 0))
            {
                // create a gradient brush for rendering
                using (LinearGradientBrush brush = new LinearGradientBrush(control.ClientRectangle, ColorTheme.GetColor(ThemeColor.DialogTop), ColorTheme.GetColor(ThemeColor.DialogBottom), LinearGradientMode.Vertical))
                {
                    // Paints over whatever the base painted, running from the theme's dialog top
                    // colour down to its bottom colour.
                    e.Graphics.FillRectangle(brush, this.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Need to resize.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The gradient is stretched over the whole client area, so a resize must repaint all
            // of it and not only the newly exposed part.
            this.Invalidate(false);  // force a redraw
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(425, 182);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;

            this.Name = "AddEditAudioFileMgmtDialog";
            this.Closing += new CancelEventHandler(AddEditAudioFileMgmtDialog_Closing);
            this.Load += new EventHandler(AddEditAudioFileMgmtDialog_Load);
        }

        private void AddEditAudioFileMgmtDialog_Load(object sender, EventArgs e)
        {
            // Category dialogs get no filter index; only the two audio file kinds use it.
            switch (_dialogType)
            {
                case AudioFilesDialogType.AddCategoryDialog:
                    _addCategoryDecorator.Decorate();
                    break;

                case AudioFilesDialogType.EditCategoryDialog:
                    _editCategoryDecorator.Decorate();
                    break;

                case AudioFilesDialogType.AddAudioFileDialog:
                    _addAudioFileDecorator.AudioFilesFilterType = _lastAudioFileExtension;
                    _addAudioFileDecorator.Decorate();
                    break;

                case AudioFilesDialogType.EditAudioFileDialog:
                    _editAudioFileDecorator.AudioFilesFilterType = _lastAudioFileExtension;
                    _editAudioFileDecorator.Decorate();
                    break;
            }
        }

        protected virtual void AddEditAudioFileMgmtDialog_Closing(object sender, CancelEventArgs e)
        {
            // Only audio file dialogs save the filter index back; closing a category dialog leaves
            // it untouched.
            switch (_dialogType)
            {
                case AudioFilesDialogType.AddAudioFileDialog:
                    _lastAudioFileExtension = _addAudioFileDecorator.AudioFilesFilterType;
                    break;

                case AudioFilesDialogType.EditAudioFileDialog:
                    _lastAudioFileExtension = _editAudioFileDecorator.AudioFilesFilterType;
                    break;
            }
        }

        #region Public Properties

        /// <summary>
        /// Hidden from the designer's property grid; the decorators read it to choose between add
        /// and edit behaviour.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public AudioFilesDialogType DialogType
        {
            get
            {
                return _dialogType;
            }
        }

        #endregion

    }
}
