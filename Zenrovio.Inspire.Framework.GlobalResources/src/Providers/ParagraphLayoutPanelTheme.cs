/*
 * Theme for ParagraphLayoutPanel controls that adds a bullet image key and an array of string
 * keys, one per paragraph, to the base settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Framework.GlobalResources.Providers
{
	public class ParagraphLayoutPanelTheme : ControlTheme
	{
		private InspireStringEnums.InspireStringKeys[] _paragraphStringKeys = new InspireStringEnums.InspireStringKeys[0];
		private ThemeImage? _bulletThemeImage;

		public InspireStringEnums.InspireStringKeys[] ParagraphStringKeys
		{
			get { return this._paragraphStringKeys; }
			set { this._paragraphStringKeys = value; }
		}
		/// <summary>
		/// Null and empty arrays both count as unset; Reset restores an empty array rather than
		/// null.
		/// </summary>
		private bool ShouldSerializeParagraphStringKeys()
		{
			return this._paragraphStringKeys != null && this._paragraphStringKeys.Length != 0;
		}

		private void ResetParagraphStringKeys()
		{
			this.ParagraphStringKeys = new InspireStringEnums.InspireStringKeys[0];
		}


        public ThemeImage? BulletThemeImage
        {
            get { return this._bulletThemeImage; }
            set { this._bulletThemeImage = value; }
        }
		private bool ShouldSerializeBulletThemeImage()
		{
			return this.BulletThemeImage.HasValue;
		}

		private void ResetBulletThemeImage()
		{
			this.BulletThemeImage = null;
		}

		public override void ApplyTo(System.Windows.Forms.Control control)
		{
			base.ApplyTo(control);
			ParagraphLayoutPanel panel = control as ParagraphLayoutPanel;
			if (panel != null)
			{
				if (this.BulletThemeImage.HasValue)
				{
					panel.BulletImage = ThemeDataManager.Instance.GetThemeImage(this.BulletThemeImage.Value);
				}
				// Each key is translated in order, so keys {A, B} give a two-element Paragraphs
				// array; an empty or null key array leaves Paragraphs unchanged.
				if (ShouldSerializeParagraphStringKeys())
				{
					string[] paragraphs = new string[this.ParagraphStringKeys.Length];
					for(int i = 0; i < paragraphs.Length; ++i)
					{
						paragraphs[i] = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(this.ParagraphStringKeys[i]);
					}
					panel.Paragraphs = paragraphs;
				}
			}
		}

		public override void Filter(System.Windows.Forms.Control control, IDictionary properties)
		{
			base.Filter(control, properties);
			// These removals happen whatever the control type, whenever the matching setting is
			// set.
			if (this.BulletThemeImage.HasValue)
			{
				properties.Remove("BulletImage");
			}

			if (ShouldSerializeParagraphStringKeys())
			{
				properties.Remove("Paragraphs");
			}
		}

		public override bool ShouldSerializeTheme()
		{
			// True when any base setting, the bullet image, or at least one paragraph key is set.
			return base.ShouldSerializeTheme() || this.ShouldSerializeBulletThemeImage() || this.ShouldSerializeParagraphStringKeys();
		}
	}
}
