/*
 * Carries the per-side error text of a failed memory environment change to subscribers, holding a
 * right and a left message that are set once at construction and only read afterwards.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class MemoryEnvironmentChangeFailureEventArgs : EventArgs
    {
        #region DataMemebers

        private string _rightMessage;
        private string _leftMessage;

        #endregion

        #region Constructors

        /// <summary>
        /// EnvironmentManager passes String.Empty for a side with no recorded error, so a side that
        /// did not fail gets an empty message.
        /// </summary>
        internal MemoryEnvironmentChangeFailureEventArgs(string rightErrorText, string leftErrorText)
        {            
            _rightMessage = rightErrorText;
            _leftMessage = leftErrorText;
        }

        #endregion

        #region Properties

        public string RightMessage
        {
            get
            {
                return _rightMessage;
            }
        }

        public string LeftMessage
        {
            get
            {
                return _leftMessage;
            }
        }
        #endregion
    }
}
