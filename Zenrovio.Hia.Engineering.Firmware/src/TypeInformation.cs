namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Names a class to be created late-bound: the assembly that holds it and its full class name.
    /// </summary>
    public class TypeInformation
    {
        public string Assembly { get; set; }

        public string Class { get; set; }
    }
}
