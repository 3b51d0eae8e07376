using System.IO;
using System.Xml.Serialization;
using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The user controls of the fitting report: a gesture written as XML reads back with each ear's gesture.
    /// </summary>
    public class UserControlsReportTests
    {
        [Fact]
        public void AGestureReadBackFromXmlKeepsTheGestureOfEachEar()
        {
            var gesture = new GestureBasedUserControlModel { GestureName = "Tap", LeftGesture = "Memory", RightGesture = "Volume" };
            var serializer = new XmlSerializer(typeof(GestureBasedUserControlModel));
            var writer = new StringWriter();
            serializer.Serialize(writer, gesture);

            var read = (GestureBasedUserControlModel)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal("Tap", read.GestureName);
            Assert.Equal("Memory", read.LeftGesture);
            Assert.Equal("Volume", read.RightGesture);
        }
    }
}
