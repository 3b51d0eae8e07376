using System;
using System.Collections;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This class is used to quickly find the appropriate image for a given Hearing Instrument side.
	/// </summary>
	public class SideSmallImageList
	{
		private SideSmallImageList()
		{
		}
		
		/// <summary>
		/// Built on first read of SideImageList and kept for the process lifetime, so images from a
		/// theme change made afterwards are not picked up.
		/// </summary>
		private static Hashtable _SideImageList = null;
		
		private static Hashtable SideImageList
		{
			get
			{
				if (_SideImageList == null)
				{
					_SideImageList = new Hashtable(3);
					
					_SideImageList.Add(Side.Binaural, ThemeManager.Instance.GetThemeImage( ThemeImage.Both_Small));
					_SideImageList.Add(Side.Right   , ThemeManager.Instance.GetThemeImage( ThemeImage.Right_Small));
					_SideImageList.Add(Side.Left    , ThemeManager.Instance.GetThemeImage( ThemeImage.Left_Small));
				}
				
				return _SideImageList;
			}
		}
		
		/// <summary>
		/// Gets the <see cref="System.Drawing.Image">Image</see> that cooresponds to the specified <see cref="Side">Side</see>.
		/// </summary>
		/// <param name="side">The <see cref="Side">Side</see> for the image you want.</param>
		/// <returns>The <see cref="System.Drawing.Image">Image</see> that cooresponds to the
		/// specified <see cref="Side">Side</see>.</returns>
		public static Image GetSideImage(Zenrovio.Hia.Audiology.Side side)
		{
			// Any side other than Binaural, Right or Left falls through and yields null, so
			// callers must handle a missing image.
			if (SideImageList.Contains(side))
			{
				return (Image)SideImageList[side];
			}
			
			return null;
		}
	}
}
