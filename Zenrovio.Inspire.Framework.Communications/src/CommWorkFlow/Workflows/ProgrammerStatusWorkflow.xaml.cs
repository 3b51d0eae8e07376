using System;
using System.Reflection;
using System.Activities;
using System.Activities.XamlIntegration;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Xaml;
using System.Xaml.Permissions;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    [ComVisible(false)]
    public class ProgrammerStatusWorkflow : System.Activities.Activity, ISupportInitialize
    {
        private bool _contentLoaded;
        private InArgument<ICommunicationAgentAdapter> _ArgAgentAdapter;
        private InArgument<bool> _ArgRunOnce;
        private InArgument<byte> _ArgCurrentWirelessRFProfile;

        public InArgument<ICommunicationAgentAdapter> ArgAgentAdapter
        {
            get { return this._ArgAgentAdapter; }
            set { this._ArgAgentAdapter = value; }
        }
        
        public InArgument<bool> ArgRunOnce
        {
            get { return this._ArgRunOnce; }
            set { this._ArgRunOnce = value; }
        }

        /// <summary>
        /// Gets or sets the ArgCurrentWirelessRFProfile property.
        /// </summary>
        public InArgument<byte> ArgCurrentWirelessRFProfile
        {
            get { return this._ArgCurrentWirelessRFProfile; }
            set { this._ArgCurrentWirelessRFProfile = value; }
        }

        private void BeforeInitializeComponent(ref bool isInitialized)
        {
            if (isInitialized)
            {
                return;
            }
            ActivityXamlServices.InitializeComponent(typeof(ProgrammerStatusWorkflow), this);
            isInitialized = true;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("XamlBuildTask", "15.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            bool isInitialized = false;
            this.BeforeInitializeComponent(ref isInitialized);
            if (isInitialized)
            {
                return;
            }
            string resourceLocater = this.FindResource();
            Stream stream = typeof(ProgrammerStatusWorkflow).Assembly.GetManifestResourceStream(resourceLocater);
            System.Xml.XmlReader reader = null;
            XamlReader xamlReader = null;
            XamlObjectWriter xamlObjectWriter = null;
            try
            {
                XamlSchemaContext schemaContext = XamlStaticHelperNamespace._XamlStaticHelper.SchemaContext;
                reader = System.Xml.XmlReader.Create(stream);
                XamlXmlReaderSettings settings = new XamlXmlReaderSettings();
                settings.LocalAssembly = Assembly.GetExecutingAssembly();
                settings.AllowProtectedMembersOnRoot = true;
                xamlReader = new XamlXmlReader(reader, schemaContext, settings);
                XamlObjectWriterSettings objectWriterSettings = new XamlObjectWriterSettings();
                objectWriterSettings.RootObjectInstance = this;
                objectWriterSettings.AccessLevel = XamlAccessLevel.PrivateAccessTo(typeof(ProgrammerStatusWorkflow));
                xamlObjectWriter = new XamlObjectWriter(schemaContext, objectWriterSettings);
                XamlServices.Transform(xamlReader, xamlObjectWriter);
            }
            finally
            {
                if ((reader != null))
                {
                    ((IDisposable)(reader)).Dispose();
                }
                if ((xamlReader != null))
                {
                    ((IDisposable)(xamlReader)).Dispose();
                }
                if ((xamlObjectWriter != null))
                {
                    ((IDisposable)(xamlObjectWriter)).Dispose();
                }
            }
        }
        
        [GeneratedCode("XamlBuildTask", "15.0.0.0")]
        private string FindResource()
        {
            Assembly curAssembly = typeof(ProgrammerStatusWorkflow).Assembly;
            string[] resourceNames = curAssembly.GetManifestResourceNames();
            foreach (string s in resourceNames)
            {
                if ((s.Contains(".ProgrammerStatusWorkflow.g.xaml") || s.Equals("ProgrammerStatusWorkflow.g.xaml")))
                {
                    return s;
                }
            }
            throw new System.InvalidOperationException("Resource not found.");
        }

        /// <summary>
        /// Default constructor which initializes the designer.
        /// </summary>
        [GeneratedCode("XamlBuildTask", "15.0.0.0")]
        public ProgrammerStatusWorkflow()
        {
            this.InitializeComponent();
        }

        [GeneratedCode("XamlBuildTask", "15.0.0.0")]
        void ISupportInitialize.BeginInit()
        {
        }
        
        [GeneratedCode("XamlBuildTask", "15.0.0.0")]
        void ISupportInitialize.EndInit()
        {
            this.InitializeComponent();
        }
    }
}
