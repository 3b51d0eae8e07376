namespace Zenrovio.Hia.Engineering.Instrument
{	
	/// <summary>
	/// An empty part type that holds no data.
	/// </summary>
	public class Earhook
	{

        /// <summary>
        /// Create an empty Earhook Part
        /// </summary>
		public Earhook()
		{
			
		}
		
	} // Earhook

    

} // Engineering.Instrument
