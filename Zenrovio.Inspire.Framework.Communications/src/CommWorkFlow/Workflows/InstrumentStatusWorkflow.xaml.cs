using System;
using System.Activities;
using System.Activities.XamlIntegration;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xaml;
using System.Xaml.Permissions;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    [ComVisible(false)]
    public class InstrumentStatusWorkflow : System.Activities.Activity, ISupportInitialize
    {
        private bool _contentLoaded;
        private InArgument<ICommunicationAgentAdapter> _ArgAgentAdapter;
        private InArgument<IBeginInvoke> _ArgBeginInvoke;
        private InArgument<Zenrovio.Hia.Audiology.Side> _ArgSide;
        private InArgument<bool> _ArgRunOnce;
        private InArgument<string> _ArgNodeAddress;
        private OutArgument<Zenrovio.Hia.Audiology.Side> _ArgOutSide;
        private InArgument<IReconnectDetector> _ArgReconnectDetector;
        private InArgument<InstrumentConnectionStatus> _ArgInitialConnectionStatus;
        private InArgument<InterruptibleDelay> _ArgInterruptibleDelay;
        private InArgument<string> _ArgThreadName;
        private InArgument<IInstrumentActivityAdapter> _ArgInstrumentActivityAdapter;
        private InArgument<bool> _ArgMustConnectUnsecured;
        private InArgument<bool> _ArgIsPublicAddress;

        public InArgument<ICommunicationAgentAdapter> ArgAgentAdapter
        {
            get { return this._ArgAgentAdapter; }
            set { this._ArgAgentAdapter = value; }
        }

        public InArgument<IBeginInvoke> ArgBeginInvoke
        {
            get { return this._ArgBeginInvoke; }
            set { this._ArgBeginInvoke = value; }
        }

        public InArgument<Zenrovio.Hia.Audiology.Side> ArgSide
        {
            get { return this._ArgSide; }
            set { this._ArgSide = value; }
        }
        
        public InArgument<bool> ArgRunOnce
        {
            get { return this._ArgRunOnce; }
            set { this._ArgRunOnce = value; }
        }

        public InArgument<string> ArgNodeAddress
        {
            get { return this._ArgNodeAddress; }
            set { this._ArgNodeAddress = value; }
        }
        
        public OutArgument<Zenrovio.Hia.Audiology.Side> ArgOutSide
        {
            get { return this._ArgOutSide; }
            set { this._ArgOutSide = value; }
        }

        public InArgument<IReconnectDetector> ArgReconnectDetector
        {
            get { return this._ArgReconnectDetector; }
            set { this._ArgReconnectDetector = value; }
        }


        public InArgument<InstrumentConnectionStatus> ArgInitialConnectionStatus
        {
            get { return this._ArgInitialConnectionStatus; }
            set { this._ArgInitialConnectionStatus = value; }
        }

        public InArgument<InterruptibleDelay> ArgInterruptibleDelay
        {
            get { return this._ArgInterruptibleDelay; }
            set { this._ArgInterruptibleDelay = value; }
        }

        public InArgument<string> ArgThreadName
        {
            get { return this._ArgThreadName; }
            set { this._ArgThreadName = value; }
        }

        public InArgument<IInstrumentActivityAdapter> ArgInstrumentActivityAdapter
        {
            get { return this._ArgInstrumentActivityAdapter; }
            set { this._ArgInstrumentActivityAdapter = value; }
        }

        /// <summary>
        /// Gets or sets the ArgMustConnectUnsecured property.
        /// </summary>
        public InArgument<bool> ArgMustConnectUnsecured
        {
            get { return this._ArgMustConnectUnsecured; }
            set { this._ArgMustConnectUnsecured = value; }
        }

        /// <summary>
        /// Gets or sets the ArgIsPublicAddress property.
        /// </summary>
        public InArgument<bool> ArgIsPublicAddress
        {
            get { return this._ArgIsPublicAddress; }
            set { this._ArgIsPublicAddress = value; }
        }

        private void BeforeInitializeComponent(ref bool isInitialized)
        {
            if (isInitialized)
            {
                return;
            }
            ActivityXamlServices.InitializeComponent(typeof(InstrumentStatusWorkflow), this);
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
            Stream stream = typeof(InstrumentStatusWorkflow).Assembly.GetManifestResourceStream(resourceLocater);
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
                objectWriterSettings.AccessLevel = XamlAccessLevel.PrivateAccessTo(typeof(InstrumentStatusWorkflow));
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
            Assembly curAssembly = typeof(InstrumentStatusWorkflow).Assembly;
            string[] resourceNames = curAssembly.GetManifestResourceNames();
            foreach (string s in resourceNames)
            {
                if ((s.Contains(".InstrumentStatusWorkflow.g.xaml") || s.Equals("InstrumentStatusWorkflow.g.xaml")))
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
        public InstrumentStatusWorkflow()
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
