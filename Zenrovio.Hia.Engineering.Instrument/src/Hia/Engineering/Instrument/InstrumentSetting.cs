using System;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using System.Globalization;


namespace Zenrovio.Hia.Engineering.Instrument
{
	/// <summary>
	/// This class creates a new setting that wraps the access to the electrical model, wrapping a FirmwareSetting.
	/// Additionally, any code that processors model changed event args can raise them within this object and
	/// the EngineeringInstrument class will know which memory region was affected as well as the parameter being altered.
	/// </summary>
	public class InstrumentSetting : IParameterSetting
	{
		private EngineeringInstrument		m_Instrument;
		private IAcousticParameterTranslator _acousticParameterTranslator;
		private bool _isAcoustic;

		/// <summary>
		/// This member variable is being left here in the case this is ever properly implemented.  But currently -- January 2012 -- this member
		/// holds model revolution data ( and does not work.)
		/// </summary>
		private ParamIdentifier m_ParamIdentifier;
		private int m_Channel;
		private FirmwareSetting m_FirmwareSetting;

		/// <summary>
		/// Constructs an InsrumentSetting object with the given memory type, param id and channel
		/// </summary>
		/// <param name="instrument">Owning instrument</param>
		/// <param name="memoryType">Memory type</param>
		/// <param name="paramId">Param id</param>
		/// <param name="channel">Channel</param>
		public InstrumentSetting(EngineeringInstrument instrument, String memoryType, string paramId, int channel)
		{
			m_Instrument = instrument;
			// With no instrument or firmware the setting is left unbound, and most members will
			// then throw NullReferenceException.
			if ((this.m_Instrument != null) && (this.m_Instrument.Firmware != null))
			{
				this._acousticParameterTranslator = this.m_Instrument.AcousticParameterTranslator;
				ParamSpecification spec = new ParamSpecification(paramId, (uint)channel);
				// The indexer result is cast to FirmwareSetting, so a setting of another type in
				// the collection causes InvalidCastException.
				m_FirmwareSetting = (FirmwareSetting)this.m_Instrument.Firmware.GetSettingCollection(memoryType)[spec];

				this._isAcoustic = this._acousticParameterTranslator.IsAcoustic(this.m_FirmwareSetting.ParamIdentifier);
			}
		}

		/// <summary>
		/// Construction with a pre-existing IParameterSetting
		/// </summary>
		/// <param name="setting">the parameter setting</param>
		/// <param name="instrument">the instrument</param>
		public InstrumentSetting(EngineeringInstrument instrument, IParameterSetting setting)
		{
			m_Instrument = instrument;
			// An InstrumentSetting is unwrapped to its FirmwareSetting; any other type gives null
			// here, and the setting is then left unbound.
			m_FirmwareSetting = setting as FirmwareSetting;
			if ((m_FirmwareSetting == null) && (setting is InstrumentSetting))
			{
				m_FirmwareSetting = ((InstrumentSetting)setting).FirmwareSetting;
			}
			if ((this.m_Instrument != null) && (this.m_Instrument.Firmware != null))
			{
				this._acousticParameterTranslator = this.m_Instrument.AcousticParameterTranslator;
				this._isAcoustic = (this.m_FirmwareSetting != null) && this._acousticParameterTranslator.IsAcoustic(this.m_FirmwareSetting.ParamIdentifier);
			}
		}

		/// <summary>
		/// Constructs an InsrumentSetting object with the given memory type, param id and channel
		/// </summary>
		/// <param name="instrument">Owning instrument</param>
		/// <param name="memoryType">Memory type</param>
		/// <param name="paramId">Param id</param>
		/// <param name="channel">Channel</param>
		public InstrumentSetting(EngineeringInstrument instrument, MemoryTypeID memoryType, ParamIdentifier paramId, int channel)
		{
			// Only this constructor sets m_ParamIdentifier and m_Channel. It does not set the
			// acoustic translator or _isAcoustic.
			this.m_Instrument = instrument;
			this.m_ParamIdentifier = paramId;
			this.m_Channel = channel;

			if ((this.EngineeringInstrument != null) && (this.EngineeringInstrument.Firmware != null))
			{
				ParamSpecification spec = new ParamSpecification(this.m_ParamIdentifier, (uint)this.m_Channel);
				this.m_FirmwareSetting = (FirmwareSetting)this.EngineeringInstrument.Firmware.GetSettingCollection(memoryType)[spec];
			}
		}

		/// <summary>
		/// Return the owner of the setting object, an instrument
		/// </summary>
		public EngineeringInstrument EngineeringInstrument
		{
			get { return m_Instrument; }
		}

