/*
 * Summarises a patient list about to be imported from a ProHear database so the user can confirm
 * or cancel the import. The constructor does all the work: it counts records by origin, counts
 * linked clients and loads the full list for display. OK and Cancel set Result and close the
 * dialog, and the caller reads Result afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public class ProHearReviewAndConfirmViewModel : PatientBaseViewModelBase
  {
    public ProHearReviewAndConfirmViewModel( string proHearDbPath, IList<IPatientBasePatient> importList  ) : base()
    {
      // A null or empty list leaves HasPatientRecords false. With a null list the counts also stay
      // zero and PatientList stays null.
      this.HasPatientRecords = (( importList != null ) && ( importList.Count > 0 )) ;
      int totalLinkedClients = 0;
      this.ProHearPatientRecords = 0;
      if( importList != null )
      {
        foreach( var client in importList )
        {
          // Each client with children counts itself plus its children, so one parent with three
          // children adds 4.
          if( client.HasChildren == true )
          {
            ++totalLinkedClients;
            totalLinkedClients += client.Children.Count;
          }
        }
        this.TotalPatientRecords = importList.Count;
        this.LocalPatientRecords = importList.Count( patientBasePatient => !patientBasePatient.ImportedFromPh );
        this.ProHearPatientRecords = importList.Count( patientBasePatient => patientBasePatient.ImportedFromPh );

        // The provider loads the whole range at once, from 0 up to the count it reports.
        var patientItemsProvider = new DataVirtualization.ProHearImportPatientItemsProvider( importList );
        int count = patientItemsProvider.FetchCount();
        this.PatientList = new System.Collections.ObjectModel.ObservableCollection<IPatientBasePatient>( patientItemsProvider.FetchRange( 0, count ) );
      }
      this.HasDuplicateRecords = totalLinkedClients > 0;
      // The linked-client total is also handed to the shared tracking manager.
      PatientBaseRoot.Instance.DataTrackingManager.ImportLinkedClientCount = totalLinkedClients;

      this.ProHearDbLocation = proHearDbPath;
      this.OkCommand = new DelegateCommand( this.ExecuteOk );
      this.CancelCommand = new DelegateCommand( this.ExecuteCancel );
    }

    public ICommand OkCommand { get; private set; }
    public ICommand CancelCommand { get; private set; }

    public bool Result { get; private set; }

    public bool HasPatientRecords { get; private set; }

    public int ProHearPatientRecords { get; private set; }

    public bool HasDuplicateRecords { get; private set; }

    public int LocalPatientRecords { get; private set; }

    public int TotalPatientRecords { get; private set; }

    public string ProHearDbLocation { get; private set; }

    public System.Collections.ObjectModel.ObservableCollection<IPatientBasePatient> PatientList { get; private set; }

    private void ExecuteOk( object parameter )
    {
      this.Result = true;
      this.Dialog.Close();
    }

    private void ExecuteCancel( object parameter )
    {
      this.Result = false;
      this.Dialog.Close();
    }
  }
}
