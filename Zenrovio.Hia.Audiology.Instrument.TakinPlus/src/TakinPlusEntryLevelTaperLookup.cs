namespace Zenrovio.Hia.Audiology.Instrument.TakinPlus
{
    using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;

    /********************************************************************
    * This class is a child of RhinoPlusEntryLevelTaperLookup and only used
    * to rename the model to "TakinPlus" model.
    * NO OTHER value or prop is changed or added.
    ********************************************************************/
    public class TakinPlusEntryLevelTaperLookup : RhinoPlusEntryLevelTaperLookup
    {

    }
}
