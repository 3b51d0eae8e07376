using Zenrovio.Hia.Audiology;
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

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
  [ComVisible(false)]
  public class StartFittingWorkflow : System.Activities.Activity, ISupportInitialize
  {
    private bool _contentLoaded;
    private InArgument<FittingType> _ArgFittingType;
    private InArgument<Side> _ArgFittingSide;
    private InArgument<ICommunicationAgentAdapter> _ArgAgentAdapter;
    private OutArgument<bool> _ArgStartNewWorkflow;
    private OutArgument<FittingType> _ArgNewFittingType;
    private OutArgument<Side> _ArgNewFittingSide;
    private InOutArgument<NavigateViewType> _ArgNavigateViewType;
    private InOutArgument<object> _ArgRightSessionInstrument;
    private InOutArgument<object> _ArgLeftSessionInstrument;
    private InOutArgument<GenericPair<IStartFittingAid>> _ArgStartFittingAids;
    private InArgument<IStartFittingActivityAdapter> _ArgActivityAdapter;
    private OutArgument<bool> _ArgSessionLoadedConfirmationDialogNeeded;
    private OutArgument<DateTime> _ArgSessionLoadedConfirmationDate;

    public InArgument<FittingType> ArgFittingType
    {
      get { return _ArgFittingType; }
      set { _ArgFittingType = value; }
    }

    public InArgument<Side> ArgFittingSide
    {
      get { return _ArgFittingSide; }
      set { _ArgFittingSide = value; }
    }

    public InArgument<ICommunicationAgentAdapter> ArgAgentAdapter
    {
      get { return _ArgAgentAdapter; }
      set { _ArgAgentAdapter = value; }
    }

    public OutArgument<bool> ArgStartNewWorkflow
    {
      get { return _ArgStartNewWorkflow; }
      set { _ArgStartNewWorkflow = value; }
    }

    public OutArgument<FittingType> ArgNewFittingType
    {
      get { return _ArgNewFittingType; }
      set { _ArgNewFittingType = value; }
    }

    public OutArgument<Side> ArgNewFittingSide
    {
      get { return _ArgNewFittingSide; }
      set { _ArgNewFittingSide = value; }
    }

    public InOutArgument<NavigateViewType> ArgNavigateViewType
    {
      get { return _ArgNavigateViewType; }
      set { _ArgNavigateViewType = value; }
    }

    public InOutArgument<object> ArgRightSessionInstrument
    {
      get { return _ArgRightSessionInstrument; }
      set { _ArgRightSessionInstrument = value; }
    }

    public InOutArgument<object> ArgLeftSessionInstrument
    {
      get { return _ArgLeftSessionInstrument; }
      set { _ArgLeftSessionInstrument = value; }
    }

    public InOutArgument<GenericPair<IStartFittingAid>> ArgStartFittingAids
    {
      get { return _ArgStartFittingAids; }
      set { _ArgStartFittingAids = value; }
    }

    public InArgument<IStartFittingActivityAdapter> ArgActivityAdapter
    {
      get { return _ArgActivityAdapter; }
      set { _ArgActivityAdapter = value; }
    }

    public OutArgument<bool> ArgSessionLoadedConfirmationDialogNeeded
    {
      get { return _ArgSessionLoadedConfirmationDialogNeeded; }
      set { _ArgSessionLoadedConfirmationDialogNeeded = value; }
    }

    public OutArgument<DateTime> ArgSessionLoadedConfirmationDate
    {
      get { return _ArgSessionLoadedConfirmationDate; }
      set { _ArgSessionLoadedConfirmationDate = value; }
    }

    private void BeforeInitializeComponent(ref bool isInitialized)
    {
      if (isInitialized)
      {
        return;
      }
      ActivityXamlServices.InitializeComponent(typeof(StartFittingWorkflow), this);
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
            Stream stream = typeof(StartFittingWorkflow).Assembly.GetManifestResourceStream(resourceLocater);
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
                objectWriterSettings.AccessLevel = XamlAccessLevel.PrivateAccessTo(typeof(StartFittingWorkflow));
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
            Assembly curAssembly = typeof(StartFittingWorkflow).Assembly;
            string[] resourceNames = curAssembly.GetManifestResourceNames();
            foreach (string s in resourceNames)
            {
                if ((s.Contains(".StartFittingWorkflow.g.xaml") || s.Equals("StartFittingWorkflow.g.xaml")))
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
        public StartFittingWorkflow()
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
