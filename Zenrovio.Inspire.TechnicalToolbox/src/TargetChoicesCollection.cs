using System.Collections;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Custom Collection to hold TargetChoice objects for the ComboBox
    /// </summary>
    public class TargetChoicesCollection : System.Collections.CollectionBase
    {
        #region Members

        /// <summary>
        /// Handlers are held through WeakMulticastDelegate, so subscribing does not by itself keep
        /// a subscriber alive.
        /// </summary>
        private WeakMulticastDelegate<System.EventHandler> _ValueChanged;
        #endregion Members

        #region Properties
        /// <summary>
        /// Indexer for the collection since this is not a strongly typed collection!
        /// </summary>
        public TargetChoice this[int Index]
        {
            get { return (TargetChoice)List[Index]; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Overloaded AddRange Method.
        /// </summary>
        public void AddRange(TargetChoice[] Items)
        {
            foreach (TargetChoice item in Items)
            {
                // ValueChanged fires once for the whole range, after all items are added.
                this.List.Add(item);
            }
            if (_ValueChanged != null)
            {
                _ValueChanged.Invoke(this, null);
            }
        }

        public void Add(TargetChoice Item)
        {
            // ValueChanged fires once for each single item added.
            base.List.Add(Item);

            if (_ValueChanged != null)
            {
                _ValueChanged.Invoke(this, null);
            }
        }

        /// <summary>
        /// Event logic for the Collection: This triggers when the collection gets populated.
        /// </summary>
        [Zenrovio.Framework.WeakEvent("_ValueChanged")]  //Explicity created the add and remove event accessors.
        public event System.EventHandler ValueChanged
        {
            add { 
                Zenrovio.Framework.WeakMulticastDelegate<System.EventHandler>.Add(ref _ValueChanged, value); 
            }
            remove 
            { 
                Zenrovio.Framework.WeakMulticastDelegate<System.EventHandler>.Remove(ref _ValueChanged, value); 
            }
        }
        #endregion Methods
    }
}
