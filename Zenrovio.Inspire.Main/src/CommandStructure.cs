/*
 * Maps integer menu command IDs to Command objects that wrap an ICommand's action and status
 * queries as delegates, and lets callers run a command or read its status by ID. All of this goes
 * through one static table shared by every caller. A command enters the table only through
 * LoadCommand, which builds the matching ICommand from a switch. CommandStatus calls LoadCommand
 * itself when an ID is missing, so the first status query for an ID is what creates that command.
 * ExecuteCommand, CommandExists and IsCommandEnabled only read the table, so they find an ID only
 * after it has been loaded.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main;

namespace Zenrovio.Inspire.Main
{
  // Command type object
  public class Command
  {
    /// <summary>
    /// Each delegate type is bound to the matching method of one ICommand instance, so calling a
    /// delegate always reaches that same command object.
    /// </summary>
    public delegate void Action();
    public delegate void RadioAction(int radioIndex);
    public delegate string DisplayString();
    /// <summary>
    /// The state delegates return ints rather than bools. IsEnabled reads any value above zero as
    /// enabled.
    /// </summary>
    public delegate int EnabledState();
    public delegate int CheckedState();
    public delegate int RadioState();
    public delegate int RemovedState();

    /// <summary>
    /// The constructor stores whatever it is given. LoadCommand supplies all of these fields except
    /// m_Removed, which it may leave null.
    /// </summary>
    Action m_action = null;
    DisplayString m_DisplayString = null;
    EnabledState m_EnabledState = null;
    CheckedState m_CheckedState = null;
    RadioState m_RadioState = null;
    /// <summary>
    /// LoadCommand leaves this null when the command does not implement IRemovableCommand. Status
    /// then leaves the caller's removed value as it was passed in.
    /// </summary>
    RemovedState m_Removed = null;

    public Command(Action action, DisplayString displayString, EnabledState enabledState, 
      CheckedState checkedState, RadioState radioState, RemovedState removedState)
    {
      m_action = action;
      m_DisplayString = displayString;
      m_EnabledState = enabledState;
      m_CheckedState = checkedState;
      m_RadioState = radioState;
      m_Removed = removedState;
    }

    /// <summary>
    /// No enabled check is made here. The ExecuteCommand methods in CommandManager test IsEnabled
    /// before calling this.
    /// </summary>
    public void Execute()
    {
      m_action();
    }

    public bool IsEnabled
    {
      get
      {
        bool enabled = false;
        // For example, a delegate result of 1 gives true, while 0 or -1 gives false.
        if (m_EnabledState() > 0)
          enabled = true;

        return enabled;
      }
    }

    /// <summary>
    /// Every delegate is called again on each call, so the results reflect the command's state at
    /// that moment and nothing is cached.
    /// </summary>
    public void Status(ref string displayText, ref int enabledState, ref int checkState, ref int radioState, ref int removed)
    {
      displayText   = m_DisplayString();
      enabledState  = m_EnabledState();
      checkState    = m_CheckedState();
      radioState    = m_RadioState();
      if (m_Removed != null)
        removed = m_Removed();
    }
  }; // Command


  //COMMAND MANAGER CLASS
  //IMPORTANT This class is being used in the legacy frame work.  it is using reflection to acheive the action invocation
  //this technique prevents some code coupling that is important to maintain a low-coupled frame work.  The assembly
  //has been set so that the obfusactor will not rename any classes or attributes for this class.
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class CommandManager
  {
    /// <summary>
    /// Keys are boxed int command IDs and values are Command objects. Nothing here removes entries,
    /// so a command stays loaded for the life of the process.
    /// </summary>
    static System.Collections.Hashtable m_Commands;

    static CommandManager()
    {
      // The static constructor runs before any static member is used, so the table is never null.
      // The 30 is only an initial capacity, and the table grows as needed.
      m_Commands = new Hashtable(30);
    }

    /// <summary>
    /// Create the model's command and add it to the command manager collection
    /// </summary>
    /// <param name="commandID"></param>
    /// <returns></returns>
    public static bool LoadCommand(int commandID)
    {
      //Load the command the model encapsulates
      ICommand inspireCommand = null;
      // Stays false unless a Command was actually stored in the table.
      bool isLoaded = false;

      // There are three outcomes. A mapped ID creates an ICommand. An ID in the empty case group
      // below leaves inspireCommand null, so it reaches the null check and returns false without
      // storing anything. Any other ID returns false at once through default.
      switch (commandID)
      {
        case 1:
          inspireCommand = new MenuItem_File_Close();
          break;
        case 32801:
          inspireCommand = new MenuItem_Preferences_General();
          break;
        case 32802:
          inspireCommand = new MenuItem_Preferences_Target();
          break;
        case 32805:
          inspireCommand = new MenuItem_Preferences_Information();
          break;
        case 32808:
          inspireCommand = new MenuItem_Tools_Communications();
          break;
        case 32809:
          inspireCommand = new MenuItem_Tools_DSLIO();
          break;
        case 32812:
          inspireCommand = new MenuItem_Display_GV_2CG();
          break;
        case 32813:
          inspireCommand = new MenuItem_Display_GV_2CSPL();
          break;
        case 32817:
          inspireCommand = new MenuItem_Display_GV_SIG();
          break;
        case 32818:
          inspireCommand = new MenuItem_Display_GV_SRESPL();
          break;
        case 32819:
          inspireCommand = new Menu_Items.MenuItem_Display_ModelDataExport();
          break;
        case 32904:
          inspireCommand = new MenuItem_Display_DisplayDeviceGain();
          break;
        case 32820:
          inspireCommand = new MenuItem_Display_GV_Multicurve();
          break;
        case 32823:
          inspireCommand = new MenuItem_Help_PFS_PFS();
          break;
        case 32826:
          inspireCommand = new MenuItem_Help_PFS_About();
          break;
        case 32827:
          inspireCommand = new MenuItem_Help_PFS_ZenrovioOnline();
          break;
        case 32832:
          inspireCommand = new MenuItem_Edit_CopyLTOR();
          break;
        case 32833:
          inspireCommand = new MenuItem_Edit_CopyRTOL();
          break;
        case 32834:
          inspireCommand = new MenuItem_Zenrovio_Open();
          break;
        case 32835:
          inspireCommand = new MenuItem_Zenrovio_Save();
          break;
        case 32836:
          inspireCommand = new MenuItem_Edit_Redo();
          break;
        case 32837:
          inspireCommand = new MenuItem_Edit_Undo();
          break;
        case 32838:
          inspireCommand = new MenuItem_Zenrovio_Print();
          break;
        case 32869:
          inspireCommand = new MenuItem_Zenrovio_PrintBase_Separator();
          break;
        case 32841:
          inspireCommand = new MenuItem_Display_TechnicalToolbox();
          break;
        case 32849:
          inspireCommand = new MenuItem_Help_EMailSupport();
          break;
        case 32850:
          inspireCommand = new MenuItem_Preferences_AudioFiles();
          break;
        case 32851:
          inspireCommand = new MenuItem_Zenrovio_SaveAs();
          break;
        case 32852:
          inspireCommand = new MenuItem_Zenrovio_New();
          break;
        case 32853:
          inspireCommand = new MenuItem_Separator();
          break;
        case 32854:
          inspireCommand = new MenuItem_Tools_ResetDataLog();
          break;
        case 32855:
          inspireCommand = new MenuItem_Tools_SoundCalibration();
          break;
        case 32856:
          inspireCommand = new MenuItem_Help_PFS_StarLink();
          break;
        case 32857:
          inspireCommand = new MenuItem_Help_EMailSupportAudiology();
          break;
        case 32858:
          inspireCommand = new MenuItem_Tools_MediaPlayer();
          break;
        case 32860:
          inspireCommand = new MenuItem_Help_PFS_CablesAndConnections();
          break;
        case 32861:
          inspireCommand = new MenuItem_Display_Speech();
          break;
        case 32862:
          inspireCommand = new MenuItem_Display_Sinusoid();
          break;
        case 32863:
          inspireCommand = new Menu_Items.MenuItem_Tools_OpenCustomUITestWindow();
          break;
        case 32864:
          inspireCommand = new MenuItem_Help_UpdaterCheckForUpdates();
          break;
        case 32865:
          inspireCommand = new MenuItem_Tools_AutomaticFitWizard();
          break;
        case 32866:
          inspireCommand = new MenuItem_Help_CheckForUpdates_Separator();
          break;
        case 32870:
          inspireCommand = new MenuItem_Help_EmailSupport_Separator();
          break;
        case 32872:
          inspireCommand = new MenuItem_Preferences_Reports();
          break;
        case 32873:
          inspireCommand = new MenuItem_Tools_UpgradeFirmware();
          break;
        case 32874:
          inspireCommand = new MenuItem_Help_DSLv5_About();
          break;
        case 32875:
          inspireCommand = new MenuItem_Display_GO_RTM();
          break;
        case 32883:
          inspireCommand = new MenuItem_Tools_PediatricAutoPath();
          break;
        case 32884:
          inspireCommand = new MenuItem_Preferences_Wireless();
          break;
        case 32885:
          inspireCommand = new MenuItem_Tools_SetToShipSettings();
          break;
        case 32886:
          inspireCommand = new MenuItem_Tools_WirelessDiagnostics();
          break;
        case 32887:
          inspireCommand = new MenuItem_Tools_StartRemoteProgrammer();
          break;
        case 32889:
          inspireCommand = new MenuItem_Tools_LiveStyleGuide();
          break;
        case 32890:
          inspireCommand = new MenuItem_Tools_SwapFit();
          break;
        case 32891:
          inspireCommand = new MenuItem_Tools_ShowTranslations();
          break;
        case 32901:
          inspireCommand = new Menu_Items.MenuItem_Tools_DeviceAccessSettings();
          break;
        case 32892:
          inspireCommand = new MenuItem_DisplayInput();
          break;
        case 32893:
          inspireCommand = new MenuItem_Help_T2RemoteProgramming();
          break;
        case 32894:
          inspireCommand = new Menu_Items.MenuItem_Tools_SerialNumberOverride();
          break;
        case 32895:
          inspireCommand = new Menu_Items.MenuItem_Tools_FeedbackManager();
          break;
        case 32899:
          inspireCommand = new MenuItem_Preferences_Configuration();
          break;
        case 32902:
          inspireCommand = new Menu_Items.MenuItem_Help_EndUserLicenseAgreement();
          break;
        case 32903:
          inspireCommand = new Menu_Items.MenuItem_Help_CloudProgrammingPatientConsent();
          break;
        case 32905:
          inspireCommand = new Menu_Items.MenuItem_Tools_ClearAutoRealEarMeasurements();
          break;
        case 32906:
          inspireCommand = new Menu_Items.MenuItem_Preferences_AutoRealEar();
          break;
        case 32907:
          inspireCommand = new MenuItem_Tools_CloudEnvironment();
          break;
        case 32908:
          inspireCommand = new MenuItem_Tools_ShipMode();
          break;
        case 32909:
          inspireCommand = new Menu_Items.MenuItem_Help_ReportAProblem();
          break;
        case 32910:
          inspireCommand = new Menu_Items.MenuItem_Help_PreviousProblemSubmissions();
          break;
        // These IDs are recognised but create no command. The caller gets the same false result as
        // for an unknown ID.
        case 32803:
        case 32839:
        case 32867:
        case 32868:
        case 32877:
        case 32878:
        case 32879:
        case 32880:
        case 32881:
        case 32882:
        case 32888:
        case 32898:
        case 32900:
          break;
        default:
          return isLoaded;
      }



      //Add to the manager if it was successfully created
      if (inspireCommand != null)
      {
        // Hashtable.Add throws if the ID is already stored, so an ID must not be loaded twice.
        // CommandStatus only calls LoadCommand after a lookup for that ID has missed. The
        // RemovedState delegate is created only when the command implements IRemovableCommand;
        // otherwise null is passed.
        m_Commands.Add(commandID, new Command(
          new Command.Action(inspireCommand.Action), 
          new Command.DisplayString(inspireCommand.DisplayString), 
          new Command.EnabledState(inspireCommand.EnabledState), 
          new Command.CheckedState(inspireCommand.CheckedState), 
          new Command.RadioState(inspireCommand.RadioState), 
          (inspireCommand is IRemovableCommand) ? 
          new Command.RemovedState((inspireCommand as IRemovableCommand).RemovedState) : null));
        isLoaded = true;
      }

      return isLoaded;
    }


    /// <summary>
    /// Executes the command corresponding to the string argument
    /// </summary>
    /// <param name="CommandID"></param>
    public static void ExecuteCommand(string CommandID)
    {
      // The string is parsed to the int ID that LoadCommand stores.
      int id;
      // The conditions short-circuit from left to right. Text that is not numeric, such as "Open",
      // fails TryParse and the call does nothing. An ID that was never loaded, or whose command is
      // disabled, is also ignored without any error.
      if (m_Commands.Count > 0 && int.TryParse(CommandID, out id) && m_Commands.Contains(id))
      {
        Command command = (Command)m_Commands[id];
        // A disabled command is skipped silently, and the caller is not told whether the action
        // ran.
        if (command.IsEnabled == true)
        {
          command.Execute();
        }
      }
    }

    /// <summary>
    /// Executes the command corresponding to the CommandID argument
    /// </summary>
    /// <param name="CommandID"></param>
    public static void ExecuteCommand(int commandID)
    {
      // Works the same way as the string overload, minus the parsing. A valid ID that has not been
      // loaded yet does nothing.
      if (m_Commands.Count > 0 && m_Commands.Contains(commandID))
      {
        Command command = (Command)m_Commands[commandID];
        if (command.IsEnabled == true)
        {
          command.Execute();
        }
      }
    }

    /// <summary>
    /// Determines if a commandID is a member of the commands.
    /// </summary>
    /// <param name="commandID"></param>
    /// <returns></returns>
    public static bool CommandExists(int commandID)
    {
      // Reports only IDs already in the table. A valid ID such as 1 returns false until
      // LoadCommand or CommandStatus has stored it.
      return (m_Commands.Count > 0 && m_Commands.Contains(commandID));
    }

    /// <summary>
    /// Determines if a command is enabled
    /// </summary>
    /// <param name="CommandID"></param>
    /// <returns></returns>
    public static bool IsCommandEnabled(string CommandID)
    {
      // Stays false when the table is empty, when the text is not a number, or when the ID has not
      // been loaded.
      bool bEnabled = false; ;

      int id;
      if (m_Commands.Count > 0 && int.TryParse(CommandID, out id))
      {
      	if ( m_Commands.Contains(id) == true)
        {
          Command command = (Command)m_Commands[id];
          bEnabled = command.IsEnabled;
        }
      }

      return bEnabled;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public static void TopLevelCommandStatus(int topLevelMenuIndex, ref string displayText)
    {
      // Only indices 0, 1, 2, 4 and 5 get a translated caption. Index 3, or any other value,
      // leaves displayText as the caller passed it.
      switch (topLevelMenuIndex)
      {
      case 0:
        displayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommandManager_TopLevelFile);
        break;
      case 1:
        displayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommandManager_TopLevelTools);
        break;
      case 2:
        displayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommandManager_TopLevelDisplay);
        break;
      case 4:
        displayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommandManager_TopLevelPreferences);
        break;
      case 5:
        displayText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CommandManager_TopLevelHelp);
        break;
      }
    }

    public static void GetAddNewCommandDirective(int nCommandID, ref int cachedAddedCommandID, ref int cachedAddedDirective)
    {

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public static void CommandStatus(int commandID, ref string displayText, ref int objectEnabled, ref int objectChecked, ref int objectRadio)
    {
      // These defaults are what the caller receives when no command can be loaded for the ID:
      // empty text, enabled, unchecked and not selected.
      string text             = String.Empty;
      int enabled             = (int) Zenrovio.Inspire.Main.CommandIDEnabled.Enabled;
      int check              	= (int) Zenrovio.Inspire.Main.CommandIDChecked.UnChecked;
      int radio               = (int) Zenrovio.Inspire.Main.CommandIDRadio.NotSelected;
      int removed             = (int) Zenrovio.Inspire.Main.CommandIDRemoved.NotRemoved;
      bool bInitialized       = false;
      // The Hashtable indexer returns null for a missing key rather than throwing, so an unloaded
      // ID simply gives a null model here.
      Command model           = (m_Commands[commandID] as Command);

      if (model == null)
      {
        // On a miss, the command is loaded and then read back from the table. If loading fails
        // (for example, for ID 32803, which creates no command), model stays null, bInitialized is
        // false and Status is skipped.
        bInitialized = LoadCommand(commandID);
        model = (m_Commands[commandID] as Command);
      }
      else
      {
        bInitialized = true;
      }

      // Status is called only when model is non-null. Otherwise the defaults set above are
      // returned unchanged.
      if(bInitialized)
        model.Status(ref text, ref enabled, ref check, ref radio, ref removed);
      
      displayText             = text;
      objectEnabled           = enabled;
      objectChecked          	= check;
      objectRadio             = radio;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public static void CommandStatus(int commandID, ref string displayText, ref int objectEnabled, ref int objectChecked, ref int objectRadio, ref int objectRemoved)
    {
      // This overload follows the same lazy-load path as the one above. It also hands back the
      // removed state, which stays NotRemoved unless the command implements IRemovableCommand.
      string text             = String.Empty;
      int enabled             = (int) Zenrovio.Inspire.Main.CommandIDEnabled.Enabled;
      int check              	= (int) Zenrovio.Inspire.Main.CommandIDChecked.UnChecked;
      int radio               = (int) Zenrovio.Inspire.Main.CommandIDRadio.NotSelected;
      int removed             = (int) Zenrovio.Inspire.Main.CommandIDRemoved.NotRemoved;
      bool bInitialized       = false;
      Command model = (m_Commands[commandID] as Command);

      if (model == null)
      {
        bInitialized = LoadCommand(commandID);
        model = (m_Commands[commandID] as Command);
      }
      else
      {
        bInitialized = true;
      }

      if(bInitialized)
        model.Status(ref text, ref enabled, ref check, ref radio, ref removed);
      
      displayText             = text;
      objectEnabled           = enabled;
      objectChecked          	= check;
      objectRadio             = radio;
      // Only this overload passes the removed state back to the caller.
      objectRemoved           = removed;
    }



    public static void HelpAbout_Action()
    {
      // Shows the version of the assembly that contains this code in a message box. Nothing in the
      // command table refers to this method.
      System.Windows.Forms.MessageBox.Show(Assembly.GetExecutingAssembly().GetName().Version.ToString());
    }
  }//class
}//namespace
