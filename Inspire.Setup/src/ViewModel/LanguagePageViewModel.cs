/*
 * Creates a fresh ManufacturersData for each page model and exposes it, replaceable, for binding.
 */
using Inspire.Setup.Model;

namespace Inspire.Setup.ViewModel
{
    public class LanguagePageViewModel
    {
        public ManufacturersData ManufacturersData { get; set; }

        public LanguagePageViewModel()
        {
            ManufacturersData = new ManufacturersData();
        }


    }
}
