/*
 * Collects every string the translation manager reports as requested, newest first, and offers
 * them filtered by a case-insensitive search. Each new string and each search change stamps the
 * time. A background task started in the constructor raises one FilteredItems change once 500 ms
 * pass without a newer stamp, so a burst of requests rebuilds the list only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    public class PullStringsFromCATViewModel : PropertyChangedViewModel
    {
        public PullStringsFromCATViewModel()
        {
            // Items sit on a stack, so enumerating it lists the most recently requested string
            // first.
            Items = new Stack<NewStringRequestedEventArgs>();
            TranslationManager.NewStringRequested += TranslationManager_NewStringRequested;
            _stopwatch.Start();
            _millisecondsOfLastChange = _stopwatch.ElapsedMilliseconds;
            Task.Factory.StartNew(BackgroundThreadChangeChecker);
        }

        private void TranslationManager_NewStringRequested(object sender, NewStringRequestedEventArgs e)
        {
            Items.Push(e);
            SomethingHasChanged();
        }

        private Stack<NewStringRequestedEventArgs> Items { get; set; }

        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    SomethingHasChanged();
                }
            }
        }

       public List<NewStringRequestedEventArgs> FilteredItems
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_searchText))
                {
                    // When the search is blank, the whole stack is copied into a new list.
                    return Items.Where(e => true).ToList();
                }

                string lowerSearch = _searchText.ToLowerInvariant();
                // Strings without text never match a non-blank search; "Hear" matches "hearing
                // aid" because both sides are lower-cased.
                return Items.Where(e => e.StringText != null && e.StringText.ToLowerInvariant().Contains(lowerSearch)).ToList();
            }
        }
        
        Stopwatch _stopwatch = new Stopwatch();
        private long _millisecondsOfLastChange;

        private void SomethingHasChanged()
        {
            _millisecondsOfLastChange = _stopwatch.ElapsedMilliseconds;
        }

        private void BackgroundThreadChangeChecker()
        {
            long lastSeenMilliseconds = 0;

            while (true)
            {
                if (_millisecondsOfLastChange != lastSeenMilliseconds)
                {
                    long localMillisecondValue = _millisecondsOfLastChange;
                    // For example, a change stamped at 1000 ms is raised once elapsed time passes
                    // 1500 ms, checked every 50 ms. A new stamp at 1200 ms in between delays it
                    // until past 1700 ms.
                    if (_stopwatch.ElapsedMilliseconds > localMillisecondValue + 500)
                    {
                        RaisePropertyChanged<List<NewStringRequestedEventArgs>>((() => FilteredItems));
                        lastSeenMilliseconds = localMillisecondValue;
                    }
                    else
                    {
                        Thread.Sleep(50);
                    }
                }
                else
                {
                    // Idles in 100 ms steps while nothing new has been stamped.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
