using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents the abstract implementation of a controller class in the MVC pattern implemented for Inspire.
    /// </summary>
    [Serializable]
    public abstract class Controller : IDisposable
    {
        #region Delegates

        /// <summary>
        /// Represents a navigation operation.
        /// </summary>
        /// <returns>Returns true if the navigation was successful/approved; otherwise false.</returns>
        public delegate bool Navigation();

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value whether the controller and its resources have been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this._disposed;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Indirectly performs navigation to the view instance passed in to the method. This method delegates the responsibility of managing all navigation to the
        /// AppController. The AppController allows or cancels navigation based on business rules for the application.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public virtual bool NavigateToView(IView view)
        {
            return NavigationController.Instance.NavigateToView(view);
        }

        /// <summary>
        /// Allows tracking of resources by adding them to a collection. Resources can be disposed of manually by calling
        /// Dispose, or automatically when the controller is disposed.
        /// </summary>
        /// <param name="objectToTrack">Object to track for later disposal.</param>
        /// <param name="disposalRule">The rule for how the object should be disposed of.</param>
        public void AddTrackedObject(object objectToTrack, DisposalRule disposalRule)
        {
            // Objects are not checked for duplicates, so the same object may be tracked, and
            // disposed, more than once.
            this._trackedObjects.Add(new TrackedObject(objectToTrack, disposalRule));
        }

        /// <summary>
        /// Allows removing an object from tracking.
        /// </summary>
        /// <param name="objectBeingTracked">Object that was added by the AddTrackedObject method.</param>
        public void RemoveTrackedObject(object objectBeingTracked)
        {
            // Reference comparison; only the first matching entry is removed.
            TrackedObject foundTrackedObject = null;

            foreach (TrackedObject objectInTrackedObjectCollection in this._trackedObjects)
            {
                if (objectInTrackedObjectCollection.ObjectToTrack == objectBeingTracked)
                {
                    foundTrackedObject = objectInTrackedObjectCollection;
                    break;
                }
            }

            if (foundTrackedObject != null)
            {
                this._trackedObjects.Remove(foundTrackedObject);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes of all tracked/controlled objects the controller is using.
        /// </summary>
        public virtual void Dispose()
        {
            // Tracked objects are disposed before the controller is marked as disposed.
            this.DisposeTrackedObjects();
            this._disposed = true;
        }

        /// <summary>
        /// Performs the disposal of any objects the controller added to its tracking collection based on the disposal rule provided when the object was added.
        /// </summary>
        public void DisposeTrackedObjects()
        {
            // Loop through the tracked objects and eliminate them.  
            // Copy the list before enumerating over it because some objects will aggressively try to remove themselves from the 
            // tracking list right in their dispose methods.
            foreach (TrackedObject trackedObject in new List<TrackedObject>(this._trackedObjects))
            {
                // Objects removing themselves during this loop modify the live list, not the copy.
                trackedObject.PerformDisposalRule();
            }

            // Clears entries added during disposal as well, without disposing them.
            this._trackedObjects.Clear();
        }

        #endregion

        #region Fields

        private bool _disposed;
        private List<TrackedObject> _trackedObjects = new List<TrackedObject>(4);

        #endregion
    }
}
