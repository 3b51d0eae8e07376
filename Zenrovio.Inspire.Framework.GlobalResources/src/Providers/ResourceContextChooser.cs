/*
 * Switches the UI resource context from an enum choice. Setting Context splits the enum member
 * name into two parts, gives them to UITranslator as a new ResourceContext, and then reinitializes
 * the theme data.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
    public class ResourceContextChooser : Component
    {
        public enum ResourceContexts
        {
            Default_en = 0,
            Default_es,
            Brarilio_en,
            VA_en
        }

        private ResourceContexts _context;

        private IContainer components;

        private ResourceContextChooser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this component.
        /// </summary>
        public ResourceContextChooser(IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// Hidden keeps the designer from writing Context into generated code. The getter only
        /// returns the last value set, so a new instance reports Default_en without having applied
        /// it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ResourceContextChooser.ResourceContexts Context
        {
            get
            {
                return _context;
            }
            set
            {
                // The member name is split at its last underscore, so Brarilio_en gives
                // language_string "Brarilio" and country_string "en". A member without an
                // underscore would make lastIndex -1, and Substring would throw.
                string value_string = value.ToString();

                int lastIndex = value_string.LastIndexOf('_');

                string language_string = value_string.Substring(0, lastIndex);
                string country_string = value_string.Substring(lastIndex + 1);
                
                UITranslator.Context = new ResourceContext(language_string, country_string);
            
                _context = value;

                // Reload the theme
                ThemeDataManager.Instance.Initialize();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