		/// <summary>
		/// This property returns the string description stored in the model.  This description will be consistent for all
		/// parameters across all models, i.e. When using a different model for a different hearing instrument model,
		/// the descriptions should not change.
		/// </summary>
		public string Description
		{
			get
			{
				return this.m_FirmwareSetting.Description;
			}
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// Text is Description, tab, ParamIdentifier(Channel), tab, Value. Reading Value goes
			// to the instrument and throws if there is none.
			sb.AppendFormat(CultureInfo.InvariantCulture, "{3}\t{0}({1})\t{2}\n", this.ParamIdentifier.ToString(), this.Channel, this.Value, this.Description);

			return sb.ToString();
		}

		/// <summary>
		/// The Memory Type
		/// </summary>
		public MemoryTypeID MemoryType
		{
			get
			{
				return m_FirmwareSetting.MemoryType;
			}
		}

		/// <summary>
		/// The Memory Name of the Memory Type
		/// </summary>
		public string MemoryName
		{
			get { return m_FirmwareSetting.MemoryName; }
		}

		/// <summary>
		/// The memory block definition from the electrical model
		/// </summary>
		public MemoryBlockDefinition MemoryBlockDefinition
		{
			get { return this.FirmwareSetting.MemoryBlockDefinition; }
			set { this.FirmwareSetting.MemoryBlockDefinition = value; }
		}

		/// <summary>
		/// The param definition from the electrical model
		/// </summary>
		public ParamDefinition ParamDefinition
		{
			get { return this.FirmwareSetting.ParamDefinition; }
			set { this.FirmwareSetting.ParamDefinition = value; }
		}

		/// <summary>
		/// The Param Identifier
		/// </summary>
		public ParamIdentifier ParamIdentifier
		{
			get { return this.m_FirmwareSetting.ParamIdentifier; }
		}

		/// <summary>
		/// The Parameter Name
		/// </summary>
		public string ParameterName
		{
			get { return this.m_FirmwareSetting.ParameterName; }
		}

		/// <summary>
		/// The Channel
		/// </summary>
		public int Channel
		{
			get { return this.m_FirmwareSetting.Channel; }
		}

		/// <summary>
		/// Default value defined by the electrical model
		/// </summary>
		public double Default
		{
			get
			{
				double value = 0;
				if (this.EngineeringInstrument != null)
				{
					value = this.EngineeringInstrument.GetDefaultParameterValue(this.FirmwareSetting);
				}
				else
				{
					throw new EngineeringException("Setting object has no EngineeringInstrument reference.");
				}
				return value;
			}
		}

		/// <summary>
		/// Value of the setting
		/// </summary>
		public double Value
		{
			get
			{
				double value = 0;
				if (this.EngineeringInstrument != null)
				{
					value = this.EngineeringInstrument.GetInstrumentParameter(this.FirmwareSetting);
				}
				else
				{
					throw new EngineeringException("Setting object has no EngineeringInstrument reference.");
				}
				return value;
			}
			set
			{
				if (this.EngineeringInstrument != null)
				{
					// Handlers of the changing event can cancel the write by setting
					// AbortAssignment; if it is cancelled the value is dropped without any error.
					bool abortAssignment = FireSettingChangingEvent(value);
					if (!(abortAssignment))
					{
						this.EngineeringInstrument.SetInstrumentParameter(this.FirmwareSetting, value);
					}
				}
				else
				{
					throw new EngineeringException("Setting object has no EngineeringInstrument reference.");
				}
			}
		}

		/// <summary>
		/// MaxValue limit from electrical model
		/// </summary>
		public double MaxValue
		{
			get
			{
				double value = 0;
				if (this.EngineeringInstrument != null)
				{
					value = this.EngineeringInstrument.GetInstrumentParameterMax(this.FirmwareSetting);
				}
				else
				{
					throw new EngineeringException("Setting object has no EngineeringInstrument reference.");
				}
				return value;
			}
		}

		/// <summary>
		/// MinValue limit from electrical model
		/// </summary>
		public double MinValue
		{
			get
			{
				double value = 0;
				if (this.EngineeringInstrument != null)
				{
					value = this.EngineeringInstrument.GetInstrumentParameterMin(this.FirmwareSetting);
				}
				else
				{
					throw new EngineeringException("Setting object has no EngineeringInstrument reference.");
				}
				return value;
			}
		}

		/// <summary>
		/// Returns the underlying FirmwareSetting
		/// </summary>
		public FirmwareSetting FirmwareSetting
		{
			get
			{
				return m_FirmwareSetting;
			}
		}

		public bool IsValueModified
		{
			get { return this.FirmwareSetting.IsValueModified; }
		}

