using System;

namespace Zenrovio.Hia.Audiology
{
	/// <summary>
	/// An <c>EventArgs</c> that contains the name of an <c>UndoTransaction</c> that is beginning, running, or completing.
	/// </summary>
	public sealed class UndoTransactionEventArgs : EventArgs
	{
		#region Fields

		/// <summary>The name of an <c>UndoTransaction</c>.</summary>
		public readonly string UndoRedoText;

		/// <summary>The side corresponding to the transaction represented by the host instrument.</summary>
		public readonly Side Side;

		#endregion //Fields
		#region Accessors

		/// <summary>An empty <c>UndoTransactionEventArgs</c>.</summary>
		public static UndoTransactionEventArgs Empty
		{
			// Each read builds a new instance, so two reads of Empty are never the same reference.
			get { return new UndoTransactionEventArgs(String.Empty, Side.Undefined); }
		}

		#endregion //Accessors
		#region Constructor

		/// <summary>
		/// Initializes the <c>UndoTransactionEventArgs</c>.
		/// </summary>
		/// <param name="undoRedoText">The name of the <c>UndoTransaction</c>.</param>
		/// <param name="side">The side corresponding to the transaction represented by the host instrument.</param>
		public UndoTransactionEventArgs(string undoRedoText, Side side)
			: base()
		{
			this.Side = side;
			this.UndoRedoText = undoRedoText;
		}

		#endregion //Contructor
	}

    /// <summary>
    /// Translator for Audiology strings.
    /// </summary>
    public class PCTranslator
    {
        private static readonly object _SyncRoot = new object();
        /// <summary>
        /// Created on first use inside the lock in the TranslationManager getter, so concurrent
        /// callers share one instance.
        /// </summary>
        private static Zenrovio.Translation.TranslationManager _TranslationManager; // Instead of lazy initialization, this can also be initialized in a static constructor.

        /// <summary>Gets the specified string from the executing assembly.</summary>
        /// <param name="key">The <c>ASF_String</c> indentifier.</param>
        public static string GetString(string key)
        {
            return TranslationManager.GetString(key);
        }

        /// <summary>This method should never be used.</summary>
        public static object GetObject(string key)
        {
            return TranslationManager.GetObject(key);
        }

        /// <summary>
        /// Returns the <c>Zenrovio.Translation.TranslationManager</c> object associated with the 
        /// ProductCatalog namespace.
        /// </summary>
        private static Zenrovio.Translation.TranslationManager TranslationManager
        {
            get
            {
                // The whole check-and-create runs under the lock, so the manager is constructed at
                // most once per process.
                lock (_SyncRoot)
                {
                    if (_TranslationManager == null)
                    {
                        _TranslationManager = new Zenrovio.Translation.TranslationManager("Product Catalog");
                    }
                    return _TranslationManager;
                }
            }
        }
    }
}
