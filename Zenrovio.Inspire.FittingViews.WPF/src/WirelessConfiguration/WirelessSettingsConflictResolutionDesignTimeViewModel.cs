/*
 * Defines the shapes a wireless settings conflict view binds to, plus a design-time view model
 * filled with fixed sample data. Category groups CategoryItem entries under a display name, and
 * the design-time view model keeps one list of categories per side. The constructor builds the
 * right and left lists with the same three category names but different items. None of the sample
 * entries sets CategoryEnumName, NoteText, PreliminaryAction or IsRecommended.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration {
    /// <summary>
    /// CategoryEnumName and CategoryName are independent strings, and nothing here ties one to the
    /// other.
    /// </summary>
    public class Category {
        public string CategoryEnumName { get; set; }
        public string CategoryName { get; set; }
        public List<CategoryItem> ItemList { get; set; }
    }

    public class CategoryItem {
        public string ItemName { get; set; }
        public string NoteText { get; set; }
        /// <summary>
        /// Computed from NoteText on every read, so a null or empty note means that no note is
        /// shown.
        /// </summary>
        public bool HasNote { get { return !string.IsNullOrEmpty( NoteText ); } }
        /// <summary>
        /// Holds a delegate that takes two instruments. CategoryItem only stores it.
        /// </summary>
        public Action<IAudiologyInstrument, IAudiologyInstrument> PreliminaryAction { get; set; }
        public bool IsRecommended { get; set; }
    }

    public class WirelessSettingConflictResolutionDesignTimeViewModel {
        public List<Category> RightCategoryList { get; set; }
        public List<Category> LeftCategoryList { get; set; }
        
        public WirelessSettingConflictResolutionDesignTimeViewModel() {
            // Right-side sample with four memories, one audio-streaming item and one push-and-hold
            // item.
            this.RightCategoryList = new List<Category> {
                new Category {
                    // The leading > and * characters are part of the sample text. No code here
                    // adds or interprets them.
                    CategoryName = ">Memories",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "1. *Normal"
                        },
                        new CategoryItem {
                            ItemName = "2. Party"
                        },
                        new CategoryItem {
                            ItemName = "3. Disabled"
                        },
                        new CategoryItem {
                            ItemName = "4. Disabled"
                        }
                    }
                },
                new Category {
                    CategoryName = ">Audio Streaming",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "Disabled"
                        }
                    }
                },
                new Category {
                    CategoryName = ">Medium Push and Hold",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "Jump To Memory 4"
                        }
                    }
                }
            };

            // Left-side sample with the same three category names as the right side, but four
            // memories, three audio-streaming items and one push-and-hold item. The two lists
            // therefore differ item by item.
            this.LeftCategoryList = new List<Category> {
                new Category {
                    CategoryName = ">Memories",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "1. *Normal"
                        },
                        new CategoryItem {
                            ItemName = "2. Restaurant"
                        },
                        new CategoryItem {
                            ItemName = "3. Crowd"
                        },
                        new CategoryItem {
                            ItemName = "4. *Normal +10dB"
                        }
                    }
                },
                new Category {
                    CategoryName = ">Audio Streaming",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "Enabled"
                        },
                        new CategoryItem {
                            ItemName = "Automatic Streaming"
                        },
                        new CategoryItem {
                            ItemName = "Hearing Aid Microphone Active"
                        }
                    }
                },
                new Category {
                    CategoryName = ">Medium Push and Hold",
                    ItemList = new List<CategoryItem> {
                        new CategoryItem {
                            ItemName = "Start/Stop Audio Stream"
                        }
                    }
                }
            };
        }
    }
}
