/*
 * List box item that keeps instrument sides as image key strings and carries an InstrumentListItem
 * in its Tag. Each side setter writes the enum name to its key, and each getter parses that name
 * back, so a side round-trips through the key string.
 */
using System;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Controls.ListBoxBalloonWindow
{
	/// <summary>
	/// Summary description for SideImageListBoxItem.
	/// </summary>
	public class SideImageListBoxItem : ImageListBoxItem
	{
		public SideImageListBoxItem( string text ) : base( text )
		{
            ForeColor = ColorTheme.GetColor(ThemeColor.ControlText);
        }

        /// <summary>
        /// The side's enum name becomes the pre-image key; for example, Side.Right stores "Right".
        /// </summary>
        public SideImageListBoxItem(string text, Side preImageSide)
            : base(text, preImageSide.ToString())
        {
            ForeColor = ColorTheme.GetColor(ThemeColor.ControlText);
        }

        public Side PreImageSide
        {
            get
            {
                try
                {
                    // If the key cannot be parsed as a Side, the exception is caught and Side.Left
                    // is returned instead of throwing.
                    return (Side)Enum.Parse(typeof(Side), PreImageKey);
                }
                catch (System.Exception)
                {
                    return Side.Left;
                }
            }
            set
            {
                PreImageKey = value.ToString();
            }
        }

        public Side PostImageSide
        {
            get
            {
                try
                {
                    // Same fallback as PreImageSide: a key that fails to parse yields Side.Left.
                    return (Side)Enum.Parse(typeof(Side), PostImageKey);
                }
                catch (System.Exception)
                {
                    return Side.Left;
                }
            }
            set
            {
                PostImageKey = value.ToString();
            }
        }

        public InstrumentListItem InstrumentListItem
        {
            get
            {
                // A null Tag returns null; a Tag holding any other type throws
                // InvalidCastException.
                return (InstrumentListItem)this.Tag;
            }
            set
            {
                this.Tag = value;
            }
        }
	}
}
