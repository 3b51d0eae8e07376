#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

#endregion

#region Root Namespace

namespace Zenrovio.Inspire.Controls.ListBoxBalloonWindow
{
    #region KeyboardAwareListBox

	/// <summary>
	/// A listbox that can handle key press events.
	/// Adds four events that KeyboardAwareListBox can fire:
	/// TabPressed 
	/// EscPressed
	/// EnterPressed
    /// KillFocusEvent.
    /// </summary>
	internal class KeyboardAwareListBox : ImageListBox
	{
        #region Private Constants

        /// <summary>
        /// The Win32 message sent to a window just before it loses keyboard focus. WParam holds the
        /// handle gaining focus, and may be zero.
        /// </summary>
        private const int WM_KILLFOCUS = 0x0008;

        #endregion

        #region Public Events

        /// <summary>
        /// The event fired when the Tab key is pressed.
        /// </summary>
		public event System.EventHandler TabPressed;

        /// <summary>
        /// The event fired when the Enter key is pressed.
        /// </summary>
		public event System.EventHandler EnterPressed;
        
        /// <summary>
        /// The event fired when the Esc key or any other key that should
        /// make the listbox go away without doing anything is pressed.
        /// </summary>
		public event System.EventHandler EscPressed;

        /// <summary>
        /// The event fired when the Kill Focus.
        /// </summary>
        public event KillFocusEventHandler KillFocusEvent;

        #endregion

        #region Data and structures

        public class KillFocusEventArgs : EventArgs
        {
            private IntPtr m_handleReceivingFocus = IntPtr.Zero;

            public KillFocusEventArgs(IntPtr handleReceivingFocus)
            {
                m_handleReceivingFocus = handleReceivingFocus;
            }

            public IntPtr HandleReceivingFocus
            {
                get
                {
                    return m_handleReceivingFocus;
                }
            }
        }

        public delegate void KillFocusEventHandler(object sender, KillFocusEventArgs e);

        #endregion

        #region Private Instance Fields

        /// <summary>
        /// Selected color of the keyboardAwareListBox.
        /// </summary>
        private Color m_selectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonSelectedItemBackgroundColor);

        /// <summary>
        /// Navigate color of the keyboardAwareListBox.
        /// </summary>
        private Color m_navigateColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationItemBackgroundColor); 

        /// <summary>
        /// Navigate selected color of the keyboardAwareListBox.
        /// </summary>
        private Color m_navigateSelectedColor = ColorTheme.GetColor(ThemeColor.MemoryBalloonNavigationAndSelectedItemBackgroundColor);

        #endregion Private Instance Fields

        #region Public Constructors

        public KeyboardAwareListBox()
		{

		}

		#endregion

		#region Protected Methods


        /// <summary>
        /// Method override to Process the Command Key.
        /// </summary>
        /// <param name="msg"> has the reference to Message structure.</param>
        /// <param name="keyData"> has the keydata values.</param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Tab and Escape are consumed and go no further. Enter raises its event and then still
			// passes to the base, so default Enter handling runs as well.
			switch(keyData)
			{
				case Keys.Tab:
					if(TabPressed != null)
					{
						TabPressed(this, EventArgs.Empty);
					}
					return true;
				case Keys.Enter:
					if(EnterPressed != null)
					{
						EnterPressed(this, EventArgs.Empty);
					}
					break;
				case Keys.Escape:
					if(EscPressed != null)
					{
						EscPressed(this, EventArgs.Empty);
					}
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

        /// <summary>
        /// Override the WndProc of the keyboardAwareListBox.
        /// </summary>
        /// <param name="m"> The Windows message to process.</param>
        protected override void WndProc(ref Message m)
        {
            // The event is raised before base processing, while the list box still has focus.
            if (m.Msg == WM_KILLFOCUS)
            {   // Focus has been killed
                if (KillFocusEvent != null)
                {
                    // Handlers run synchronously inside the message. The balloon hides itself from
                    // within this call.
                    KillFocusEvent(this, new KillFocusEventArgs(m.WParam));
                }
            }

            base.WndProc(ref m);
        }
	    #endregion

        #region Public Instance Properties

        /// <summary>
        /// Selected Color that controls the SelectedColor property of the listbox.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                return m_selectedColor;
            }
            set
            {
                //Update the local property
                m_selectedColor = value;
            }
        }

        /// <summary>
        /// Navigate Color that controls the NavigateColor property of the listbox.
        /// </summary>
        public Color NavigateColor
        {
            get
            {
                return m_navigateColor;
            }
            set
            {
                //Update the local property
                m_navigateColor = value;
            }
        }

        /// <summary>
        /// Navigate Selected Color that controls the NavigateSelectedColor property of the listbox.
        /// </summary>
        public Color NavigateSelectedColor
        {
            get
            {
                return m_navigateSelectedColor;
            }
            set
            {
                //Update the local property
                m_navigateSelectedColor = value;
            }
        }

        #endregion Public Instance Properities

        #region Public Instance Methods

        /// <summary>
        /// Used to indicate if the list-box should draw its backcolor. 
        /// If this override method returns false no color will be drawn for the back color.
        /// </summary>
        /// <returns>By returning false, the client can override or disable drawing the back color.</returns>
        public override Color? GetBackColorOverride(ImageListBoxItem item, bool isDrawItemStateSelected)
        {


            // Non-side items fall through to the base colouring.
            if (item is SideImageListBoxItem)
            {
                //Get the item from the list-box
                SideImageListBoxItem listBoxItem = (SideImageListBoxItem)item;

                // Set to highlight item if item is selected vs hover highlight based upon what side of the instrument it is on.                
                if (isDrawItemStateSelected)
                {
                    // This is the hovered or keyboard row: the navigate color when the instrument
                    // is not selected on any side, otherwise the navigate-selected color.
                    return (listBoxItem.InstrumentListItem.SelectedSide == Side.None) ? this.NavigateColor : this.NavigateSelectedColor;
                }
                else if (listBoxItem.InstrumentListItem.SelectedSide != Side.None)
                {
                    // Rows that are not highlighted but are selected for a side keep the selected
                    // color, so assigned instruments stay marked.
                    return this.SelectedColor;
                }
            }

            //Return base method
            return base.GetBackColorOverride(item, isDrawItemStateSelected);
        } 
        #endregion 

    }

    #endregion
}
#endregion
