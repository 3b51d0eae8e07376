/*
 * Supplies a fixed, device-free implementation of IDataLogMainPageViewModel for designing the data
 * log main page. The constructor fills the device information, two identical stimulus progress
 * bars and three grid tables. Each table is a list of GridVector rows whose first row holds the
 * headers, and private Build methods append those rows to collections the constructor creates
 * first. The remaining properties return constant strings, null, a flag or an enum value computed
 * on each read. Side and Header are such computed values, so the constructor can read them before
 * any field is assigned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    /// <summary>
    /// Fixed sample data for designing the data log main page. Nothing is read from a device.
    /// </summary>
    internal class DataLogMainPageDesignTimeViewModel : IDataLogMainPageViewModel
    {
        /// <summary>
        /// Order matters only between creating each collection and calling its Build method. The
        /// three tables are independent of each other and of the progress bars, so each
        /// create-and-build pair could move as a whole.
        /// </summary>
        public DataLogMainPageDesignTimeViewModel()
        {
            // Side and Header are read from properties that always return the right ear, so the
            // device information shows "Right Ear".
            DeviceInformation = new DataLogReportDeviceInformationViewModel
            {
                Model = @"Muse 12400 Micro RIC 312t",
                Matrix = @"155/50",
                Firmware = @"4.3.2.6",
                SerialNumber = "15182238",
                FittingFormula = "e-Stat",
                DataLogDates = "12/14/15 - 2/12/16",
                Side = Side,
                SideName = Header
            };

            // The collections must exist before the Build methods run, because those methods add
            // rows to them.
            PerMemoryUsage = new ObservableCollection<GridVector>();

            // Appends two rows, the header and then memory 1, so PerMemoryUsage ends with a Count
            // of 2.
            BuildPerMemoryUsage();

            // Volume and tinnitus use identical sample values. The programmed setting of 16 sits
            // mid-way in 0 to 32, and the steps run in 4s up to the maximum.
            UserVolume = new DesignTimeStimulusData
            {
                AverageStep = 4,
                SelectionRangeMaximum = 16,
                SelectionRangeMinimum = 0,
                Side = Side,
                MaximumSetting = 32,
                MinimumSetting = 0,
                ProgrammedSetting = 16,
                Steps = new List<int> { 4, 8, 12, 16, 20, 24, 28, 32 },
                FormattedSelectionRange = @"8dB Range"
            };

            // A second instance rather than a reference to UserVolume, so the two properties never
            // share the same object or the same Steps list.
            TinnitusLevel = new DesignTimeStimulusData
            {
                AverageStep = 4,
                SelectionRangeMaximum = 16,
                SelectionRangeMinimum = 0,
                Side = Side,
                MaximumSetting = 32,
                MinimumSetting = 0,
                ProgrammedSetting = 16,
                Steps = new List<int> { 4, 8, 12, 16, 20, 24, 28, 32 },
                FormattedSelectionRange = @"8dB Range"
            };

            // Has no setter, so this constructor is the only place the collection can be assigned,
            // and it must happen before BuildTimePerSoundClass runs.
            TimeSpentPerSoundClass = new ObservableCollection<GridVector>();

            BuildTimePerSoundClass();

            AverageInputLevels = new ObservableCollection<GridVector>();

            // Last step of construction; after it each of the three tables holds exactly two rows.
            BuildAverageInputLevels();

        
        }
        /// <summary>
        /// The first row holds the headers, a memory column followed by seven sound classes. The
        /// next row is memory 1 and must keep the same count of eight cells to line up.
        /// </summary>
        private void BuildTimePerSoundClass()
        {
            // Header cells are declared as separate locals and gathered below, so their position
            // in that list decides the column order, not the numbering of the variables.
            GridVectorItem it1 = new GridVectorItem
            {
                Value = "zMemory",
                IsHeader = true
            };

            GridVectorItem it2 = new GridVectorItem
            {
                Value = "zQuiet",
                IsHeader = true
            };

            GridVectorItem it3 = new GridVectorItem
            {
                Value = "zSpeech",
                IsHeader = true
            };

            GridVectorItem it4 = new GridVectorItem
            {
                Value = "zNoise",
                IsHeader = true
            };

            GridVectorItem it5 = new GridVectorItem
            {
                Value = "zSpeech In Noise",
                IsHeader = true
            };

            GridVectorItem it6 = new GridVectorItem
            {
                Value = "zMachine Noise",
                IsHeader = true
            };

            GridVectorItem it7 = new GridVectorItem
            {
                Value = "zMusic",
                IsHeader = true
            };

            GridVectorItem it8 = new GridVectorItem
            {
                Value = "zWind",
                IsHeader = true
            };


            // Eight cells: it1 is the row-label column and it2 to it8 are the seven sound classes.
            // Adding or removing a class here needs the same change in the memory 1 row, or its
            // cells shift under the wrong headers.
            GridVector headerVector = new GridVector()
            {
                Values = new List<GridVectorItem>()
                {
                    it1, it2, it3, it4, it5, it6, it7, it8
                }
            };

            // Added first so the header row sits at index 0 and the memory rows follow it.
            TimeSpentPerSoundClass.Add(headerVector);

            // Memory 1
            GridVector memory1 = new GridVector
            {
                Values = new List<GridVectorItem>
                {
                    new GridVectorItem
                    {
                        // Memory 1's shares are 15+29+52+1+1+1+1, which sums to 100%.
                        Value = "1-*Normal",
                        IsHeader = true
                    },
                    new GridVectorItem
                    {
                        Value = "15%"
                    },
                    new GridVectorItem
                    {
                        Value = "29%"
                    },
                    new GridVectorItem
                    {
                        Value = "52%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    },
                        new GridVectorItem
                    {
                        Value = "1%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    }
                }
            };
            // Row index 1 and the last row; any further memory would be appended after it in the
            // same eight-cell shape.
            TimeSpentPerSoundClass.Add(memory1);
        }

        /// <summary>
        /// Six header cells, followed by a memory 1 row that also has six cells.
        /// </summary>
        private void BuildPerMemoryUsage()
        {
            // Same pattern as the sound-class table, but with six columns describing one memory's
            // usage.
            GridVectorItem it1 = new GridVectorItem
            {
                Value = "zMemory",
                IsHeader = true
            };

            GridVectorItem it2 = new GridVectorItem
            {
                Value = "zAvg Input (SPL)",
                IsHeader = true
            };

            GridVectorItem it3 = new GridVectorItem
            {
                Value = "zTime in Memory",
                IsHeader = true
            };

            GridVectorItem it4 = new GridVectorItem
            {
                Value = "zOmni",
                IsHeader = true
            };

            GridVectorItem it5 = new GridVectorItem
            {
                Value = "zDirectional",
                IsHeader = true
            };

            GridVectorItem it6 = new GridVectorItem
            {
                Value = "zDirectional Setting",
                IsHeader = true
            };

            // Column order is label, average input, time in memory, the omni and directional
            // shares, then the directional setting. The memory 1 row follows this order, so "59
            // dB" lands under the input column and "Adaptive" under the setting column.
            GridVector headerVector = new GridVector()
            {
                Values = new List<GridVectorItem>()
                {
                    it1, it2, it3, it4, it5, it6
                }
            };

            // Header at index 0, as in the other tables.
            PerMemoryUsage.Add(headerVector);

            // Memory 1
            GridVector memory1 = new GridVector
            {
                Values = new List<GridVectorItem>
                {
                    new GridVectorItem
                    {
                        // Omni 74% and directional 26% together make 100% of that memory's time.
                        Value = "1-*Normal",
                        IsHeader = true
                    },
                    new GridVectorItem
                    {
                        Value = "59 dB"
                    },
                    new GridVectorItem
                    {
                        Value = "20%"
                    },
                    new GridVectorItem
                    {
                        Value = "74%"
                    },
                    new GridVectorItem
                    {
                        Value = "26%"
                    },
                    new GridVectorItem
                    {
                        Value = "Adaptive",
                    }
                }
            };
            // Second and last row of PerMemoryUsage.
            PerMemoryUsage.Add(memory1);
        }
        /// <summary>
        /// There is one label column and seven level bands, and the Average Time row repeats the
        /// sound-class percentages in the same eight-cell shape.
        /// </summary>
        private void BuildAverageInputLevels()
        {
            // The first header labels the level bands rather than naming a memory, which is how
            // this table differs from the other two.
            GridVectorItem it1 = new GridVectorItem
            {
                Value = "db (SPL)",
                IsHeader = true
            };

            GridVectorItem it2 = new GridVectorItem
            {
                Value = "<40",
                IsHeader = true
            };

            GridVectorItem it3 = new GridVectorItem
            {
                Value = "z40-49",
                IsHeader = true
            };

            GridVectorItem it4 = new GridVectorItem
            {
                Value = "z50-59",
                IsHeader = true
            };

            GridVectorItem it5 = new GridVectorItem
            {
                Value = "z60-69",
                IsHeader = true
            };

            GridVectorItem it6 = new GridVectorItem
            {
                Value = "70-79",
                IsHeader = true
            };

            GridVectorItem it7 = new GridVectorItem
            {
                Value = "80-89",
                IsHeader = true
            };

            GridVectorItem it8 = new GridVectorItem
            {
                Value = "z>90",
                IsHeader = true
            };
         
            // Eight cells across to match the Average Time row below: the label, then seven bands
            // running from below 40 upward.
            GridVector headerVector = new GridVector()
            {
                Values = new List<GridVectorItem>()
                {
                    it1, it2, it3, it4, it5, it6, it7, it8
                }
            };

            // Header at index 0; the single data row follows.
            AverageInputLevels.Add(headerVector);

            // Average Input Level
            GridVector avgInput = new GridVector
            {
                Values = new List<GridVectorItem>
                {
                    new GridVectorItem
                    {
                        // The only data row, flagged IsHeader like the memory labels in the other
                        // tables, so this first cell is the row's label rather than a value.
                        Value = "Average Time",
                        IsHeader = true
                    },
                    new GridVectorItem
                    {
                        Value = "15%"
                    },
                    new GridVectorItem
                    {
                        Value = "29%"
                    },
                    new GridVectorItem
                    {
                        Value = "52%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    },
                    new GridVectorItem
                    {
                        Value = "1%"
                    }
                }
            };
            // Second and last row of AverageInputLevels.
            AverageInputLevels.Add(avgInput);
        }

        /// <summary>
        /// Get-only, so the reference is fixed after construction, while the ObservableCollection
        /// still raises CollectionChanged for any later Add or Remove.
        /// </summary>
        public ObservableCollection<GridVector> AverageInputLevels
        {
            get;
        }

        /// <summary>
        /// Built once in the constructor; its Side and SideName hold the values Side and Header
        /// returned at that moment.
        /// </summary>
        public DataLogReportDeviceInformationViewModel DeviceInformation
        {
            get;
        }

        public string FullDataLog
        {
            get
            {
                // Returns the same string on every read; nothing is loaded.
                return @"Unknown";
            }
        }

        public string Header
        {
            get
            {
                // Side is always Right here, so this always yields "Right Ear".
                return Side.IsSideIncluded(Side.Right) ? @"Right Ear" : @"Left Ear";
            }
        }

        public string Last4Batteries
        {
            get
            {
                // Fixed text; no battery data is read.
                return "120 hours";
            }
        }

        /// <summary>
        /// Assigned only in the constructor, before BuildPerMemoryUsage fills it.
        /// </summary>
        public ObservableCollection<GridVector> PerMemoryUsage
        {
            get;
        }

        public Side Side
        {
            get
            {
                // Computed on each read rather than stored, which lets the constructor use it
                // before anything else is assigned.
                return Side.Right;
            }
        }

        /// <summary>
        /// Assigned only in the constructor, before BuildTimePerSoundClass fills it.
        /// </summary>
        public ObservableCollection<GridVector> TimeSpentPerSoundClass
        {
            get;
        }

        public string TimeStreaming
        {
            get
            {
                // Returns null, so a page designed with this data gets no time-streaming text.
                return null;
            }
        }

        public string TimeWorn
        {
            get
            {
                // Fixed text returned on every read.
                return @"14 hours";
            }
        }

        public bool TinnitusMeasurementExists
        {
            get
            {
                // Always true, so any view that checks this flag takes the tinnitus-present path
                // and gets the TinnitusLevel sample.
                return true;
            }
        }

        /// <summary>
        /// Typed as the interface; it holds the DesignTimeStimulusData created in the constructor.
        /// </summary>
        public IProgressBarViewModel TinnitusLevel
        {
            get;
        }

        /// <summary>
        /// Typed as the interface; it holds the DesignTimeStimulusData created in the constructor
        /// with the same values as TinnitusLevel.
        /// </summary>
        public IProgressBarViewModel UserVolume
        {
            get;
        }

        public DataLogVolumeControlType CurrentVolumeControlType
        {
            get
            {
                // Always Digital; the stimulus samples set up in the constructor do not read this
                // value.
                return DataLogVolumeControlType.Digital;
            }
        }
    }
}
