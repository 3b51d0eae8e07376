/*
 * Declares an empty sealed model whose only constructor is private.
 */
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.MVC
{
	public sealed class ProductServicesModel
	{
		#region Constructors

		private ProductServicesModel()
		{

		}

		#endregion //Constructors
	}
}
