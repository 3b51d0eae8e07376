/*
 * Gives Charleston programming behaviour under its own class name. It adds no members, and its
 * constructor only passes both arguments on to CharlestonProgrammingService.
 */
using Zenrovio.Hia.Engineering.InstrumentCommunications;


namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GenevaGeckoProgrammingService : CharlestonProgrammingService
    {
        #region Constructor
        public GenevaGeckoProgrammingService(HIAProgrammingService ProgrammingService, InstrumentProgrammer instrumentProgrammer)
                : base(ProgrammingService, instrumentProgrammer)
        {
        }
        #endregion
    }
}
