namespace Zenrovio.Framework.Data
{	
	using System.Data;
	
	/// <summary>
	/// Defines the implementation standard for a generic data class. This interface is used
	/// to define methods available to data dervied classes.
	/// </summary>
	public interface IGenericData
	{
		/// <summary>
		/// This method is used to inject any external information required to initialize
		/// derived classes (such as connection string).
		/// </summary>
		/// <param name="AdditionalData">string The external data required by the class</param>
		void Initialize(string AdditionalData);

		/// <summary>
		/// This method gets a connection to be used when communicating with a database.  
		/// The object that implements this interface will build the appropriate connection
		/// string from external information, such as Additional Data, which was set using the 
		/// SetAdditionalData method of this interface.
		/// </summary>
		/// <returns>
		/// IDbConnection
		/// </returns>
		IDbConnection GetConnection();

		/// <summary>
		/// This method gets a connection to be used when communicating with a database.  
		/// The object that implements this interface will build the appropriate connection
		/// string from external information, such as Additional Data, which was set using the 
		/// SetAdditionalData method of this interface.
		/// </summary>
		/// <returns>
		/// IDbConnection
		/// </returns>
		IDbConnection GetConnection(string connectionString);

		/// <summary>
		/// This property gets an empty IDbCommand, so that this can be set into 
		/// an execution layer by the consumer of this interface.
		/// </summary>
		IDbCommand DbCommand{get;}

		/// <summary>
		/// This method gets the appropriate data adapter type for the object that implements
		/// this interface.
		/// </summary>
		/// <returns>
		/// IDbDataAdapter
		/// </returns>    
		IDbDataAdapter GetDataAdapter(IDbCommand command);
	}
}
