using System;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Allows to size an icon with an ampty height and width for enhanced display quality at all display sizes.
    /// </summary>
    public class IconExtension : MarkupExtension
    {
        private string _source;

        public IconExtension() { }

        public IconExtension(string source, int size)
        {
            this.Source = source;
            this.Size = size;
        }
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source
        {
            get { return this._source; }
            // Every value is prefixed with the pack scheme, so Source must be an
            // application-relative path starting with a slash; reading it back returns the
            // prefixed form.
            set { this._source = "pack://application:,,," + value; }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size { get; set; }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // DelayCreation keeps frame pixels undecoded until used; only sizes are read here.
            var decoder = BitmapDecoder.Create(new Uri(this.Source), BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);

            // FirstOrDefault takes the first frame of the requested width if two share it.
            var result = decoder.Frames.FirstOrDefault(f => f.Width == this.Size);
            if (result == null)
            {
                // Without an exact match the narrowest frame is used, not the nearest size; First
                // throws if the source has no frames.
                result = decoder.Frames.OrderBy(f => f.Width).First();
            }

            return result;
        }
    }
}
