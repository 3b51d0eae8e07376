using InspireStringEnums;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.Tests
{
    // The job of Zenrovio.Inspire.Main's REM error texts: REMExceptionHandler turns an exception from a real-ear
    // measurement into the message that the REM dialog and wizard step show, by its type and side.
    public class REMExceptionHandlerTests
    {
        [Fact]
        public void InvalidReferenceDataOnTheRightGetsTheReferenceDataText()
        {
            var exception = new REM2ccReferenceDataInvalidException("Right reference 2cc data is not available", null) { Side = Side.Right };

            Assert.Equal(UITranslator.GetString(InspireStringKeys.REM_ERROR_ReferenceDataInvalidRight),
                REMExceptionHandler.GetTranslatedErrorMessage(exception));
        }
    }
}
