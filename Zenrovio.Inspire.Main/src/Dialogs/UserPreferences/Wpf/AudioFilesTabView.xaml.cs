/*
 * Keeps the audio file list's multi-selection under control in code and passes the result to the
 * view model and the shared manager. Each selection change goes through a reentrancy guard and
 * then one of three rules. If the last file was deselected, it is put back. Shift selects a range
 * from the remembered anchor. A plain click keeps only the clicked file, while Ctrl leaves earlier
 * picks in place. The final selection goes to the view model and is copied into the manager, and
 * the clicked file becomes the next anchor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Interaction logic for AudioFilesTabView.xaml
    /// </summary>
    public partial class AudioFilesTabView : UserControl
    {
        /// <summary>
        /// Set while this handler edits SelectedItems, since those edits raise SelectionChanged
        /// again and the nested calls must return at once; static, so shared by all instances of
        /// the view.
        /// </summary>
        private static bool _selectionIsChanging = false;      
        /// <summary>
        /// Anchor for Shift ranges: the first file added by the last handled change.
        /// </summary>
        private static AudioFile _previousAudioFile = null;
        public AudioFilesTabView( )
        {
            InitializeComponent( );
        }

        private void CategoryListView_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            AudioFilesTabViewModel vm = (AudioFilesTabViewModel)DataContext;
            // A change with no property name makes bindings re-read every property, so the file
            // list is rebuilt for the category now shown.
            vm.RefreshAudioFiles();
        }

        private void AudioFileListView_SelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            if ( _selectionIsChanging )
                return;

            try
            {
                _selectionIsChanging = true;

                // A change that only removes items keeps the files still selected; if none is left,
                // the first removed item is put back, so at least one file stays selected.
                if ( e.AddedItems.Count == 0 && e.RemovedItems.Count > 0 && ( (ListView)sender ).SelectedItems.Count == 0 )
                {
                    // Cannot remove last item, so we put it back (as seen on the File Explorer list view)
                    ( (ListView)sender ).SelectedItems.Add( e.RemovedItems[ 0 ] );
                    e.Handled = true;

                    return;
                }

                if (e.AddedItems.Count > 0 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
                {
                    int rangeStart = 0;
                    var rangeEnd = 0;
                    if (_previousAudioFile != null)
                    {
                        // IndexOf gives -1 when the anchor is no longer in the list; Math.Max
                        // turns that into 0, so the range then starts at the top.
                        rangeStart = Math.Max(0, ((ListView)sender).Items.IndexOf(_previousAudioFile));
                    }
                    if (e.AddedItems.Count > 0)
                    {
                        rangeEnd = ((ListView)sender).Items.IndexOf(e.AddedItems[0]);
                    }

                    // Without Ctrl the range replaces the selection; with Ctrl it is added to what
                    // is already picked.
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        ((ListView)sender).SelectedItems.Clear();
                    }

                    // Ordered so the loop counts upward: anchor at 5 and a click at 2 swap to
                    // 2..5, selecting items 2, 3, 4 and 5.
                    if (rangeStart > rangeEnd)
                    {
                        var temp = rangeStart;
                        rangeStart = rangeEnd;
                        rangeEnd = temp;
                    }
                    for (int i = rangeStart; i <= rangeEnd; i++)
                    {
                        if (!((ListView)sender).SelectedItems.Contains(((ListView)sender).Items[i]))
                        {
                            ((ListView)sender).SelectedItems.Add(((ListView)sender).Items[i]);
                        }
                    }

                    
                }
                else if (e.AddedItems.Count > 0 && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    ( (ListView)sender ).SelectedItems.Clear( );

                    // A plain click drops every other file and keeps only the first added one;
                    // Ctrl-clicks skip this branch and keep the list's own change.
                    if ( e.AddedItems.Count > 0 )
                        ( (ListView)sender ).SelectedItems.Add( e.AddedItems[ 0 ] );
                }

                AudioFilesTabViewModel vm = (AudioFilesTabViewModel)DataContext;
                // SelectedItems is the list's live collection, not a copy.
                IList audioFiles = ( (ListView)sender ).SelectedItems;
                vm.SetSelectedAudioFiles( audioFiles );

                // A separate List is filled so the manager holds a snapshot of this selection that
                // later clicks do not change.
                List<AudioFile> audioFilesToBeStored = new List<AudioFile>();
                foreach (AudioFile file in audioFiles)
                {
                  audioFilesToBeStored.Add(file);
                }

                AudioFilesManagementManager.Instance.SelectedAudioFiles = audioFilesToBeStored;

                // Only added files move the anchor; a change that only removes files leaves it
                // where it was.
                if (e.AddedItems.Count > 0)
                {
                    _previousAudioFile = (AudioFile)e.AddedItems[0];
                }
            }
            finally
            {
                // Cleared in finally so the early return or an exception cannot leave the guard
                // set and block every later change.
                _selectionIsChanging = false;

            }
        }

        private void ToggleButton_Click( object sender, System.Windows.RoutedEventArgs e )
        {
            ToggleButton toggleButton = sender as ToggleButton;
            // Forces the button back to checked after each click, so a click can check it but
            // never uncheck it.
            toggleButton.IsChecked = true;
        }
    }
}