		/// <summary>
		/// Verifies that the specified value is valid for the setting.
		/// Valid values are greater then or equal to the min specified in the model
		/// and less then or equal to the max specified in the model.
		/// </summary>
		/// <param name="newValue">New value of the setting</param>
		/// <returns>True if valid, false if invalid</returns>
		public bool IsValidValue(double newValue)
		{
			bool valid = false;

			// Both limits are inclusive. Each limit is fetched from the instrument on every call.
			if ((newValue >= MinValue) && (newValue <= MaxValue))
			{
				valid = true;
			}

			return valid;
		}

		/// <summary>
		/// Returns true if the parameter is read only.
		/// </summary>
		/// <returns>True if read only, false if locked.</returns>
		public bool IsReadOnly()
		{
			// Without an underlying setting the parameter counts as read-only.
			bool IsReadOnly = true;
			if (this.FirmwareSetting != null)
			{
				IsReadOnly = this.FirmwareSetting.IsReadOnly();
			}
			return IsReadOnly;
		}

		/// <summary>
		/// This method will assign the supplied value to the setting and will limit it to the max/min values
		/// for the given parameter.
		/// </summary>
		/// <param name="newValue">New value of the setting</param>
		/// <returns> Returns true if new value was outside the max/min limits, else returns false.</returns>
		public bool SetValueWithLimiting(double newValue)
		{
			// Values out of range are clamped to the nearest limit. For min 0 and max 10, 12
			// writes 10 and -3 writes 0, and both return true.
			bool exceedsMinMax = false;
			double temporaryvalue = newValue;

			if (!IsValidValue(newValue))
			{
				exceedsMinMax = true;
				if (newValue > MaxValue)
				{
					temporaryvalue = MaxValue;
				}
				else
				{
					temporaryvalue = MinValue;
				}
			}
			try
			{
				// OutOfBoundsException from the write is swallowed. The return value still reports
				// only whether clamping took place, not whether the write succeeded.
				this.Value = temporaryvalue;
			}
			catch (OutOfBoundsException)
			{
				//
				// Currently bypassing this Exception that is raised when the newValue is forced to Max/Min
				// by the min/max check above.  This check fails on this code path and raises an exception.
				//
				//  This operation should be absorbed here unless there is some code smell I missed that the
				//  caller needs to know about an exception condition.
				//


			}
			return exceedsMinMax;
		}

		///<summary>
		/// Fires the SettingChangingEvent
		///</summary>
		///<param name="NewValue">New value of the Parameter being assigned</param>
		private bool FireSettingChangingEvent(double NewValue)
		{
			bool AbortAssignment = false;

			if (this.SettingChangingEvent != null)
			{
				// The param identifier of the underlying setting is passed.
				SettingChanging_EventArgs e = new SettingChanging_EventArgs(this.ParamIdentifier, this.Channel, this.MemoryType, NewValue);
				this.SettingChangingEvent(this, e);
				AbortAssignment = e.AbortAssignment;
			}
			return AbortAssignment;
		}

		///<summary>
		/// Fires the SettingChangedEvent
		///</summary>
		///<param name="NewValue">New value of the Parameter</param>
		private void FireSettingChangedEvent(double NewValue)
		{
			if (this.SettingChangedEvent != null)
			{

				SettingChanged_EventArgs e = new SettingChanged_EventArgs(this.ParamIdentifier, this.Channel, this.MemoryType, NewValue);

				this.SettingChangedEvent(this, e);

			}
		}

		/// <summary>
		/// Setting Changing Event
		/// </summary>
		public event SettingChanging_EventHandler SettingChangingEvent;

		/// <summary>
		/// Setting Changed Event
		/// </summary>
		public event SettingChanged_EventHandler SettingChangedEvent;

		/// <summary>
		/// Forwards change notifications from the underlying setting so that subscribers see this
		/// wrapper as the sender.
		/// </summary>
		public void firmwaresetting_SettingChangedEvent(object sender, SettingChanged_EventArgs e)
		{
			FireSettingChangedEvent(e.NewValue);
		}

		public void firmwaresetting_SettingChangingEvent(object sender, SettingChanging_EventArgs e)
		{
			if (this.SettingChangingEvent != null)
			{
				// The forwarded changing event lets this wrapper's subscribers cancel an
				// assignment made on the underlying setting.
				e.AbortAssignment = FireSettingChangingEvent(e.NewValue);
			}
		}
	}

	/// <summary>
	/// This class is a wrapper around the Firmware's FirmwareSettingCollection class which is a collection of FirmwareSettings.
	/// This subclasses the FirmwareSettingCollection.
	/// </summary>
	public class InstrumentSettings : FirmwareSettingCollection
	{
		public InstrumentSettings()
			: base()
		{

		}

		/// <summary>
		/// Overridden so that the base collection creates InstrumentSettings instead of its own
		/// type when it makes new instances.
		/// </summary>
		public override IParameterSettings CreateInstance()
		{
			return new InstrumentSettings();
		}
	}
}
