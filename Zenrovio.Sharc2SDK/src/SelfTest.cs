/*
 * Holds three self-test result bytes as a read-only value object that only code inside the SDK
 * assembly can construct.
 */
namespace Zenrovio.Sharc2SDK
{
    public class SelfTest
    {
        byte m_OverallResult;
        byte m_TransceiverResult;
        byte m_ChecksumResult;

        /// <summary>
        /// Internal, so only SDK code can create results; each byte is stored as given, unchecked.
        /// </summary>
        internal SelfTest(byte OverallResult, byte TransceiverResult, byte ChecksumResult)
        {
            m_OverallResult = OverallResult;
            m_TransceiverResult = TransceiverResult;
            m_ChecksumResult = ChecksumResult;
        }

        public byte OverallResult
        {
            get { return m_OverallResult; }
        }

        public byte TransceiverResult
        {
            get { return m_TransceiverResult; }
        }

        public byte ChecksumResult
        {
            get { return m_ChecksumResult; }
        }
    }
}
