/*
 * Wraps a lazily created TopMostToolTip behind a component-style API. Of the three factories, one
 * ties the tooltip's lifetime to a control through a connector kept in a shared static list, one
 * adds it to an IContainer, and one leaves disposal to the caller. Dispose disposes the inner
 * tooltip if it exists and then raises Disposed to subscribed listeners.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Controls.General
{
    public class PFSToolTip : IDisposable, IComponent
    {
        #region Constructors
        public static PFSToolTip CreateToolTip(Control containerControl)
        {
            PFSToolTip pfsToolTip = new PFSToolTip();

            // The static list keeps the connector referenced until the control's Disposed event
            // fires; the connector then disposes this tooltip and removes itself from the list.
            _ContainerManagedToolTips.Add(
                new ToolTipContainerConnector(containerControl, pfsToolTip, _ContainerManagedToolTips));

            return pfsToolTip;
        }

        public static PFSToolTip CreateToolTip(IContainer componentsContainer)
        {
            return new PFSToolTip(componentsContainer);
        }

        public static PFSToolTip CreateToolTip()
        {
            return new PFSToolTip();
        }

        private PFSToolTip()
            : base()
        {
        }

        private PFSToolTip(IContainer componentsContainer)
            : this()
        {
            // For a System.ComponentModel.Container, adding the tooltip means that disposing the
            // container also calls this tooltip's Dispose.
            componentsContainer.Add(this);
        }

        #endregion Constructors

        #region PublicMethods
        public void SetToolTip(Control control, string caption)
        {
            // When a non-empty caption replaces an existing one, the old caption is first cleared
            // by a call with null. That inner call skips this branch because its caption is null,
            // so the recursion is only one level deep.
            if (!String.IsNullOrEmpty(caption) && !String.IsNullOrEmpty(this.GetToolTip(control)))
            {
                this.SetToolTip(control, null);
            }

            ToolTip.SetToolTip(control, caption);
        }

        public string GetToolTip(Control control)
        {
            return ToolTip.GetToolTip(control);
        }

        public int InitialDelay
        {
            set
            {
                ToolTip.InitialDelay = value;
            }
        }

        public int AutoPopDelay
        {
            set
            {
                ToolTip.AutoPopDelay = value;
            }
        }

        public int MaxToolTipWidth
        {
            get
            {
                return ToolTip.MaxToolTipWidth;
            }

            set
            {
                ToolTip.MaxToolTipWidth = value;
            }
        }
        #endregion PublicMethods

        #region PrivateProperties

        /// <summary>
        /// The inner tooltip is created on first use of any member that touches it. It is active,
        /// and ShowAlways lets tips appear even when the owning form is not active.
        /// </summary>
        private TopMostToolTip ToolTip
        {
            get
            {
                if (m_toolTip == null)
                {
                    m_toolTip = new TopMostToolTip();
                    m_toolTip.ShowAlways = true;
                    m_toolTip.Active = true;
                }
                return m_toolTip;
            }
        }

        #endregion PrivateProperties

        #region IDisposable Member
        /// <summary>
        /// Add and remove go through WeakMulticastDelegate helpers, which update the _Disposed
        /// field by reference.
        /// </summary>
        [WeakEvent("_Disposed")]
        public event EventHandler Disposed
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _Disposed, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _Disposed, value);
            }
        }
        #endregion IDisposable Member

        #region Site
        public ISite Site
        {
            get
            {
                return m_site;
            }

            set
            {
                m_site = value;
            }
        }
        #endregion Site

        #region IDisposable Members
        /// <summary>
        /// The inner tooltip is disposed only if something has already created it through the
        /// ToolTip property; the event is raised after that.
        /// </summary>
        public void Dispose()
        {
            if (m_toolTip != null)
            {
                m_toolTip.Dispose();
            }

            // Raise Disposed event on all connected listeners.
            if (_Disposed != null)
                _Disposed.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region private Members

        /// <summary>
        /// Shared by every instance, this list holds one connector per tooltip made for a container
        /// control, until that control is disposed.
        /// </summary>
        private static ArrayList _ContainerManagedToolTips = new ArrayList(2);

        private class ToolTipContainerConnector
        {
            private ArrayList _managedToolTips;
            private PFSToolTip _toolTip;

            public ToolTipContainerConnector(Control containerControl, PFSToolTip toolTip, ArrayList managedToolTips)
            {
                containerControl.Disposed += new EventHandler(containerControl_Disposed);

                _toolTip = toolTip;
                _managedToolTips = managedToolTips;
            }
            
            /// <summary>
            /// Unhooks itself from the control, disposes the tooltip, and drops out of the shared
            /// list. It then clears both fields, so the connector holds no further references.
            /// </summary>
            void containerControl_Disposed(object sender, EventArgs e)
            {
                if (sender != null && sender is Control)
                {
                    (sender as Control).Disposed -= new EventHandler(containerControl_Disposed);
                }
                _toolTip.Dispose();
                _managedToolTips.Remove(this);

                _toolTip = null;
                _managedToolTips = null;
            }
        }

        private TopMostToolTip m_toolTip = null;
        private WeakMulticastDelegate<EventHandler> _Disposed;
        private ISite m_site;
		#endregion
    }

}
