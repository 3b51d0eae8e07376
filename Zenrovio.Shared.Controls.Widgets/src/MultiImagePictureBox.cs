/*
 * Shows NormalImage or MouseOverImage depending on whether the mouse is over the box. isMousedOver
 * tracks which one is current, so each setter changes Image only when its own image is the one on
 * display.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A picture box that shows a different image while the mouse is over it.
	/// </summary>
	public class MultiImagePictureBox : PictureBox
	{
		private Image _NormalImage;
		private Image _MouseOverImage;
		
		private bool isMousedOver = false;

		public MultiImagePictureBox()
		{
			
		}

		public Image NormalImage
		{
			get { return _NormalImage; }
			set
			{
				_NormalImage = value;
				if(!isMousedOver)
					this.Image = _NormalImage;
			}
		}

		public Image MouseOverImage
		{
			get { return _MouseOverImage; }
			set
			{
				_MouseOverImage = value;
				if(isMousedOver)
					this.Image = _MouseOverImage;	
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
			isMousedOver = true;
			this.Image = _MouseOverImage;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			isMousedOver = false;
			this.Image = _NormalImage;
		}
	}
}
