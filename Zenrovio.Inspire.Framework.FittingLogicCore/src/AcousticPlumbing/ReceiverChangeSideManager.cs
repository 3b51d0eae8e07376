using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing
{
	/// <summary>
	/// Manages, for one side of the fitting, the current receiver type and matrix plus an optional
	/// pending change. CurrentMatrix is read from the bound instrument; the pending values live
	/// only here until applied.
	/// </summary>
	public class ReceiverChangeSideManager
	{
		#region Fields

		private bool _ReadOnly;
		private FittingInstrument _FittingInstrument = null;

		private Matrix _PendingChangeMatrix;
		private RICReceiverTypeEnum _PendingChangeReceiverType;
		private IAudiologyInstrument _AudiologyInstrument;
		private List<Matrix> _AvailableMatrices; //! Available matrices based on current selections
		private ResistiveIDReceiver _ResistiveIDReceiver;

		#endregion Fields

		#region Properties

		private FittingInstrument FittingInstrument
		{
			get
			{
				if (_FittingInstrument == null)
				{
					// The getter throws rather than returning null, so every member that goes
					// through it fails when the manager was built without an instrument.
					throw new ArgumentNullException("FittingInstrument is null");
				}

				return _FittingInstrument;
			}
		}

		public Side Side
		{
			// Reads the field directly, so this throws NullReferenceException rather than
			// ArgumentNullException when no instrument was given.
			get { return _FittingInstrument.Side; }
		}

		public bool SupportsCustomHRReceiver
		{
			get
			{
				bool hr_r01Supported = false;

				if (IsARic)
				{
					hr_r01Supported =
						this._AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.
							IsHealthSensorCapableProductFamily();
				}

				return hr_r01Supported;
			}
		}

		public bool IsARic
		{
			get
			{
				return _AudiologyInstrument != null &&
					   _AudiologyInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC;
			}
		}

		/// <summary>
		/// A live fitting and supports receiver change.
		/// </summary>
		public bool LiveAndSupportsReceiverChange
		{
			get { return this.IsLiveFitting && this.SupportsReceiverChange; }
		}

		public bool IsLiveFitting
		{
			get { return this.FittingInstrument.Source == FittingInstrumentSource.Live; }
		}

		public bool SupportsReceiverChange
		{
			get
			{
				return this._AudiologyInstrument != null &&
						this._AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverChange);
			}
		}

		public bool IsPendingResistiveIDChange
		{
			get
			{
				return this.ResistiveIDReceiver != null &&
					   this.ResistiveIDReceiver.ReceiverType != RICReceiverTypeEnum.None;
			}
		}

		public Matrix CurrentMatrix
		{
			get
			{
				return _AudiologyInstrument == null
						   ? null
						   : this._AudiologyInstrument.Definition.AudiologyInstrumentConfig.Matrix;
			}
		}

		/// <summary>
		/// The Target Matrix. Null if there is no pending change.
		/// </summary>
		public Matrix PendingChangeMatrix
		{
			get { return _PendingChangeMatrix; }
		}

		public RICReceiverTypeEnum CurrentReceiverType { get; private set; }

		public RICReceiverTypeEnum PendingChangeReceiverType
		{
			get { return this._PendingChangeReceiverType; }

			private set
			{
				this._PendingChangeReceiverType = value;
			}
		}

		/// <summary>
		/// This matrix should be used for display purposes...
		/// it could be the current matrix (if there is no pending change)
		/// or it could be the pending change matrix.
		/// </summary>
		public Matrix DisplayMatrix
		{
			get { return this.PendingChangeMatrix ?? this.CurrentMatrix; }
		}

		/// <summary>
		/// This type should be used for display purposes...
		/// it could be the current type (if there is no pending change)
		/// or it could be the pending type.
		/// </summary>
		public RICReceiverTypeEnum DisplayReceiverType
		{
			// None in the pending slot means no pending type change, so the current type is shown
			// instead.
			get { return this.PendingChangeReceiverType == RICReceiverTypeEnum.None ? this.CurrentReceiverType : this.PendingChangeReceiverType; }
		}

		public ResistiveIDReceiver ResistiveIDReceiver
		{
			get { return _ResistiveIDReceiver; }

			set
			{
				_ResistiveIDReceiver = value;
			}
		}

		/// <summary>
		/// True when polling has begun for readings from the device.
		/// </summary>
		public bool RIDPollingHasBegun { get; private set; }

		/// <summary>
		/// Called by the UI when its polling loop as started polling. Fires out an event indicating it already happened.
		/// </summary>
		public void OnRIDPollingHasOccurred()
		{
			if (!this.RIDPollingHasBegun)
			{
				// Tracked only on the first call; later calls still raise RIDPollingHasOccurred
				// but record nothing.
				DataTracking.TrackData.TrackRIDState(this.ResistiveIDReceiver != null, this.FittingInstrument.Side.ToString(), true);
			}

			this.RIDPollingHasBegun = true;
			this.RIDPollingHasOccurred?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler RIDPollingHasOccurred;
		#endregion Properties

		/// <summary>
		/// List of matrices which match the current selected receiver type and gain ladder which are available
		/// based on the catalog which is currently active.
		/// </summary>
		public List<Matrix> AvailableMatrices
		{
			get { return _AvailableMatrices; }
		}

		public bool IsConnected
		{
			get
			{
				return FittingInstrument.CanCommunicateWithLiveInstrument;
			}
		}

		#region Constructors

		/// <summary>
		/// FittingInstrumentSide object which represents the FittingInstrument Side, built by GlobalCache
		/// </summary>
		/// <param name="fittingInstrument">FittingInstrument, containing references to the audiology
		/// and firmware instrument objects representing this side of the current patient</param>
		internal ReceiverChangeSideManager(FittingInstrument fittingInstrument) : this(fittingInstrument, false)
		{
		}

		/// <summary>
		/// FittingInstrumentSide object which represents the FittingInstrument Side, built by GlobalCache
		/// </summary>
		/// <param name="fittingInstrument">FittingInstrument, containing references to the audiology
		/// and firmware instrument objects representing this side of the current patient</param>
		private ReceiverChangeSideManager(FittingInstrument fittingInstrument, bool readOnly)
		{
			this._FittingInstrument = fittingInstrument;
			this._ReadOnly = readOnly;
			this._AvailableMatrices = new List<Matrix>();
		}

		#endregion Constructors

		#region Methods

		public void BindToInstrument(IAudiologyInstrument ai)
		{
			this._AudiologyInstrument = ai;

			if (ai != null)
			{
				// Rebinding drops any pending change, so the new instrument starts with pending
				// equal to current.
				this._PendingChangeMatrix = null;
				this._PendingChangeReceiverType = RICReceiverTypeEnum.None;
				this.CurrentReceiverType = ai.GetReceiverTypeForAcousticOptions();

				RefreshAvailableMatrices(ai, this.CurrentReceiverType);

				// Each bind with a non-null instrument adds the handler again, so binding twice
				// without unbinding in between makes it run twice per event.
				this.FittingInstrument.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
				ResistiveIDReceiverInfoChanged();
			}
			else
			{
				this.FittingInstrument.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
				this.CurrentReceiverType = RICReceiverTypeEnum.None;
				this._AvailableMatrices.Clear();
			}
		}

		public void CancelPendingChanges()
		{
			// While a receiver read from the device is present, the pending change comes from the
			// device and cannot be cancelled here.
			if (this.ResistiveIDReceiver != null)
			{
				return;
			}

			Matrix oldMatrix = PendingChangeMatrix;
			RICReceiverTypeEnum oldRicRcvrType = PendingChangeReceiverType;

			this._PendingChangeMatrix = null;
			this.PendingChangeReceiverType = RICReceiverTypeEnum.None;

			// PendingChangeReceiverType is already None here, so this refreshes whenever the
			// current type is not None.
			if (this.PendingChangeReceiverType != this.CurrentReceiverType)
			{
				RefreshAvailableMatrices(this._AudiologyInstrument, this.CurrentReceiverType);
			}

			OnPendingReceiverChanged(oldMatrix, oldRicRcvrType, PendingChangeMatrix, PendingChangeReceiverType);
		}

		public void ChangeReceiverType(RICReceiverTypeEnum changeReceiver)
		{
			this.ChangeReceiver(changeReceiver);
		}

		//! Function to handle receiver changed event
		public void ChangeReceiver(RICReceiverTypeEnum receiver, Matrix changeMatrix = null)
		{
			// HearingReceiver is ignored unless the instrument is a RIC with health-sensor
			// support.
			if (!this.SupportsCustomHRReceiver && receiver == RICReceiverTypeEnum.HearingReceiver)
			{
				return;
			}

			Matrix oldMatrix = PendingChangeMatrix;
			RICReceiverTypeEnum oldRicRcvrType = PendingChangeReceiverType;

			//If the Receiver type chosen is None then the displayed receiver type is used
			RICReceiverTypeEnum targetReceiverTypeProvided = receiver == RICReceiverTypeEnum.None ? DisplayReceiverType : receiver;

			// Case 1: the type shown is already the pending type, so only the matrix changes and
			// the pending type stays. Case 2: going back to the current type clears the pending
			// type. Case 3: a new pending type.
			if (targetReceiverTypeProvided == this.DisplayReceiverType &&
				targetReceiverTypeProvided != this.CurrentReceiverType)
			{
				// Without this branch, a matrix-only change while a type change is pending would
				// fall through and reset the pending type.
				_PendingChangeMatrix = ChangeMatrix(targetReceiverTypeProvided, changeMatrix);
			}
			else if (targetReceiverTypeProvided == this.CurrentReceiverType)
			{
				PendingChangeReceiverType = RICReceiverTypeEnum.None;
				Matrix matrixToSet = ChangeMatrix(targetReceiverTypeProvided, changeMatrix);
				//Has to set null for IsDirty check, otherwise identical matrices will cause receiverTab IsDirty every ticking. Transaction prohibited on patient information tab
				_PendingChangeMatrix = matrixToSet == this.CurrentMatrix ? null : matrixToSet;
			}
			else
			{
				PendingChangeReceiverType = targetReceiverTypeProvided;
				_PendingChangeMatrix = this.ChangeMatrix(PendingChangeReceiverType, changeMatrix);
			}

			OnPendingReceiverChanged(oldMatrix, oldRicRcvrType, PendingChangeMatrix, PendingChangeReceiverType);
		}

		//! Function to fire resistive ID events when the manager is constructed and therefore the UI already exists and isn't
		// receiving this information in the normal manner. i.e., the FittingInstrument_SameInstrumentConnectedChanged has
		// already occurred and thee events already fire before the UI is created.
		internal void FireRIDEvents()
		{
			if (this.ResistiveIDReceiver != null)
			{
				this.ResistiveIDReceiverInfoChanged();
			}
		}


		//! Function to get matrix based on a given receiver type
		public Matrix ChangeMatrix(RICReceiverTypeEnum receiverType, Matrix targetMatrix = null)
		{
			// Rebuilds AvailableMatrices for receiverType and raises AvailableMatricesChanged as a
			// side effect, even when the caller only asks for a matrix.
			RefreshAvailableMatrices(this._AudiologyInstrument, receiverType);

			// A requested matrix is used only if the catalog offers it for this type; otherwise
			// the nearest match to the shown matrix is picked.
			if (targetMatrix != null && AvailableMatrices.Contains(targetMatrix))
			{
				return targetMatrix;
			}

			Matrix matrixToSet;

			// DisplayMatrix is read after the refresh. It can be the pending matrix, so successive
			// changes track the last choice rather than the installed one.
			if (DisplayMatrix != null)
			{
				// First look for exact match 
				IEnumerable<Matrix> validMatrices =
					_AvailableMatrices.Where(matrix => matrix.Gain == DisplayMatrix.Gain && matrix.Output == DisplayMatrix.Output);

				if (validMatrices.Any())
				{
					matrixToSet = validMatrices.First();
				}
				else
				{
					// closest matrix to current matrix gain 
					matrixToSet = _AvailableMatrices.OrderBy(matrix => Math.Abs(matrix.Gain - DisplayMatrix.Gain)).FirstOrDefault();
				}
			}
			else
			{
				// arbitrary matrix 
				matrixToSet = _AvailableMatrices.FirstOrDefault();
			}

			return matrixToSet;
		}

		public void ChangeMatrix(Matrix changeMatrix)
		{
			// Keeps the type that is shown and changes only the matrix.
			this.ChangeReceiver(this.DisplayReceiverType, changeMatrix);
		}

		public void ResistiveIDReceiverInfoChanged()
		{
			if (this.ResistiveIDReceiver != null)
			{
				// A device-read receiver type of None falls back to the displayed type inside
				// ChangeReceiver.
				ChangeReceiver(this.ResistiveIDReceiver.ReceiverType, this.ResistiveIDReceiver.Matrix);
			}
			OnResistiveIDStateChange();
		}

		public void ResistiveIDInfoSuccessfullyRead()
		{
			OnResistiveIDInfoSuccessfullyRead();
		}

		public void ClearSettingsForChangeOfReceivers()
		{
			// The device change, measured real-ear data and undo history are cleared only when the
			// live instrument is reachable; the refresh event is raised either way.
			if (FittingInstrument.CanCommunicateWithLiveInstrument)
			{
				_FittingInstrument.SideCommServices.GetInterface<IFittingInstrumentAcousticPlumbingChangeServices>().ChangeAcousticPlumbing();
				_FittingInstrument.ModelAndTargetParameters.ClearMeasuredRealEarData();
				GlobalFittingData.Instance.UndoMgr.ClearStacks();
			}

			SelfDiagnosisDataNeedsRefresh?.Invoke(this, EventArgs.Empty);
		}

		public void SetToRecommendedReceiverType()
		{
			// Skipped when a device-read receiver exists, so a recommendation never overrides what
			// the device reported.
			if (this.LiveAndSupportsReceiverChange && this.ResistiveIDReceiver == null)
			{
				var acousticOption = this._AudiologyInstrument.Model.RecommendedAcousticOption;
				if (acousticOption.RICReceiverType.IsRecommended)
				{
					this.ChangeReceiverType(this._AudiologyInstrument.Model.RecommendedAcousticOption.RICReceiverType.Value);
				}
			}
		}

		/// <summary>
		/// Refreshes the available matrices based on the catalog selected and matching receiver type
		/// </summary>
		private void RefreshAvailableMatrices(IAudiologyInstrument ai, RICReceiverTypeEnum currentReceiverType)
		{
			// HearingReceiver shares the OpenMed matrix set, so its matrices are looked up as
			// OpenMed.
			if (currentReceiverType == RICReceiverTypeEnum.HearingReceiver)
			{
				currentReceiverType = RICReceiverTypeEnum.OpenMed;
			}

			_AvailableMatrices.Clear();

			var matrices =
				AudiologyInstrumentBuilder.GetAvailableRICMatrices(ai.Definition.AudiologyInstrumentConfig.ProductFamily,
					ai.Definition.AudiologyInstrumentConfig.Style,
					(CircuitFeaturePackageID)ai.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID,
					UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience),
					this.DisplayMatrix, currentReceiverType, (int)ai.Definition.Catalog);

			foreach (KeyValuePair<RICReceiverMatrix, bool> kvp in matrices)
			{
				// Each catalog entry carries an accept flag; rejected entries are skipped rather
				// than removed.
				if (kvp.Value == false) // This matrix is rejected; don't include it in the list of available matrices.
				{
					continue;
				}

				RICReceiverMatrix matrix = kvp.Key;
				// Entries for other receiver types are dropped, so the list holds only matrices
				// for the requested type.
				if (matrix.RICRcvrType != currentReceiverType)
				{
					continue;
				}
				_AvailableMatrices.Add(new Matrix(matrix.Output, matrix.Gain));
			}

			OnAvailableMatricesChanged();
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			// Only re-raises the state event; it does not reapply the receiver read from the
			// device.
			if (this.ResistiveIDReceiver != null)
			{
				OnResistiveIDStateChange();
			}
		}

		public event EventHandler SelfDiagnosisDataNeedsRefresh;
		/// <summary>
		/// Triggers any time the receiver or matrix pending change changes
		/// </summary>
		public event EventHandler<ReceiverChangeEventArgs> PendingReceiverChanged;

		/// <summary>
		/// Triggers if the list of available matrices changed
		/// </summary>
		public event EventHandler AvailableMatricesChanged;


		/// <summary>
		/// Triggers when an instrument with Resistive ID is inserted or another action causes the resistive ID to be read
		/// and enabled/disable change functionality (possibly prompt with itemized confirm
		/// </summary>
		public event EventHandler ResistiveIDStateChange;

		/// <summary>
		/// Triggers after a polling of the Resistive ID has been successfully read after a change of state
		/// </summary>
		public event EventHandler ResistiveIDInfoRead;

		private void OnPendingReceiverChanged(Matrix oldMatrix, RICReceiverTypeEnum oldReceiverType, Matrix newMatrix, RICReceiverTypeEnum newReceiverType)
		{
			if (PendingReceiverChanged != null)
			{
				PendingReceiverChanged(this, new ReceiverChangeEventArgs(oldMatrix, oldReceiverType, newMatrix, newReceiverType));
			}
		}

		private void OnAvailableMatricesChanged()
		{
			if (AvailableMatricesChanged != null)
			{
				AvailableMatricesChanged(this, new EventArgs());
			}
		}

		private void OnResistiveIDStateChange()
		{
			ResistiveIDStateChange?.Invoke(this, new EventArgs());
		}

		private void OnResistiveIDInfoSuccessfullyRead()
		{
			ResistiveIDInfoRead?.Invoke(this, new EventArgs());
		}

		#endregion Methods
	}
}
