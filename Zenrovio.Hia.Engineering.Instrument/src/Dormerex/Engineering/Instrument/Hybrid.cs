namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// An empty part type that holds no data.
	/// </summary>
	public class Hybrid
	{	
				
		/// <summary>
		/// Create a empty Hybrid Part 
		/// </summary>
		public Hybrid()
        {
        }

    } // Hybrid
} // Engineering.Instrument
