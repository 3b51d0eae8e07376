/*
 * Holds one image per ear and a separate supported image per ear, all starting as Images.None.
 * AddImage and AddSupportedImage each write a single side. SingleImageSide, SingleImage and Sides
 * are derived only from LeftImage and RightImage, never from the supported pair.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    public class DeviceImage
    {
        public DeviceImage()
        {
            this.LeftImage = Images.None;
            this.RightImage = Images.None;
            this.SupportedLeftImage = Images.None;
            this.SupportedRightImage = Images.None;
        }

        public void AddImage( Side side, Images image )
        {
            // Any side other than Left, including Both, writes the right image.
            if( side == Side.Left )
            {
                this.LeftImage = image;
            }
            else
            {
                this.RightImage = image;
            }
        }
        public void AddSupportedImage( Side side, Images image )
        {
            if( side == Side.Left )
            {
                this.SupportedLeftImage = image;
            }
            else
            {
                this.SupportedRightImage = image;
            }
        }

        public Images GetSupportedImage(Side side)
        {
            // Any side other than Right, including Both, reads the left supported image.
            if (side == Side.Right)
                return this.SupportedRightImage;
            else
                return this.SupportedLeftImage;
        }

        public Images LeftImage { get; set; }
        public Images RightImage { get; set; }

        public Images SupportedLeftImage { get; set; }
        public Images SupportedRightImage { get; set; }


        public Images SingleImage
        {
            get
            {
                // For Side.Both this returns LeftImage, which equals RightImage in that case.
                return SingleImageSide == Side.Right ? this.RightImage : this.LeftImage;
            }
        }

        public Side SingleImageSide
        {
            get
            {
                // Traced: the same set image on both ears gives Both; a None left image gives
                // Right; otherwise Left, even when both ears hold different images.
                return (this.EqualImages ) ? Side.Both
                       : ( this.LeftImage == Images.None ) ? Side.Right : Side.Left;
            }
        }

        private bool EqualImages
        {
            get
            {
                // Two None images don't count as equal, so an empty device never reports Both or
                // Single through this check.
                return this.LeftImage == this.RightImage &&
                       this.LeftImage != Images.None;
            }
        }

        public SideType Sides
        {
            get
            {
                // The same image on both ears gives Single, two different set images give Mixed,
                // exactly one set image gives Single, and none gives None.
                return this.EqualImages
                           ? SideType.Single
                           : this.LeftImage != Images.None && this.RightImage != Images.None
                                 ? SideType.Mixed
                                 : this.LeftImage != Images.None || this.RightImage != Images.None 
                                       ? SideType.Single
                                       : SideType.None;
            }
        }


    }
}
