using System;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Class to track an object.
    /// </summary>
    internal class TrackedObject
    {
        // Data Members.
        private object _objectToTrack;
        private DisposalRule _disposalRule;

        /// <summary>
        /// Constructor which takes an object and a disposal rule for the object.
        /// </summary>
        /// <param name="objectToTrack"></param>
        /// <param name="disposalRule"></param>
        public TrackedObject(object objectToTrack, DisposalRule disposalRule)
        {
            // A null object is accepted; the "as" casts below then yield null and both close and
            // dispose are skipped.
            _objectToTrack = objectToTrack;
            _disposalRule = disposalRule;
        }

        /// <summary>
        /// Returns the tracked object.
        /// </summary>
        public object ObjectToTrack
        {
            get { return _objectToTrack; }
        }

        /// <summary>
        /// Returns the disposal rule associated with the object.
        /// </summary>
        public DisposalRule DisposalRule
        {
            get { return _disposalRule; }
        }

        /// <summary>
        /// Does whatever closure or disposal as specified by the DisposalRule
        /// property.
        /// </summary>
        public void PerformDisposalRule()
        {
            switch (DisposalRule)
            {
                case DisposalRule.Close:
                    PerformClose();
                    break;

                case DisposalRule.Dispose:
                    PerformDispose();
                    break;

                // Close runs before Dispose so the object can still act on the close request while
                // its resources are live.
                case DisposalRule.CloseAndDispose:
                    PerformClose();
                    PerformDispose();
                    break;

                // DoNothing and Unknown both leave the object untouched; only values outside the
                // named rules reach the default and throw.
                case DisposalRule.DoNothing:
                case DisposalRule.Unknown:
                    break;

                // An enum can hold any integer by cast, so a rule value with no named case ends up
                // here and raises an error.
                default:
                    throw new Exception(string.Format(CultureInfo.InvariantCulture,
                        "Unhandled DisposalRule {0}", DisposalRule));
            }
        }

        /// <summary>
        /// Tries to close the object if it supports IWindowOperations.
        /// </summary>
        private void PerformClose()
        {
            (ObjectToTrack as IWindowOperations)?.PerformClose();
        }

        /// <summary>
        /// Tries to dispose the object if it supports IDisposable.
        /// </summary>
        private void PerformDispose()
        {
            (ObjectToTrack as IDisposable)?.Dispose();
        }
    }
}
