/*
 * Base for designer extender components that attach one value of type PropertyT to each component
 * of type ComponentT and push that value onto the component. Values live in a lazily created
 * dictionary. Set stores a value and immediately calls the subclass's ApplyProperty.
 * RefreshProperties re-applies every stored value whenever the translation context changes or the
 * designer's Apply Themes verb is used. ResourceProviderDesigner replaces the designer host's type
 * descriptor filter service, so the provider can remove themed properties from the property grid
 * before the previous service filters them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
	[Designer(typeof(ResourceProviderDesigner))]
	public abstract class GenericResourceProvider<ComponentT, PropertyT> : Component, IExtenderProvider, IFilterProperties, IRefreshProperties
			where ComponentT : Component
	{
		/// <summary>
		/// Keys are the extended components; a component appears here only after Set has been
		/// called for it.
		/// </summary>
		private System.Collections.Generic.IDictionary<ComponentT, PropertyT> _componentProperties;

		protected abstract void ApplyProperty(ComponentT component, PropertyT property);

		public abstract void FilterProperties(IComponent component, IDictionary properties);

		System.ComponentModel.IContainer components;

		/// <summary>
		/// Subscribing here means every stored value is re-applied on a translation context change;
		/// Dispose removes the same handler.
		/// </summary>
		protected GenericResourceProvider()
		{
			InitializeComponent();

			Zenrovio.Translation.TranslationManager.ContextChanged += new EventHandler(RefreshProperties);
		}

		#region Base methods to get/set values
		/// <summary>
		/// Returns defaultValue for components never set, and adds nothing to the dictionary.
		/// </summary>
		protected PropertyT Get(ComponentT component, PropertyT defaultValue)
		{
			if (ComponentProperties.ContainsKey(component))
			{
				return ComponentProperties[component];
			}
			else
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Storing before applying matters because ApplyProperty implementations may read the value
		/// back through Get.
		/// </summary>
		protected void Set(ComponentT component, PropertyT property)
		{
			ComponentProperties[component] = property;
			ApplyProperty(component, property);
		}
		#endregion

		#region implementing IExtenderProvider
		/// <summary>
		/// Only components of type ComponentT get the extended property in the designer.
		/// </summary>
		public bool CanExtend(object extendee)
		{
			return extendee is ComponentT;
		}
		#endregion

		/// <summary>
		/// In design mode, TypeDescriptor.Refresh makes the property grid re-read the component's
		/// properties, so the filtered list and the re-applied values show.
		/// </summary>
		public void RefreshProperties(object sender, EventArgs e)
		{
			foreach (KeyValuePair<ComponentT, PropertyT> kvp in ComponentProperties)
			{
				ApplyProperty(kvp.Key, kvp.Value);
				if (DesignMode)
				{
					TypeDescriptor.Refresh(kvp.Key);
				}
			}
		}

        private System.Collections.Generic.IDictionary<ComponentT, PropertyT> ComponentProperties
        {
            get
            {
                if (_componentProperties == null)
                {
                    _componentProperties = new System.Collections.Generic.Dictionary<ComponentT, PropertyT>();
                }

                return _componentProperties;
            }
        }

        /// <summary>
        /// A new delegate for the same instance method compares equal to the one added in the
        /// constructor, so this removes that subscription.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Zenrovio.Translation.TranslationManager.ContextChanged -= new EventHandler(RefreshProperties);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }

    /// <summary>
    /// Installs itself as the host's type descriptor filter service while the provider is in the
    /// designer, and forwards attribute and event filtering to the previous service.
    /// </summary>
    internal class ResourceProviderDesigner : ComponentDesigner, ITypeDescriptorFilterService
    {
        ITypeDescriptorFilterService m_oldService;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            // The previous service is kept so calls can be forwarded to it and so Dispose can put
            // it back.
            m_oldService = GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
            IDesignerHost h = GetService(typeof(IDesignerHost)) as IDesignerHost;
            h.RemoveService(typeof(ITypeDescriptorFilterService));
            h.AddService(typeof(ITypeDescriptorFilterService), this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IDesignerHost h = GetService(typeof(IDesignerHost)) as IDesignerHost;
                h.RemoveService(typeof(ITypeDescriptorFilterService));
                // Restores the service that was active before Initialize.
                h.AddService(typeof(ITypeDescriptorFilterService), m_oldService);
            }
            base.Dispose(disposing);
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                DesignerVerbCollection verbCollection = new DesignerVerbCollection();
                // Apply Themes reruns RefreshProperties on the provider, re-applying all stored
                // values.
                verbCollection.Add(new DesignerVerb("Apply Themes", new EventHandler(this.ApplyThemes)));
                return verbCollection;
            }
        }

        public void ApplyThemes(object sender, EventArgs args)
        {
            ((IRefreshProperties)Component).RefreshProperties(sender, args);
        }

        #region ITypeDescriptorFilterService Members

        public bool FilterAttributes(System.ComponentModel.IComponent component, System.Collections.IDictionary attributes)
        {
            return m_oldService.FilterAttributes(component, attributes);
        }

        public bool FilterEvents(System.ComponentModel.IComponent component, System.Collections.IDictionary events)
        {
            return m_oldService.FilterEvents(component, events);
        }

        public bool FilterProperties(System.ComponentModel.IComponent component, IDictionary properties)
        {
            // The provider first removes the properties its values control, then the previous
            // service filters what is left.
            if (Component != null)
            {
                IFilterProperties fp = Component as IFilterProperties;
                fp.FilterProperties(component, properties);
            }
            return m_oldService.FilterProperties(component, properties);
        }

        #endregion

    }
}
