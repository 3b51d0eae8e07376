/*
 * Carries a custom function's ID and string arguments, together with success and abort flags and
 * an abort message that stay settable after construction. Event arguments are passed by reference,
 * so the code that raised the event can read back whatever a handler set.
 */
using System;
using System.Collections.Specialized;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    public class ExecuteCustomFunctionEventArgs : EventArgs
    {
        /// <summary>
        /// StringDictionary stores keys in lower case, so argument names are matched without regard
        /// to case.
        /// </summary>
        readonly StringDictionary m_functionArguments;
        readonly int m_functionID;
        bool m_abortComplaint;
        string m_abortMessage;
        bool m_functionSucceeded;

        public ExecuteCustomFunctionEventArgs(int functionID, StringDictionary functionArguments, bool functionSucceeded, bool abortComplaint, string abortMessage)
        {
            m_functionID = functionID;
            m_functionArguments = functionArguments;
            m_functionSucceeded = functionSucceeded;
            m_abortComplaint = abortComplaint;
            m_abortMessage = abortMessage;
        }

        public int FunctionID
        {
            get { return m_functionID; }
        }

        public StringDictionary FunctionArguments
        {
            get { return m_functionArguments; }
        }

        public bool FunctionSucceeded
        {
            get { return m_functionSucceeded; }
            set { m_functionSucceeded = value; }
        }
        
        public bool AbortComplaint
        {
            get { return m_abortComplaint; }
            set { m_abortComplaint = value; }
        }

        public string AbortMessage
        {
            get { return m_abortMessage; }
            set { m_abortMessage = value; }
        }
    }
}
