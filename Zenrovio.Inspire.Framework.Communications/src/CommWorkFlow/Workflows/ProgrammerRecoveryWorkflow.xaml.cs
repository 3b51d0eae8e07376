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

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    [ComVisible(false)]
    public class ProgrammerRecoveryWorkflow : System.Activities.Activity, ISupportInitialize
    {
        private bool _contentLoaded;
        private InArgument<ICommunicationAgentAdapter> _ArgAgentAdapter;
        private OutArgument<bool> _ArgRecoverySucceeded;
        private InArgument<ProgrammerFailureType> _ArgFailureType;
        private InArgument<RemoteProgrammerError> _ArgRemoteError;

        public InArgument<ICommunicationAgentAdapter> ArgAgentAdapter
        {
            get { return _ArgAgentAdapter; }
            set { _ArgAgentAdapter = value; }
        }

        public OutArgument<bool> ArgRecoverySucceeded
        {
            get { return _ArgRecoverySucceeded; }
            set { _ArgRecoverySucceeded = value; }
        }

        public InArgument<ProgrammerFailureType> ArgFailureType
        {
            get { return _ArgFailureType; }
            set { _ArgFailureType = value; }
        }

        public InArgument<RemoteProgrammerError> ArgRemoteError
        {
            get { return _ArgRemoteError; }
            set { _ArgRemoteError = value; }
        }

        private void BeforeInitializeComponent(ref bool isInitialized)
        {
            if (isInitialized)
            {
                return;
            }
            ActivityXamlServices.InitializeComponent(typeof(ProgrammerRecoveryWorkflow), this);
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
            Stream stream = typeof(ProgrammerRecoveryWorkflow).Assembly.GetManifestResourceStream(resourceLocater);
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
                objectWriterSettings.AccessLevel = XamlAccessLevel.PrivateAccessTo(typeof(ProgrammerRecoveryWorkflow));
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
            Assembly curAssembly = typeof(ProgrammerRecoveryWorkflow).Assembly;
            string[] resourceNames = curAssembly.GetManifestResourceNames();
            foreach (string s in resourceNames)
            {
                if ((s.Contains(".ProgrammerRecoveryWorkflow.g.xaml") || s.Equals("ProgrammerRecoveryWorkflow.g.xaml")))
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
        public ProgrammerRecoveryWorkflow()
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
