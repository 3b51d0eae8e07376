using System;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;
using log4net.Util;
using System.IO;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// This file is used when custom pattern segments for LOG4NET needs to be defined. 
    /// A Documentation on how XmlConfigurator works along with Custom Pattern Converter information can be found up at
    /// http://logging.apache.org/log4net/release/sdk/log4net.Util.PatternConverter.html
    /// </summary>
    public class Log4NetPatternConverter : PatternConverter
    {
        /// <summary>
        /// Conversion of pattern to read special folder paths from ExcludedLogTypes in App.config file of the 
        /// respective customer.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="state"></param>
        public override void Convert(TextWriter writer, object state)
        {
            // The pattern option must name an Environment.SpecialFolder member, compared without
            // regard to case, such as "LocalApplicationData". An unknown or missing name makes
            // Enum.Parse throw during logging.
            Environment.SpecialFolder path = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), base.Option, true);
            writer.Write(Environment.GetFolderPath(path));
        }
    }
}
