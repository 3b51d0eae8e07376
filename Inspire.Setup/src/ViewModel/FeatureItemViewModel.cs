/*
 * Wraps one feature XML element for the options tree, deriving its label, sizes, tooltip and
 * enabled or visible state from attributes. Its checked state is stored in the element's Required
 * attribute. The constructor assigns element, parent and application before Init, because Init
 * sets IsChecked, whose setter calls the application and the parent. Unchecking cascades down
 * through the children. Checking calls CheckCheck on the parent, which stays checked while it or
 * any child is checked and repeats upward. Every check change calls _app.CheckInstallLocation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;
using Inspire.InstallProcess;
using Inspire.Setup.Translation;

namespace Inspire.Setup.ViewModel
{
	public class FeatureItemViewModel : INotifyPropertyChanged
	{
		private XElement _element;

		private List<FeatureItemViewModel> _childFeatureList;

		private FeatureItemViewModel _parent;

		private Applications _app;

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		public FeatureItemViewModel(XElement element, FeatureItemViewModel parent, Applications app)
		{
			this._element = element;
			this._parent = parent;
			this._childFeatureList = new List<FeatureItemViewModel>();
			this._app = app;
			this.Init();
		}

		/// <summary>
		/// Previously installed items are checked if they are new since the prior version, else
		/// they follow Installed. Required items are left as stored. A default with a Local value
		/// follows Installed on an upgrade, or on a fresh install is checked when the culture's
		/// IETF tag contains Local, e.g. "de" matches "de-DE". Other defaults follow Installed on
		/// an upgrade and are checked on a fresh install. Non-defaults are checked if new, else
		/// they follow Installed; a non-default with Local is not set at all.
		/// </summary>
		private void Init()
		{
			bool required = this.GetBoolAttribute("Required");
			bool inspireInstalled = this.IsInspireInstalled();
			bool installed = this.GetBoolAttribute("Installed");
			bool isDefault = this.GetBoolAttribute("Default");
			bool previouslyInstalled = this.GetBoolAttribute("PreviouslyInstalled");
			string localTag = this.GetStringAttribute("Local");
			this.GetStringAttribute("Name");
			if (!previouslyInstalled)
			{
				if (!required)
				{
					if (!string.IsNullOrEmpty(localTag))
					{
						if (isDefault)
						{
							if (inspireInstalled)
							{
								this.IsChecked = installed;
							}
							else
							{
								this.IsChecked = CultureInfo.CurrentCulture.IetfLanguageTag.Contains(localTag);
							}
						}
					}
					else if (isDefault)
					{
						if (inspireInstalled)
						{
							this.IsChecked = installed;
						}
						else
						{
							this.IsChecked = true;
						}
					}
					else if (this.CheckNewFeature())
					{
						this.IsChecked = true;
					}
					else
					{
						this.IsChecked = installed;
					}
				}
			}
			else if (this.CheckNewFeature())
			{
				this.IsChecked = true;
			}
			else
			{
				this.IsChecked = installed;
			}
		}

		/// <summary>
		/// True only when a prior version is known and StartOptionalFeature is later than it:
		/// previous 5.1 against 5.2 gives true, 5.2 against 5.2 gives false. A malformed attribute
		/// makes new Version throw.
		/// </summary>
		private bool CheckNewFeature()
		{
			string startOptionalFeature = this.GetStringAttribute("StartOptionalFeature");
			bool result = false;
			if (null != ProgramArgumentMode.Instance.PreviousVersion && !string.IsNullOrEmpty(startOptionalFeature))
			{
				Version startVersion = new Version(startOptionalFeature);
				if (ProgramArgumentMode.Instance.PreviousVersion.CompareTo(startVersion) < 0)
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// The ALLOPTIONS command-line switch enables features marked AllOptions; otherwise
		/// OptionEnabled decides. Opacity and IsVisable follow the same rule, giving 0.5 and
		/// Collapsed when disabled.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return (this.GetBoolAttribute("AllOptions") && this.AllOptionArgument()) || this.GetBoolAttribute("OptionEnabled");
			}
			set
			{
			}
		}

		public double Opacity
		{
			get
			{
				if (this.GetBoolAttribute("AllOptions") && this.AllOptionArgument())
				{
					return 1.0;
				}
				if (!this.GetBoolAttribute("OptionEnabled"))
				{
					return 0.5;
				}
				return 1.0;
			}
			set
			{
			}
		}

		public string IsVisable
		{
			get
			{
				if (this.GetBoolAttribute("AllOptions") && this.AllOptionArgument())
				{
					return "Visible";
				}
				if (!this.GetBoolAttribute("OptionEnabled"))
				{
					return "Collapsed";
				}
				return "Visible";
			}
			set
			{
			}
		}

		private bool AllOptionArgument()
		{
			return ProgramArgumentMode.Instance.CheckCommandLine("ALLOPTIONS");
		}

		private bool IsInspireInstalled()
		{
			return null != ProgramArgumentMode.Instance.PreviousVersion;
		}

		/// <summary>
		/// The Required attribute doubles as the checked flag, so required items read as checked
		/// until a write replaces it.
		/// </summary>
		public bool IsChecked
		{
			get
			{
				return this.GetBoolAttribute("Required");
			}
			set
			{
				this.SetIsCheck = value;
				this._app.CheckInstallLocation();
				// Only unchecking cascades, recursively clearing every descendant; checking a
				// parent leaves its children as they are.
				foreach (FeatureItemViewModel featureItemViewModel in this._childFeatureList)
				{
					if (!value)
					{
						featureItemViewModel.IsChecked = value;
					}
				}
				// Checking bubbles upward so that every ancestor ends up checked.
				if (this._parent != null && value)
				{
					this._parent.CheckCheck();
				}
				this.NotifyPropertyChanged("IsChecked");
			}
		}

		/// <summary>
		/// A missing Size attribute makes Attribute return null and the dereference throw; that
		/// exception is swallowed, giving 0. A non-numeric value still throws from Convert.ToInt32.
		/// </summary>
		public int Size
		{
			get
			{
				string value = string.Empty;
				int result = 0;
				try
				{
					value = this._element.Attribute("Size").Value;
				}
				catch
				{
				}
				if (!string.IsNullOrEmpty(value))
				{
					result = Convert.ToInt32(value, CultureInfo.InvariantCulture);
				}
				return result;
			}
			private set
			{
			}
		}

		public string Name
		{
			get
			{
				// With a CATID, its translation is used, or "z_" plus Name when the translation is
				// empty. Without one, the result is "z_" plus Name, or UNKNOWN when Name is absent
				// too.
				string catalogId = (this._element.Attribute("CATID") == null) ? string.Empty : this._element.Attribute("CATID").Value;
				if (!string.IsNullOrEmpty(catalogId))
				{
					string translatedName = UITranslator.GetString(catalogId);
					if (string.IsNullOrEmpty(translatedName))
					{
						translatedName = "z_" + this._element.Attribute("Name").Value;
					}
					return translatedName;
				}
				if (this._element.Attribute("Name") != null)
				{
					return "z_" + this._element.Attribute("Name").Value;
				}
				return "UNKNOWN";
			}
			set
			{
			}
		}

		public string ToolTip
		{
			get
			{
				// The explicit string conversion yields null for a missing attribute, which gives
				// an empty tooltip. Otherwise the size line and the total-required line are joined
				// by a newline.
				string sizeText = (string)this._element.Attribute("Size");
				string totalRequiredText = string.Empty;
				if (!string.IsNullOrEmpty(sizeText))
				{
					sizeText = string.Format(CultureInfo.InvariantCulture, UITranslator.GetString("RequiresMB"), (string)this._element.Attribute("Size"));
					totalRequiredText = "\n" + string.Format(CultureInfo.InvariantCulture, UITranslator.GetString("TotalRequired"), this._app.TotalInstallSize);
				}
				return sizeText + totalRequiredText;
			}
			set
			{
			}
		}

		public List<FeatureItemViewModel> FeatureList
		{
			get
			{
				return this._childFeatureList;
			}
			set
			{
			}
		}

		/// <summary>
		/// Write-only; it stores value.ToString(), "True" or "False", which GetBoolAttribute reads
		/// back case-insensitively. The attribute is added when absent.
		/// </summary>
		private bool SetIsCheck
		{
			set
			{
				XAttribute requiredAttribute = this._element.Attribute("Required");
				if (requiredAttribute == null)
				{
					this._element.Add(new XAttribute("Required", value.ToString()));
					return;
				}
				requiredAttribute.Value = value.ToString();
			}
		}

		/// <summary>
		/// The item stays checked if it already was or if any child is checked; for example, an
		/// unchecked parent with one checked child becomes checked. Bubbling stops when the result
		/// is unchecked.
		/// </summary>
		private void CheckCheck()
		{
			bool staysChecked = this.IsChecked;
			foreach (FeatureItemViewModel featureItemViewModel in this._childFeatureList)
			{
				if (featureItemViewModel.IsChecked)
				{
					staysChecked = true;
					break;
				}
			}
			this.SetIsCheck = staysChecked;
			this._app.CheckInstallLocation();
			if (this._parent != null && staysChecked)
			{
				this._parent.CheckCheck();
			}
			this.NotifyPropertyChanged("IsChecked");
		}

		/// <summary>
		/// Only a case-insensitive "true" counts; a missing attribute or any other text reads as
		/// false.
		/// </summary>
		private bool GetBoolAttribute(string attributeName)
		{
			return this._element.Attribute(attributeName) != null && this._element.Attribute(attributeName).Value.Equals("true", StringComparison.CurrentCultureIgnoreCase);
		}

		private string GetStringAttribute(string attributeName)
		{
			if (this._element.Attribute(attributeName) != null)
			{
				return this._element.Attribute(attributeName).Value;
			}
			return string.Empty;
		}

		internal bool HasChildren()
		{
			return this._childFeatureList.Count > 0;
		}

		/// <summary>
		/// Reads ExecSizeKb, separate from the Size attribute, and returns 0 when it is absent.
		/// </summary>
		internal int GetSize()
		{
			string stringAttribute = this.GetStringAttribute("ExecSizeKb");
			if (!(stringAttribute == string.Empty))
			{
				return Convert.ToInt32(stringAttribute, CultureInfo.InvariantCulture);
			}
			return 0;
		}
	}
}
