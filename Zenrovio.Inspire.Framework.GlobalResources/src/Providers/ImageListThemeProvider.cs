/*
 * Extends ImageList components with a ThemeImages property, an array of theme image keys whose
 * resolved images replace the list's contents and whose Images property is hidden in the designer.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
	[ProvideProperty("ThemeImages", typeof(ImageList))]
	public class ImageListThemeProvider : GenericResourceProvider<ImageList, ThemeImage[]>
	{
		#region Method Accessors
		/// <summary>
		/// Lists that were never set report an empty array.
		/// </summary>
		public ThemeImage[] GetThemeImages(ImageList list)
		{
			return Get(list, new ThemeImage[0]);
		}

		public void SetThemeImages(ImageList list, ThemeImage[] images)
		{
			Set(list, images);
		}
		#endregion

		protected override void ApplyProperty(ImageList component, ThemeImage[] property)
		{
			// Clearing first means that after each apply the list holds exactly the resolved
			// images, in array order.
			component.Images.Clear();
			foreach (ThemeImage image in property)
			{
				component.Images.Add(ThemeDataManager.Instance.GetThemeImage(image));
			}
		}

		public override void FilterProperties(IComponent component, IDictionary properties)
		{
			if (component is ImageList)
			{
				properties.Remove("Images");
			}
		}
	}
}
