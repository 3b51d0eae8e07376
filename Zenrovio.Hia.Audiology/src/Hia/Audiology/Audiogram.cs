using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology
{
	/// <summary>
	/// This object holds all curves for the audiogram for both the left
	/// and right ears.
	/// </summary>
	/// <remarks>Each curve stores the hearing threshold levels at various frequencies.
	/// These values need to be subtracted from a reference sound pressure level at each frequency
	/// to determine the actual SPL.</remarks>
	public class Audiogram
	{
		/// <summary>
		/// This value sets the highest possible hearing level value of a point on the audiogram {dB}.
		/// </summary>
		public const int MAX_AUDIOGRAM_LEVEL_VALUE = 130;

		/// <summary>
		/// This value sets the lowest possible hearing level value of a point on the audiogram {dB}.
		/// </summary>
		public const int MIN_AUDIOGRAM_LEVEL_VALUE = -10;

		/// <summary>
		/// This value indicates that the test point is marked as "No Response".
		/// </summary>
		public const int NoResponsePointValue = 125;

		/// <summary>
		/// This value represents a response beyond the manufacturer's measurement
		/// limits. "Beyond" that value should imply that deafness is a degree that exceeds
		/// any amplification limit of FAST's available model devices.
		/// When any ATL point equals or exceeds this value on the audiogram then the fitting software
		/// should recognize this as a "No Response" point. 
		/// </summary>
		public const int DEAFNESS_VALUE = 120;

		/// <summary>
		/// This value indicates the current serialization version.
		/// </summary>
		private const int SERIALIZATION_VERSION = 1;

		/// <summary>
		/// A handle on the "Air Threshold Level" for right.
		/// </summary>
		private AudiogramCurve m_ATLCurve_Right;

		/// <summary>
		/// A handle on the "Air Threshold Level" for left.
		/// </summary>
		private AudiogramCurve m_ATLCurve_Left;

		/// <summary>
		/// A handle on the "Uncomfortable Loudness Level" for right.
		/// </summary>
		private AudiogramCurve m_UCLCurve_Right;

		/// <summary>
		/// A handle on the "Uncomfortable Loudness Level" for left.
		/// </summary>
		private AudiogramCurve m_UCLCurve_Left;

		/// <summary>
		/// A handle on the "In-Situ Uncomfortable Loudness Level" for right.
		/// </summary>
		private AudiogramCurve m_InSituUCLCurve_Right;

		/// <summary>
		/// A handle on the "In-Situ Uncomfortable Loudness Level" for left.
		/// </summary>
		private AudiogramCurve m_InSituUCLCurve_Left;

		/// <summary>
		/// A handle on the "Bone Threshold Curve" for right.
		/// </summary>
		private AudiogramCurve m_BoneThresholdCurve_Right;

		/// <summary>
		/// A handle on the "Bone Threshold Curve" for left.
		/// </summary>
		private AudiogramCurve m_BoneThresholdCurve_Left;

		const int Low_Limit = 5;
		const int Mid_Limit = 5;
		const int High_Limit = 5;

		public static double LowFreqDiff { get; private set; }
		public static double MidFreqDiff { get; private set; }
		public static double HighFreqDiff { get; private set; }
		
		/// <summary>
		/// Audiometric frequencies in ascending order; index lookups and interpolation both depend
		/// on this order.
		/// </summary>
		public static readonly int[] FREQUENCIES = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

		/// <summary>
		/// Creates a new Audiogram object.
		/// </summary>
		public Audiogram()
		{
			m_ATLCurve_Right = new AudiogramCurve();
			m_ATLCurve_Left = new AudiogramCurve();
			m_UCLCurve_Right = new AudiogramCurve();
			m_UCLCurve_Left = new AudiogramCurve();
			m_InSituUCLCurve_Right = new AudiogramCurve();
			m_InSituUCLCurve_Left = new AudiogramCurve();
			m_BoneThresholdCurve_Right = new AudiogramCurve();
			m_BoneThresholdCurve_Left = new AudiogramCurve();
		}


		/// <summary>
		/// Sets the ATL or Bone curve for the specified side based on the fitting formula.
		/// </summary>
		/// <param name="side">The side.</param>
		/// <param name="curve">The curve.</param>
		/// <param name="fittingFormula">The fitting formula.</param>
		/// <exception cref="ArgumentNullException">curve</exception>
		public void SetATLOrBoneThresholdCurve(Side side, AudiogramCurve curve, FittingFormula fittingFormula)
		{
			if (curve == null)
			{
				throw new ArgumentNullException("curve");
			}

			// The formula decides which curve is written: bone conduction formulas replace the
			// bone curve and leave the air curve untouched.
			if (fittingFormula.UsesBoneConductionAudiogramPoints())
			{
				SetBoneThresholdCurve(side, curve);
			}
			else
			{
				SetATLCurve(side, curve);
			}
		}

		/// <summary>
		/// Gets the ATL or Bone Threshold curve for the specified side based on the fitting formula.
		/// </summary>
		/// <param name="side">The side.</param>
		/// <param name="fittingFormula">The fitting formula.</param>
		/// <returns></returns>
		public AudiogramCurve GetATLOrBoneThresholdCurve(Side side, FittingFormula fittingFormula)
		{
			if (fittingFormula.UsesBoneConductionAudiogramPoints())
			{
				return GetBoneThresholdCurve(side);
			}

			return GetATLCurve(side);
		}

		/// <summary>
		/// This method returns the requested Audiogram curve for the requested side of the head.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <returns>The requested curve, a one to one reference.</returns>
		public AudiogramCurve GetATLCurve(Side side)
		{
			if (side == Side.Right)
			{
				return m_ATLCurve_Right;
			}
			if (side == Side.Left)
			{
				return m_ATLCurve_Left;
			}

			throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
		}

		/// <summary>
		/// This method returns the requested Audiogram curve for the requested side of the head.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <returns>The requested curve, a one to one reference.</returns>
		public AudiogramCurve GetUCLCurve(Side side)
		{
			if (side == Side.Right)
			{
				return m_UCLCurve_Right;
			}
			if (side == Side.Left)
			{
				return m_UCLCurve_Left;
			}

			throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
		}

		/// <summary>
		/// This method returns the requested Audiogram curve for the requested side of the head.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <returns>The requested curve, a one to one reference.</returns>
		public AudiogramCurve GetInSituUCLCurve(Side side)
		{
			if (side == Side.Right)
			{
				return m_InSituUCLCurve_Right;
			}
			if (side == Side.Left)
			{
				return m_InSituUCLCurve_Left;
			}

			throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
		}


		/// <summary>
		/// This method returns bone concuction curves.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <returns>The requested curve, a one to one reference.</returns>
		public AudiogramCurve GetBoneThresholdCurve(Side side)
		{
			if (side == Side.Right)
			{
				return m_BoneThresholdCurve_Right;
			}
			if (side == Side.Left)
			{
				return m_BoneThresholdCurve_Left;
			}

			throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
		}


		/// <summary>
		/// This method sets the curve called <code>ATLCurve</code>
		/// The curves are marked as Input /> in the Audiogram itself.
		/// This curve holds threshold points which may contain "No Response" points.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <param name="ATLCurve">AudiogramCurve - The new curve that will be assigned to the state.</param>
		public void SetATLCurve(Side side, AudiogramCurve ATLCurve)
		{
			if (ATLCurve == null)
			{
				throw new ArgumentNullException("ATLCurve");
			}

			// The passed curve is clamped in place and stored by reference, so the caller's curve
			// is changed and later edits through it show up in the Audiogram.
			LimitThresholdInput(ATLCurve);
			if (side == Side.Right)
			{
				m_ATLCurve_Right = ATLCurve;
			}
			else if (side == Side.Left)
			{
				m_ATLCurve_Left = ATLCurve;
			}
			else
			{
				throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
			}
		}

		/// <summary>
		/// This method sets the curve called <code>UCLCurve</code>
		/// The curves are marked as Input /> in the Audiogram itself.
		/// This curve holds threshold points which may contain "No Response" points.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <param name="UCLCurve">AudiogramCurve - The new curve that will be assigned to the state.</param>
		public void SetUCLCurve(Side side, AudiogramCurve UCLCurve)
		{
			if (UCLCurve == null)
			{
				throw new ArgumentNullException("UCLCurve");
			}

			LimitThresholdInput(UCLCurve);
			if (side == Side.Right)
			{
				m_UCLCurve_Right = UCLCurve;
			}
			else if (side == Side.Left)
			{
				m_UCLCurve_Left = UCLCurve;
			}
			else
			{
				throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
			}
		}

		/// <summary>
		/// This method sets the curve called <code>InSituUCLCurve</code>
		/// The curves are marked as Input /> in the Audiogram itself.
		/// This curve holds threshold points which may contain "No Response" points.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <param name="InSituUCLCurve">AudiogramCurve - The new curve that will be assigned to the state.</param>
		public void SetInSituUCLCurve(Side side, AudiogramCurve InSituUCLCurve)
		{
			if (InSituUCLCurve == null)
			{
				throw new ArgumentNullException("InSituUCLCurve");
			}

			LimitThresholdInput(InSituUCLCurve);
			if (side == Side.Right)
			{
				m_InSituUCLCurve_Right = InSituUCLCurve;
			}
			else if (side == Side.Left)
			{
				m_InSituUCLCurve_Left = InSituUCLCurve;
			}
			else
			{
				throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
			}
		}

		/// <summary>
		/// This method sets the curve called <code>BoneThresholdCurve</code>
		/// The curves are marked as Input /> in the Audiogram itself.
		/// This curve holds bone concuction curves.
		/// </summary>
		/// <param name="side">enum Side{ Right, Left } - The side of the head of the requested curve.</param>
		/// <param name="BoneThresholdCurve">AudiogramCurve - The new curve that will be assigned to the state.</param>
		public void SetBoneThresholdCurve(Side side, AudiogramCurve BoneThresholdCurve)
		{
			if (BoneThresholdCurve == null)
			{
				throw new ArgumentNullException("BoneThresholdCurve");
			}

			LimitThresholdInput(BoneThresholdCurve);
			if (side == Side.Right)
			{
				m_BoneThresholdCurve_Right = BoneThresholdCurve;
			}
			else if (side == Side.Left)
			{
				m_BoneThresholdCurve_Left = BoneThresholdCurve;
			}
			else
			{
				throw new AudiologyException(String.Format(CultureInfo.CurrentCulture, "An Audiogram does not hold curves for the side of {0}.", side));
			}
		}

		/// <summary>
		/// This method checks to see if the given threshold value goes
		/// above or below the threshold level limits. If it does then it is converted to
		/// either the upper or lower limit.
		/// </summary>
		/// <param name="curve">The audiogram curve to be checked.</param>
		private static void LimitThresholdInput(AudiogramCurve curve)
		{
			if (curve != null)
			{
				foreach (int freq in curve.Keys)
				{
					// Values above 130 become 130 and values below -10 become -10; point types are
					// left as they are, so a NoResponse point keeps its type after clamping.
					if (curve[freq].Value > Audiogram.MAX_AUDIOGRAM_LEVEL_VALUE)
						curve[freq].Value = Audiogram.MAX_AUDIOGRAM_LEVEL_VALUE;
					else if (curve[freq].Value < Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE)
						curve[freq].Value = Audiogram.MIN_AUDIOGRAM_LEVEL_VALUE;
				}
			}
		}

		/// <summary>
		/// Translates the given <paramref name="ATLCurve"/> into an
		/// <see cref="Curve"/> (Keeping only the values and discarding the 
		/// <see cref="AudiogramPointType"/>).
		/// </summary>
		/// <param name="ATLCurve">The <see cref="AudiogramCurve"/> to translate.</param>
		/// <returns>An <see cref="Curve"/> version of the given <paramref name="ATLCurve"/>.</returns>
		public static Curve TranslateATLCurve(AudiogramCurve ATLCurve)
		{
			Curve ThresholdLevels = new Curve(ATLCurve.Count);
			foreach (int freq in ATLCurve.Keys)
			{
				double adjustedLevel = ATLCurve[freq].Value;
				ThresholdLevels.Add(freq, adjustedLevel);
			}
			return ThresholdLevels;
		}

		/// <summary>
		/// Translates the given <paramref name="ATLCurve"/> into an 
		/// equivalent <see cref="AudiogramCurve"/> with level and type.
		/// </summary>
		/// <param name="ATLCurve">The <see cref="Curve"/> to translate.</param>
		/// <returns>An <see cref="AudiogramCurve"/> version of the given <paramref name="ATLCurve"/>.</returns>
		public static AudiogramCurve TranslateATLCurve(Curve ATLCurve)
		{
			AudiogramCurve ThresholdLevels = new AudiogramCurve(ATLCurve.Count);
			foreach (int freq in ATLCurve.Keys)
			{
				double level = ATLCurve[freq];
				AudiogramPointType type = AudiogramPointType.Normal;
				// Only an exact 125 becomes NoResponse; any other value, including 120 or 130,
				// stays Normal.
				if (level == Audiogram.NoResponsePointValue)
				{
					type = AudiogramPointType.NoResponse;
				}
				ThresholdLevels.Add(freq, new AudiogramPoint(level, type));
			}
			return ThresholdLevels;
		}

		/// <summary>
		/// Translates the given <paramref name="BoneThresholdCurve"/> into an
		/// <see cref="Curve"/> (Keeping only the values and discarding the 
		/// <see cref="AudiogramPointType"/>).
		/// </summary>
		/// <param name="BoneThresholdCurve">An <see cref="AudiogramCurve"/> to translate.</param>
		/// <returns>An <see cref="Curve"/> version of the given <paramref name="BoneThresholdCurve"/>.</returns>
		public static Curve TranslateBoneThresholdCurve(AudiogramCurve BoneThresholdCurve)
		{
			Curve ThresholdLevels = new Curve(BoneThresholdCurve.Count);
			foreach (int freq in BoneThresholdCurve.Keys)
			{
				// Only Normal bone points are kept; NoResponse, Estimated and other types are left
				// out of the result, unlike the air and UCL translations.
				if (BoneThresholdCurve[freq].AudiogramPointType == AudiogramPointType.Normal)
				{
					ThresholdLevels.Add(freq, BoneThresholdCurve[freq].Value);
				}
			}
			return ThresholdLevels;
		}

		/// <summary>
		/// Translates the given <paramref name="UCLCurve"/> into an
		/// <see cref="Curve"/> (Keeping only the values and discarding the 
		/// <see cref="AudiogramPointType"/>).
		/// </summary>
		/// <param name="UCLCurve">The <see cref="AudiogramCurve"/> to translate.</param>
		/// <returns>An <see cref="Curve"/> version of the given <paramref name="UCLCurve"/>.</returns>
		public static Curve TranslateUCLCurve(AudiogramCurve UCLCurve)
		{
			return TranslateCurve(UCLCurve);
		}

		/// <summary>
		/// Translates the given <paramref name="InSituUCLCurve"/> into an
		/// <see cref="Curve"/> (Keeping only the values and discarding the 
		/// <see cref="AudiogramPointType"/>).
		/// </summary>
		/// <param name="InSituUCLCurve">The <see cref="AudiogramCurve"/> to translate.</param>
		/// <returns>An <see cref="Curve"/> version of the given <paramref name="InSituUCLCurve"/>.</returns>
		public static Curve TranslateInSituUCLCurve(AudiogramCurve InSituUCLCurve)
		{
			return TranslateCurve(InSituUCLCurve);
		}

		/// <summary>
		/// This class method returns an audiogram as a curve called ThresholdLevels. 
		/// </summary>
		/// <param name="audiogramCurve">The curve of the audiogram to translate.</param>
		/// <returns>A curve representing the translated audiogram.</returns>
		private static Curve TranslateCurve(AudiogramCurve audiogramCurve)
		{
			Curve ThresholdLevels = new Curve(audiogramCurve.Count);
			foreach (int freq in audiogramCurve.Keys)
			{
				ThresholdLevels.Add(freq, audiogramCurve[freq].Value);
			}
			return ThresholdLevels;
		}

		#region Serialization/Deserialization

		/// <overloads>
		/// This method will set up the given DataSet to be serialized; it
		/// allows the caller to choose what xml format the data should
		/// be serialized into.
		/// </overloads>
		/// <summary>
		/// Serialize With No Schema. The serialized data will be used
		/// with a predefined Schema, so there is no need to duplicate the
		/// Schema in the serialized output.
		/// </summary>
		public void SerializeState(DataSet serializableData)
		{
			PrepareForSerialization(serializableData);
		}

		/// <summary>
		/// Serializes the audiogram without serializing any estimated response points.
		/// </summary>
		/// <param name="serializableData">The serializable data.</param>
		public void SerializeStateWithoutEstimatedThresholds(DataSet serializableData)
		{
			PrepareForSerialization(serializableData, false);
		}

		/// <summary>
		/// This method will write the serialized data to the given stream; it
		/// allows the caller to choose whether or not to duplicate the Schema
		/// in the serialized output.
		/// </summary>
		public void SerializeState(Stream stream, bool writeSchema)
		{
			DataSet serializableData = new DataSet();

			PrepareForSerialization(serializableData, true);

			if (writeSchema)
				serializableData.WriteXml(stream, XmlWriteMode.WriteSchema);
			else
				serializableData.WriteXml(stream, XmlWriteMode.IgnoreSchema);
		}

		/// <summary>
		/// This method will write the serialized data to the given file; it
		/// allows the caller to choose whether or not to duplicate the Schema
		/// in the serialized output.
		/// </summary>
		public void SerializeState(String fileName, bool writeSchema)
		{
			DataSet serializableData = new DataSet();

			PrepareForSerialization(serializableData, true);

			if (writeSchema)
				serializableData.WriteXml(fileName, XmlWriteMode.WriteSchema);
			else
				serializableData.WriteXml(fileName, XmlWriteMode.IgnoreSchema);
		}
		/// <summary>
		/// Prepares the Audiogram for serialization.
		/// </summary>
		/// <param name="serializableData">The DataSetCore to save the serialized Audiogram to</param>
		/// <param name="serializeEstimatedPoints">if set to <c>true</c> then estimated points will be serialized.</param>
		private void PrepareForSerialization(DataSet serializableData, bool serializeEstimatedPoints = true)
		{
			// The first check must be to ensure that this data doesn't exist, but add it if it doesn't
			// The possibility of subclasses of this class serializing multiple sets of audiogram data
			// necesitates this choice
			// Check if the table exists and create it if not
			if (!serializableData.Tables.Contains("Audiogram"))
			{
				DataTable audiogram = new DataTable("Audiogram");
				// The invariant locale keeps numbers and text in the table independent of the
				// user's regional settings.
				audiogram.Locale = CultureInfo.InvariantCulture;
				audiogram.Columns.Add("Side", typeof(String));
				audiogram.Columns.Add("Curve", typeof(String));
				audiogram.Columns.Add("Key", typeof(Int32));
				audiogram.Columns.Add("Value", typeof(Double));
				audiogram.Columns.Add("AudiogramPointType", typeof(String));
				// DeserializeData reads this property back and rejects tables whose version is
				// above SERIALIZATION_VERSION.
				audiogram.ExtendedProperties.Add("SerializationVersion", SERIALIZATION_VERSION);
				serializableData.Tables.Add(audiogram);
			}

			// Get the arrays of keys that we'll need to iterate over later on to prevent callers from
			// adding to a curve as we're iterating over it
			int[] leftATLKeys = new int[m_ATLCurve_Left.Keys.Count];
			int[] leftUCLKeys = new int[m_UCLCurve_Left.Keys.Count];
			int[] leftBoneKeys = new int[m_BoneThresholdCurve_Left.Keys.Count];
			int[] leftInSituKeys = new int[m_InSituUCLCurve_Left.Keys.Count];
			int[] rightATLKeys = new int[m_ATLCurve_Right.Keys.Count];
			int[] rightUCLKeys = new int[m_UCLCurve_Right.Keys.Count];
			int[] rightBoneKeys = new int[m_BoneThresholdCurve_Right.Keys.Count];
			int[] rightInSituKeys = new int[m_InSituUCLCurve_Right.Keys.Count];

			// Copy the keys that we want to iterate through
			m_ATLCurve_Left.Keys.CopyTo(leftATLKeys, 0);
			m_UCLCurve_Left.Keys.CopyTo(leftUCLKeys, 0);
			m_BoneThresholdCurve_Left.Keys.CopyTo(leftBoneKeys, 0);
			m_InSituUCLCurve_Left.Keys.CopyTo(leftInSituKeys, 0);
			m_ATLCurve_Right.Keys.CopyTo(rightATLKeys, 0);
			m_UCLCurve_Right.Keys.CopyTo(rightUCLKeys, 0);
			m_BoneThresholdCurve_Right.Keys.CopyTo(rightBoneKeys, 0);
			m_InSituUCLCurve_Right.Keys.CopyTo(rightInSituKeys, 0);

			// Left Audiogram
			AddCurveToDataTable(Side.Left, "ATLCurve", m_ATLCurve_Left, serializableData, "Audiogram", leftATLKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Left, "UCLCurve", m_UCLCurve_Left, serializableData, "Audiogram", leftUCLKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Left, "BoneThresholdCurve", m_BoneThresholdCurve_Left, serializableData, "Audiogram", leftBoneKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Left, "InSituUCLCurve", m_InSituUCLCurve_Left, serializableData, "Audiogram", leftInSituKeys, serializeEstimatedPoints);

			// Right Audiogram
			AddCurveToDataTable(Side.Right, "ATLCurve", m_ATLCurve_Right, serializableData, "Audiogram", rightATLKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Right, "UCLCurve", m_UCLCurve_Right, serializableData, "Audiogram", rightUCLKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Right, "BoneThresholdCurve", m_BoneThresholdCurve_Right, serializableData, "Audiogram", rightBoneKeys, serializeEstimatedPoints);
			AddCurveToDataTable(Side.Right, "InSituUCLCurve", m_InSituUCLCurve_Right, serializableData, "Audiogram", rightInSituKeys, serializeEstimatedPoints);
		}

		/// <summary>
		/// Adds the curve to the data table.
		/// </summary>
		/// <param name="side">The side of the curve's audiogram.</param>
		/// <param name="curveName">Name of the curve.</param>
		/// <param name="curve">The actual curve to be added.</param>
		/// <param name="dataSet">The data set.</param>
		/// <param name="dataTableName">Name of the data table.</param>
		/// <param name="curveKeys">The keys in the curve.</param>
		/// <param name="serializeEstimatedPoints">If set to <c>false</c>, we won't serialize any estimated points.</param>
		private static void AddCurveToDataTable(Side side, string curveName, 
												IDictionary<int, AudiogramPoint> curve, 
												DataSet dataSet, string dataTableName, 
												int[] curveKeys, 
												bool serializeEstimatedPoints)
		{
			for (int i = 0; i < curveKeys.Length; i++)
			{
				AudiogramPointType pointType = curve[curveKeys[i]].AudiogramPointType;
				// Estimated points are left out only when the caller asks; all other point types
				// are always written.
				if (serializeEstimatedPoints || pointType != AudiogramPointType.Estimated)
				{
					DataRow row = dataSet.Tables[dataTableName].NewRow();
					// The Side enum is stored in a string column, so its name ("Left" or "Right")
					// is written; DeserializeData selects on those exact names.
					row["Side"] = side;
					row["Curve"] = curveName;
					row["Key"] = curveKeys[i];
					row["Value"] = curve[curveKeys[i]].Value;
					row["AudiogramPointType"] = pointType.ToString();
					dataSet.Tables[dataTableName].Rows.Add(row);
				}
			}
		}

		/// <summary>
		/// Handles deserialization from the specified stream
		/// </summary>
		/// <param name="stream">The stream to read data from</param>
		/// <param name="audiogramTableName">The name of the DataTable within the stream's XML that contains the
		/// serialized Audiogram</param>
		/// <returns>A configured Audiogram</returns>
		public static Audiogram DeserializeState(Stream stream, string audiogramTableName)
		{
			DataSet serializedData = new DataSet();
			serializedData.Locale = CultureInfo.InvariantCulture;
			// ReadSchema uses any inline schema in the XML, so the column types match those
			// written by SerializeState with writeSchema set.
			serializedData.ReadXml(stream, XmlReadMode.ReadSchema);
			if (!serializedData.Tables.Contains(audiogramTableName))
				throw new AudiologyException("Unable to deserialize the Audiogram data.  The provided table name does not exist.");

			return DeserializeData(serializedData.Tables[audiogramTableName]);
		}

		/// <summary>
		/// Handles deserialization from the specified stream
		/// </summary>
		/// <param name="fileName">The filename to read from</param>
		/// <param name="audiogramTableName">The name of the DataTable within the file's XML that contains the
		/// serialized Audiogram</param>
		/// <returns>A configured Audiogram</returns>
		public static Audiogram DeserializeState(string fileName, string audiogramTableName)
		{
			DataSet serializedData = new DataSet();
			serializedData.Locale = CultureInfo.InvariantCulture;
			serializedData.ReadXml(fileName, XmlReadMode.ReadSchema);
			if (!serializedData.Tables.Contains(audiogramTableName))
				throw new AudiologyException("Unable to deserialize the Audiogram data.  The provided table name does not exist.");

			return DeserializeData(serializedData.Tables[audiogramTableName]);
		}

		/// <summary>
		/// This class method accepts a 2D dataset that it will parse to
		/// create an audiogram from. The default argument is optional.
		/// </summary>
		/// <param name="dsSerializedData">The dsSerializedData is the input 2D DataSetCore that holds the serial audiogram data.</param>
		/// <param name="audiogramTableName">If dsSerializedData holds more than one type of curve, then
		/// this parameter indicates which schema the audiogram data is filed in.
		/// Default values will look for serialized audiogram data in the "Audiogram" schema.
		///</param>
		///<returns> The function returns an Audiogram class object.</returns>
		public static Audiogram DeserializeState(
			DataSet dsSerializedData, string audiogramTableName)
		{
			// A null table name defaults to "Audiogram", the name PrepareForSerialization creates.
			if (audiogramTableName == null) audiogramTableName = "Audiogram";

			if (!dsSerializedData.Tables.Contains(audiogramTableName))
				throw new AudiologyException("Unable to deserialize the Audiogram data.  The provided table name does not exist.");

			return DeserializeData(dsSerializedData.Tables[audiogramTableName]);
		}

		/// <summary>
		/// Create an Audiogram from the given DataTable.  The DataTable must contain the appropriate columns.
		/// </summary>
		/// <param name="dtAudiogramData">The DataTable containing audiogram data.  The DataTable must contain
		/// the appropriate columns.</param>
		/// <returns>An Audiogram object containing the data from the given DataTable.</returns>
		private static Audiogram DeserializeData(DataTable dtAudiogramData)
		{
			Audiogram audiogram = new Audiogram();
			AudiogramCurve leftATLCurve = new AudiogramCurve();
			AudiogramCurve leftUCLCurve = new AudiogramCurve();
			AudiogramCurve leftBoneThresholdCurve = new AudiogramCurve();
			AudiogramCurve leftInSituCurve = new AudiogramCurve();
			AudiogramCurve rightATLCurve = new AudiogramCurve();
			AudiogramCurve rightUCLCurve = new AudiogramCurve();
			AudiogramCurve rightBoneThresholdCurve = new AudiogramCurve();
			AudiogramCurve rightInSituCurve = new AudiogramCurve();

			// check for newer versions.
			if (Convert.ToInt32(dtAudiogramData.ExtendedProperties["SerializationVersion"],
				CultureInfo.InvariantCulture) > SERIALIZATION_VERSION)
				throw new AudiologyException("This session was saved using a newer version of code than what you have installed.  You must upgrade your software to load this session. " + SERIALIZATION_VERSION);

			// check for required columns
			if (dtAudiogramData.Columns.Contains("Side") == false
			    || dtAudiogramData.Columns.Contains("Curve") == false
			    || dtAudiogramData.Columns.Contains("Key") == false
			    || dtAudiogramData.Columns.Contains("Value") == false)
			{
				throw new AudiologyException("Unable to deserialize the provided Audiogram data.  The provided Data Table does not contain the required columns");
			}

			// Rows are selected by the side name as text, matching the Side enum values that
			// AddCurveToDataTable writes into the string column.
			DataRow[] dr = dtAudiogramData.Select("Side='Left'");

			// save the curves in local variables to temporarily store the left audiogram data
			foreach (DataRow row in dr)
			{
				string curveType = (string)row["Curve"];
				// Rows with a curve name other than the four known ones are still parsed here, so
				// a bad value or point type throws, but the point is then dropped.
				AudiogramPoint point = CreateAudiogramPoint(dtAudiogramData, row, curveType);
				if (curveType == "ATLCurve")
				{
					// A repeated frequency key for the same side and curve overwrites the earlier
					// row; the last row read wins.
					leftATLCurve[(int)row["Key"]] = point;
					continue;
				}

				if (curveType == "UCLCurve")
				{
					leftUCLCurve[(int)row["Key"]] = point;
				}

				if (curveType == "BoneThresholdCurve")
				{
					leftBoneThresholdCurve[(int)row["Key"]] = point;
				}
				if (curveType == "InSituUCLCurve")
				{
					leftInSituCurve[(int)row["Key"]] = point;
				}
			}

			// save the curves in local variables
			dr = dtAudiogramData.Select("Side='Right'");
			foreach (DataRow row in dr)
			{
				string curveType = (string)row["Curve"];
				AudiogramPoint point = CreateAudiogramPoint(dtAudiogramData, row, curveType);
				if (curveType == "ATLCurve")
				{
					rightATLCurve[(int)row["Key"]] = point;
					continue;

				}
				if (curveType == "UCLCurve")
				{
					rightUCLCurve[(int)row["Key"]] = point;
				}
				if (curveType == "BoneThresholdCurve")
				{
					rightBoneThresholdCurve[(int)row["Key"]] = point;
				}
				if (curveType == "InSituUCLCurve")
				{
					rightInSituCurve[(int)row["Key"]] = point;
				}
			}

			// setting the loaded atls and con
			// check to make sure that the data that's being loaded in
			// is within our limits and if it's not then set it to the nearest limit.
			LimitThresholdInput(leftATLCurve);
			audiogram.m_ATLCurve_Left = leftATLCurve;

			LimitThresholdInput(leftUCLCurve);
			audiogram.m_UCLCurve_Left = leftUCLCurve;

			LimitThresholdInput(leftBoneThresholdCurve);
			audiogram.m_BoneThresholdCurve_Left = leftBoneThresholdCurve;

			LimitThresholdInput(leftInSituCurve);
			audiogram.m_InSituUCLCurve_Left = leftInSituCurve;

			LimitThresholdInput(rightATLCurve);
			audiogram.m_ATLCurve_Right = rightATLCurve;

			LimitThresholdInput(rightUCLCurve);
			audiogram.m_UCLCurve_Right = rightUCLCurve;

			LimitThresholdInput(rightBoneThresholdCurve);
			audiogram.m_BoneThresholdCurve_Right = rightBoneThresholdCurve;

			LimitThresholdInput(rightInSituCurve);
			audiogram.m_InSituUCLCurve_Right = rightInSituCurve;

			return audiogram;
		}

		/// <summary>
		/// Parses the audiogram value and point type from the data table.  If no point type is specified,
		/// a point will be created using the value.  For ATL & Bone Threshold curves, a value of 125 will be
		/// treated as a no-response point.
		/// </summary>
		/// <param name="dt">The DataTable that contains the data to parse.</param>
		/// <param name="dr">The specific audiogram value to parse.</param>
		/// <param name="curve">The name of the curve containing the given value.</param>
		/// <returns></returns>
		private static AudiogramPoint CreateAudiogramPoint(DataTable dt, DataRow dr, string curve)
		{
			double pointValue = (double)dr["Value"];
			AudiogramPointType audiogramPointType = AudiogramPointType.Normal;
			// Tables without the AudiogramPointType column fall back to inferring the type from
			// the value; with the column present, any text that is not an AudiogramPointType name
			// makes Enum.Parse throw.
			if (dt.Columns.Contains("AudiogramPointType"))
			{
				audiogramPointType = (AudiogramPointType)Enum.Parse(typeof(AudiogramPointType), dr["AudiogramPointType"].ToString());
			}

			// If an audiogram serialized data does not contain the AudiogramPointType,
			// then it should be deserialized as a Normal
			else if (pointValue == NoResponsePointValue && (curve == "ATLCurve" || curve == "BoneThresholdCurve"))
				audiogramPointType = AudiogramPointType.NoResponse;
			return new AudiogramPoint(pointValue, audiogramPointType);
		}
		#endregion Serialization

		#region Operator Overrides

		/// <summary>
		/// Nearly equals comparison between two Audiograms
		/// Checks the ATL, bone threshold, UCL and in-situ UCL curves of both sides
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <returns></returns>
		public static bool AllCurvesAreEqual(Audiogram a, Audiogram b)
		{
			// The == operator already compares both ATL curves, so this only adds the bone, UCL
			// and in-situ UCL curves. Unlike ==, it dereferences a and b after ==, so one null and
			// one non-null operand returns false from == before any dereference, but two nulls
			// make == true and then throw on a.m_BoneThresholdCurve_Left.
			return a == b &&
				   CurvesAreEqual(a.m_BoneThresholdCurve_Left, b.m_BoneThresholdCurve_Left) &&
				   CurvesAreEqual(a.m_BoneThresholdCurve_Right, b.m_BoneThresholdCurve_Right) &&
				   CurvesAreEqual(a.m_UCLCurve_Left, b.m_UCLCurve_Left) &&
				   CurvesAreEqual(a.m_UCLCurve_Right, b.m_UCLCurve_Right) &&
				   CurvesAreEqual(a.m_InSituUCLCurve_Left, b.m_InSituUCLCurve_Left) &&
				   CurvesAreEqual(a.m_InSituUCLCurve_Right, b.m_InSituUCLCurve_Right);
		}

		/// <summary>
		/// Equals comparison between two Audiograms
		/// Only checks ATL arrays since that is the most significant audiogram component
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <returns></returns>
		public static bool operator ==(Audiogram a, Audiogram b)
		{
			if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
			{
				return true;
			}
			if (ReferenceEquals(a, null))
			{
				return false;
			}
			if (ReferenceEquals(b, null))
			{
				return false;
			}
			bool eq = CurvesAreEqual(a.m_ATLCurve_Left, b.m_ATLCurve_Left) &&
			          CurvesAreEqual(a.m_ATLCurve_Right, b.m_ATLCurve_Right);

			return eq;
		}

		/// <summary>
		/// Not equals operator between two Audiograms
		/// Only checks ATL arrays since that is the most significant audiogram component
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <returns></returns>
		public static bool operator !=(Audiogram a, Audiogram b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Uses the equality operator, which compares the ATL curves
		/// Overriden as per Resharper recommendation 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return this == (obj as Audiogram);
		}

		/// <summary>
		/// Uses base.GetHashcode since there is no specific implementation which  hashcode
		/// Overriden as per Resharper recommendation 
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Equality depends only on the ATL curves while the hash is the reference-based base
			// hash, so two equal audiograms can hash differently; keep that in mind before using
			// Audiogram as a dictionary or set key.
			return base.GetHashCode();
		}


		/// <summary>
		/// Description: This method checks for significant difference in values between the two given audiograms.
		/// Differences of point value 125 (NoResponse) will be allowed. Differences of 20 db are allowed at 125 and 250 Hz
		/// </summary>
		/// <param name="a"> An Audigoram</param>
		/// <param name="b">Another Audiogram</param>
		/// <returns></returns>
		public static bool AreSidesEqualForAudiogramConflict(Audiogram a, Audiogram b, Side aSide, Side bSide)
		{
			// Both audiograms are copied through a DataSet round trip so the UCL point types can
			// be reset below without touching the caller's objects; a null a or b yields a null
			// copy, which SetUCLCurvesAudiogramPointTypesToNormal then dereferences.
			Audiogram aCopy = a?.CopyAudiogram();
			Audiogram bCopy = b?.CopyAudiogram();
			// UCL NoResponse points are turned into Normal points so that, with skipping on, they
			// are compared by value instead of being skipped only when both sides agree.
			SetUCLCurvesAudiogramPointTypesToNormal(aCopy, aSide);
			SetUCLCurvesAudiogramPointTypesToNormal(bCopy, bSide);
			return SideEqual(aCopy, bCopy, aSide, bSide, true);
		}

		/// <summary>
		/// Create a deep copy of the Audiogram
		/// The Clone() interface is not used because the object is not clonable and a DataSet is the native serialization format for these objects.
		/// Audiogram objects are cumbersome to manipulate without indexing and several Equals overloads. Using the DataSet as an intermediate format
		/// allows us to maintain solid algorithms, concentrate equality functionality in the DataSet, avoid duplicating functions, and avoid error-prone
		/// heavy-weight factories for each new family of firmware code. Error prediction is paramount. That typical 'creation of an Audiogram' requires
		/// several lines of code, assignemnts, and lists of arguments are avoided whenever possible.
		/// </summary>
		public Audiogram CopyAudiogram()
		{
			DataSet ds = new DataSet();
			SerializeState(ds);
			// The copy goes through the same serialization as saving, so LimitThresholdInput runs
			// again on load and every curve comes back clamped to -10..130; estimated points are
			// kept because the default overload serializes them.
			return DeserializeState(ds, ds.Tables[0].TableName);
		}

		// Ticket 13734: Needed for Duplicate of Prescription By Ear where end-user adds extra "noResponse"
		private static void SetUCLCurvesAudiogramPointTypesToNormal(Audiogram audiogram, Side side)
		{
			AudiogramCurve uclCurve = audiogram.GetUCLCurve(side);
			if (uclCurve != null)
			{
				foreach (AudiogramPoint uclPoint in uclCurve.Values)
				{
					if (uclPoint.AudiogramPointType == AudiogramPointType.NoResponse)
					{
						uclPoint.AudiogramPointType = AudiogramPointType.Normal;
					}
				}
			}
		}


		/// <summary>
		/// Nearly equals comparison between two Audiograms' sides
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <param name="aSide">Side of Left operand</param>
		/// <param name="bSide">Side of Left operand</param>
		/// <returns></returns>
		public static bool SideEqual(Audiogram a, Audiogram b, Side aSide, Side bSide)
		{
			return SideEqual(a, b, aSide, bSide, false);
		}

		/// <summary>
		/// Nearly equals comparison between two Audiograms' sides
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <param name="aSide">Side of Left operand</param>
		/// <param name="bSide">Side of Left operand</param>
		/// <param name="skipNoResponsePoints">Flag to determine whether 'NoResponse' points should be considered.
		/// Note: When one curve has NoResponse and the other does not this will return false</param>
		/// <returns></returns>
		private static bool SideEqual(Audiogram a, Audiogram b, Side aSide, Side bSide, bool skipNoResponsePoints)
		{
			return CurvesAreEqual(a.GetATLCurve(aSide), b.GetATLCurve(bSide), skipNoResponsePoints) &&
				   CurvesAreEqual(a.GetBoneThresholdCurve(aSide), b.GetBoneThresholdCurve(bSide), skipNoResponsePoints) &&
				   CurvesAreEqual(a.GetInSituUCLCurve(aSide), b.GetInSituUCLCurve(bSide), skipNoResponsePoints) &&
				   CurvesAreEqual(a.GetUCLCurve(aSide), b.GetUCLCurve(bSide), skipNoResponsePoints);
		}

		/// <summary>
		/// Nearly equals comparison between two Audiograms' ATL arrays for the specified side.
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <param name="side">side being compared.</param>
		/// <returns></returns>
		public static bool AirThresholdLevelCurvesEqual(Audiogram a, Audiogram b, Side side)
		{
			if (a == null)
			{
				return false;
			}
			if (b == null)
			{
				return false;
			}

			return CurvesAreEqual(a.GetATLCurve(side), b.GetATLCurve(side));
		}

		/// <summary>
		/// Nearly equals comparison between two Audiograms' UCL arrays for the specified side.
		/// </summary>
		/// <param name="a">Left operand of equals comparison</param>
		/// <param name="b">Right operand of equals comparison</param>
		/// <param name="side">side being compared.</param>
		/// <returns></returns>
		public static bool UCLCurvesEqual(Audiogram a, Audiogram b, Side side)
		{
			if (a == null)
			{
				return false;
			}
			if (b == null)
			{
				return false;
			}

			return CurvesAreEqual(a.GetUCLCurve(side), b.GetUCLCurve(side));
		}

		public static bool BoneThresholdCurvesEqual(Audiogram a, Audiogram b, Side side)
		{
			if (a == null)
			{
				return false;
			}
			if (b == null)
			{
				return false;
			}

			return CurvesAreEqual(a.GetBoneThresholdCurve(side), b.GetBoneThresholdCurve(side));
		}

		#endregion Operator Overrides

		#region Audiogram Render and Manipulation Methods

		/// <summary>
		/// Change the audiogram to switch the left and right audiograms for each
		/// type maintained by the audiogram.
		/// </summary>
		public void SwapSides()
		{
			// The left curve reference is held before the left side is overwritten; each Set call
			// also clamps the curve it stores.
			AudiogramCurve swapCurve = this.GetATLCurve(Side.Left);
			this.SetATLCurve(Side.Left, GetATLCurve(Side.Right));
			this.SetATLCurve(Side.Right, swapCurve);

			swapCurve = this.GetBoneThresholdCurve(Side.Left);
			this.SetBoneThresholdCurve(Side.Left, GetBoneThresholdCurve(Side.Right));
			this.SetBoneThresholdCurve(Side.Right, swapCurve);

			swapCurve = this.GetInSituUCLCurve(Side.Left);
			this.SetInSituUCLCurve(Side.Left, GetInSituUCLCurve(Side.Right));
			this.SetInSituUCLCurve(Side.Right, swapCurve);

			swapCurve = this.GetUCLCurve(Side.Left);
			this.SetUCLCurve(Side.Left, GetUCLCurve(Side.Right));
			this.SetUCLCurve(Side.Right, swapCurve);
		}

		/// <summary>
		/// Copy the source side audiogram and overwrite the appropriate curves on the destination side.
		/// </summary>
		/// <param name="source">The Side (Right or Left) from which to copy audiogram data. This side is not modified.</param>
		/// <param name="dest">The Side (Right or Left) to which to apply audiogram data. This side is overwritten.</param>
		public void CopySides(Side source, Side dest)
		{
			// Curves are shared by reference, not copied, so after this call both sides hold the
			// same curve objects and editing one side edits the other.
			this.SetATLCurve(dest,                  this.GetATLCurve(source));
			this.SetBoneThresholdCurve(dest,        this.GetBoneThresholdCurve(source));
			this.SetInSituUCLCurve(dest,            this.GetInSituUCLCurve(source));
			this.SetUCLCurve(dest,                  this.GetUCLCurve(source));
		}

		/// <summary>
		/// Replaces the destination side audiogram with the source side audiogram from the given Audiogram.
		/// Destroys the destinationSide entirely.
		/// </summary>
		/// <param name="destinationSide">The destination side (Left or Right) that will be overwritten with the source side audiogram</param>
		/// <param name="sourceAudiogram">The source audiogram from which to retrieve audiogram data (this audiogram is not modified).</param>
		/// <param name="sourceSide">The Side from the sourceAudiogram that will be copied.</param>
		public void ReplaceSide(Side destinationSide, Audiogram sourceAudiogram, Side sourceSide)
		{
			// sourceAudiogram must be non-null and sourceSide must be Left or Right; the curves
			// are then stored by reference, shared with sourceAudiogram.
			if (sourceAudiogram == null || (sourceSide != Side.Left && sourceSide != Side.Right))
			{
				throw new AudiologyException(String.Format(CultureInfo.InvariantCulture, "Audiogram.ReplaceSide: Invalid sourceAudiogram or invalid sourceSide : {0} : for source audiogram", sourceSide));
			}

			this.SetATLCurve(destinationSide, sourceAudiogram.GetATLCurve(sourceSide));
			this.SetBoneThresholdCurve(destinationSide, sourceAudiogram.GetBoneThresholdCurve(sourceSide));
			this.SetInSituUCLCurve(destinationSide, sourceAudiogram.GetInSituUCLCurve(sourceSide));
			this.SetUCLCurve(destinationSide, sourceAudiogram.GetUCLCurve(sourceSide));
		}

		#endregion Audiogram Render and Manipulation Methods

		#region ValidationMethods

		/// <summary>
		/// This class method is used to see if a given side of the head's audiogram is valid
		/// based upon the whether data is present, and if data is present the correct amount of data.
		/// </summary>
		/// <param name="whichSide">The side of the body's head to be investigated.  The side must be
		/// Side.Left, or Side.Right.</param>
		/// <param name="fittingFormula">The fitting formula being used to validate the audiograms with</param>
		/// <returns>
		///true if the audiogram is valid.
		///</returns>
		public bool Valid(Side whichSide, FittingFormula fittingFormula)
		{
			// The formula decides which curve is validated: bone conduction formulas check the
			// bone curve, all others the air curve.
			AudiogramCurve curve = fittingFormula.UsesBoneConductionAudiogramPoints()
				? GetBoneThresholdCurve(whichSide) : GetATLCurve(whichSide);

			return DoesCurveHaveRequiredPoints(fittingFormula, curve);
		}

		/// <summary>
		/// This class method is used to see if a given side of the head's bone conduction audiogram is valid
		/// based upon the whether data is present, and if data is present the correct amount of data.
		/// </summary>
		/// <param name="whichSide">The side of the body's head to be investigated.  The side must be
		/// Side.Left, or Side.Right.</param>
		/// <param name="fittingFormula">The fitting formula being used to validate the audiograms with</param>
		/// <returns>
		///true if the audiogram is valid.
		///</returns>
		public bool ValidUsingBCL(Side whichSide, FittingFormula fittingFormula)
		{
			return DoesCurveHaveRequiredPoints(fittingFormula, GetBoneThresholdCurve(whichSide));
		}

		/// <summary>
		/// This method checks to see if the the left and right audiogram data is valid.
		/// </summary>
		/// <param name="curve1">The first audiogram curve to compare.</param>
		/// <param name="curve2">The second audiogram curve to compare to the first audiogram curve.</param>
		/// <param name="lowerLimitFrequency">The lower frequency that is within the curve's range.</param>
		/// <param name="upperLimitFrequency">The upper frequency that is within in the curve's range.</param>
		/// <returns>
		///Returns true if the curves are within 10dB of each other and false if they are greater than 10dB apart.
		///</returns>
		public static bool AreAudiogramCurvesWithin10dB(AudiogramCurve curve1, AudiogramCurve curve2, int lowerLimitFrequency = 0, int upperLimitFrequency = 16000)
		{
			if (curve1 == null || curve2 == null)
				return false;

			Curve keyList = new Curve();
			foreach (int freqKey in curve1.Keys)
			{
				keyList.Add(freqKey, -32767d);
			}

			foreach (int freqKey in curve2.Keys)
			{
				if (!keyList.Contains(freqKey))
					keyList.Add(freqKey, -32767d);
			}

			// Both temporary curves share the union of keys from the two inputs; keys a curve
			// lacks stay at -32767 so ConvertFrequencySet can fill them in before the
			// per-frequency comparison.
			Curve tempCurve1 = new Curve(keyList.Keys);
			foreach (int freqKey in curve1.Keys)
			{
				tempCurve1[freqKey] = curve1[freqKey].Value;
			}

			tempCurve1.ConvertFrequencySet();

			Curve tempCurve2 = new Curve(keyList.Keys);
			foreach (int freqKey in curve2.Keys)
			{
				tempCurve2[freqKey] = curve2[freqKey].Value;
			}

			tempCurve2.ConvertFrequencySet();

			foreach (int freqKey in tempCurve1.Keys)
			{
				// Only frequencies within [lowerLimitFrequency, upperLimitFrequency] are compared,
				// both ends inclusive; the defaults 0 and 16000 cover every audiogram frequency in
				// FREQUENCIES.
				if (freqKey >= lowerLimitFrequency && freqKey <= upperLimitFrequency)
				{
					var difference = Math.Abs(tempCurve1[freqKey] - tempCurve2[freqKey]);
					// The 10.01 limit lets a difference of exactly 10 dB plus a little floating
					// point noise pass; for example 40 against 50.005 is accepted, 40 against
					// 50.02 is not.
					if (difference > 10.01)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the given audiogram curves by fitting formula. 
		/// </summary>
		/// <param name="fittingFormula">The fitting formula being used to validate the audiograms with</param>
		/// <param name="curve">The curve.</param>
		/// <returns><c>True</c>, if an audiogramCurve has valid <see cref="AudiogramPoint"/> at specific frequencies; otherwise, <c>False</c>.</returns>
		public static bool DoesCurveHaveRequiredPoints(FittingFormula fittingFormula, AudiogramCurve curve)
		{
			// Only Dslio5Rule uses the looser two-of-250-to-6k rule; every other formula needs
			// points at 500, 1k, 2k and 4k.
			if (fittingFormula == FittingFormula.Dslio5Rule)
			{
				return HasAtLeastTwoPointsFrom250to6k(curve);
			}

			return HasPointsAt500_1k_2k_4k(curve);
		}

		#endregion ValidationMethods

		#region Frequency Controls

		/// <summary>
		/// Gets the audiometric frequency of the given index in the audiogram array.
		/// </summary>
		/// <param name="index">The index of the frequency in the order 125, 250, 500...</param>
		/// <returns>The frequency corresponding to the index.</returns>
		public static int GetAudiogramFrequencyByIndex(int index)
		{
			// Indexes outside FREQUENCIES return -1 rather than throwing.
			if (index >= 0 && index < FREQUENCIES.Length)
			{
				return FREQUENCIES[index];
			}

			return -1;
		}

		/// <summary>
		/// Gets the index of the given frequency in the audiogram array.
		/// </summary>
		/// <param name="frequency">The audiometric frequency (500, 1000, etc).</param>
		/// <returns>The index of the frequency within the object's audiogram array.</returns>
		public static int GetAudiogramIndexByFrequency(int frequency)
		{
			for (int i = 0; i < FREQUENCIES.Length; i++)
			{
				if (FREQUENCIES[i] == frequency)
				{
					return i;
				}
			}

			// Frequencies not in FREQUENCIES, such as 16000, return -1.
			return -1;
		}

		#endregion Frequency Controls

		#region Logic and Operators

		/// <summary>
		/// Checks the audiogram for a values at 500Hz, 1kHz, 2kHz, and 4kHz.
		/// </summary>
		/// <param name="ATL">The audiogram curve being checked.</param>
		/// <returns>True if A data point is found at all required frequencies, false otherwise.</returns>
		public static bool HasPointsAt500_1k_2k_4k(AudiogramCurve ATL)
		{
			int[] Keys = { 500, 1000, 2000, 4000 };
			for (int i = 0; i < Keys.Length; i++)
			{
				// A missing key or a level of exactly -1 both mean the required frequency has no
				// usable threshold.
				if (!ATL.ContainsKey(Keys[i])) return false;
				else if (ATL[Keys[i]].Value == -1d) return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the audiogram for at least two values among 250Hz, 500Hz, 750Hz 1kHz, 1.5kHz, 2kHz, 3kHz, 4kHz, and 6kHz.
		/// </summary>
		/// <param name="ATL">The audiogram curve being checked.</param>
		/// <returns>True if at least two data points are found at the listed frequencies, false otherwise.</returns>
		private static bool HasAtLeastTwoPointsFrom250to6k(AudiogramCurve ATL)
		{
			int[] Keys = { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000 };
			int presentCount = 0;
			// A curve with fewer than two points cannot supply two counted frequencies, so it is
			// rejected before the loop.
			if (ATL.Count >= 2)
			{
				for (int i = 0; i < Keys.Length; i++)
				{
					// A point counts only if its level is within -30..130; a -1 level still counts
					// here, unlike in HasPointsAt500_1k_2k_4k.
					if (ATL.ContainsKey(Keys[i]) == true && ATL[Keys[i]].Value >= -30 && ATL[Keys[i]].Value <= 130)
					{
						presentCount++;
					}

					if (presentCount >= 2)
					{
						return true;
					}
				}
			}
			else return false;

			return false;
		}

		/// <summary>
		/// This function checks to see if the data in each audiogram is the same.
		/// </summary>
		/// <param name="a">One of the audiogra array.</param>
		/// <param name="b">The audiogram to compare the first audiogram to.</param>
		/// <returns>True if the audiograms are the same, false if they're not.</returns>
		private static bool CurvesAreEqual(SortedList<int, AudiogramPoint> a, SortedList<int, AudiogramPoint> b)
		{
			return CurvesAreEqual(a, b, false);
		}

		/// <summary>
		/// This function checks to see if the data in each audiogram is the same.
		/// </summary>
		/// <param name="a">One of the audiogram array.</param>
		/// <param name="b">The audiogram to compare the first audiogram to.</param>
		/// <param name="skipNoResponsePoints">True if N/R points should be skipped as differences.</param>
		/// <returns>True iff the two curves are the the same.</returns>
		private static bool CurvesAreEqual(SortedList<int, AudiogramPoint> a, SortedList<int, AudiogramPoint> b, bool skipNoResponsePoints)
		{
			if (ReferenceEquals(a, null) && ReferenceEquals(b, null)) return true;
			if (ReferenceEquals(a, null)) return false;
			if (ReferenceEquals(b, null)) return false;
			if (a.Count != b.Count) return false;
			for (int i = 0; i < a.Count; i++)
			{
				// Both SortedLists keep keys ascending, so comparing by index after the count
				// check pairs the same frequencies; any differing key at a position means the key
				// sets differ.
				if (a.Keys[i] != b.Keys[i]) return false;
				// points must be identical
				if (skipNoResponsePoints == false
					|| (a.Values[i].AudiogramPointType != AudiogramPointType.NoResponse
					|| b.Values[i].AudiogramPointType != AudiogramPointType.NoResponse))
				{
					if (!(a.Values[i].Equals(b.Values[i]))) return false;
				}
			}
			return true;
		}

		/// <summary>
		/// This function uses modulo (%) and arithmetic to round an input
		/// audiogram level to a value that is a multiple of 5. This is important
		/// since much of the fitting calculations assume multiples of 5.
		/// </summary>
		/// <param name="atlLevel">The original atl level clinician entered at a specific frequency.</param>
		/// <returns>The rounded audiogram level that is a multiple of 5.</returns>
		private static int RoundToNearestHL(int atlLevel)
		{
			int HL;
			// Rounds on the last decimal digit: remainder 0-2 goes down to the ten, 3-9 goes to
			// the ten plus 5. Example 47: 47 % 10 = 7, 47 - 7 = 40, 7 >= 3 gives 45; 52 gives 50;
			// 58 gives 55.
			HL = atlLevel % 10;
			atlLevel -= HL;
			HL = (HL < 3) ? 0 : 5;
			atlLevel += HL;
			// The result is then clamped to 0..DEAFNESS_VALUE (120). A negative input such as -7
			// has remainder -7 in C#, giving -7 + 7 + 0 = 0 before the clamp.
			if (atlLevel > DEAFNESS_VALUE) { atlLevel = DEAFNESS_VALUE; }
			if (atlLevel < 0) { atlLevel = 0; }
			return atlLevel;
		}

		/// <summary>
		/// This method checks to see if an audiogram will be valid
		/// for the purpose of puretone test and calibration.
		/// </summary>
		/// <param name="audiogram">The object's audiogram.</param>
		/// <param name="side">The side of the body's head to check</param>
		/// <returns>True if the audiogram has valid </returns>
		public static bool IsAudiogramValidForPuretone(Audiogram audiogram, Side side)
		{
			int[] Keys = { 500, 1000, 2000, 4000 };
			AudiogramCurve ATL = null;

			if (side == Side.Left)
			{
				ATL = audiogram.GetATLCurve(Side.Left);
			}
			else if (side == Side.Right)
			{
				ATL = audiogram.GetATLCurve(Side.Right);
			}
			else
			{
				// A side other than Left or Right returns false here instead of throwing as the
				// getters do.
				return false;
			}

			for (int i = 0; i < Keys.Length; i++)
			{
				// Same rule as HasPointsAt500_1k_2k_4k: each of 500, 1k, 2k and 4k must be present
				// and not -1.
				if (!ATL.ContainsKey(Keys[i])) return false;
				else if (ATL[Keys[i]].Value == -1d) return false;
			}
			return true;
		}

		public static bool AreAudiogramsSimilar(AudiogramCurve leftAudiogram, AudiogramCurve rightAudiogram, FittingFormula leftFittingFormula, FittingFormula rightFittingFormula)
		{
			if (leftAudiogram == null || rightAudiogram == null)
				return false;
			
			// Ears whose formulas read different curve kinds (bone against air) are never treated
			// as similar.
			if (leftFittingFormula.UsesBoneConductionAudiogramPoints() != rightFittingFormula.UsesBoneConductionAudiogramPoints())
				return false;
			
			// Clones are interpolated so the caller's curves are not filled in with extra
			// frequencies.
			AudiogramCurve tempLeftAudiogram = (AudiogramCurve)leftAudiogram.Clone();
			AudiogramCurve tempRightAudiogram = (AudiogramCurve)rightAudiogram.Clone();

			// An empty curve cannot be interpolated into anything meaningful, so either ear being
			// empty counts as not similar.
			if (tempLeftAudiogram.Count == 0)
				return false;
			if (tempRightAudiogram.Count == 0)
				return false;

			InterpolateCurveToAllAudiometricFrequencies(tempLeftAudiogram);
			InterpolateCurveToAllAudiometricFrequencies(tempRightAudiogram);

			List<int[]> lowMidHighSegments = new List<int[]>()
															{ 
																new[] {250,500,750},
																new[] {1000,1500,2000},
																new[] {3000,4000,6000,8000}
															};

			List<double> leftPuretones = tempLeftAudiogram.CalculatePureToneAverageOfAllFrequencySets(lowMidHighSegments);
			List<double> rightPuretones = tempRightAudiogram.CalculatePureToneAverageOfAllFrequencySets(lowMidHighSegments);
			
			// Check if interaural difference of all three segments <= 5dB
			LowFreqDiff = leftPuretones[0] - rightPuretones[0];
			MidFreqDiff = leftPuretones[1] - rightPuretones[1];
			HighFreqDiff = leftPuretones[2] - rightPuretones[2];

			// Every band's pure tone average (low, mid, high) must be within 5 dB between ears
			// before the per-frequency check runs; failing any band returns false at once.
			if ((Math.Abs(LowFreqDiff) <= 5) && (Math.Abs(MidFreqDiff) <= 5) && (Math.Abs(HighFreqDiff) <= 5))
			{
				// The 20 dB allowance applies to keys found in this array: 250 and 8000, plus 125
				// because NoResponsePointValue is also 125; every other frequency is held to 15
				// dB.
				int[] noResponseOrSkipValues = new [] { NoResponsePointValue, 250, 8000 };
				// Check if any measured frequency difference greater than 15dB (20dB at 125, 250 & 8K), then prescription by ear
				foreach (int freq in tempLeftAudiogram.Keys)
				{
					int defaultMaxAllowedDb = noResponseOrSkipValues.Contains(freq) ? 20 : 15;
					// After interpolation both curves hold every key in FREQUENCIES, so indexing
					// the right curve with a key from the left curve finds a point.
					if (Math.Abs(tempRightAudiogram[freq].Value - tempLeftAudiogram[freq].Value) > defaultMaxAllowedDb)
						return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the combination of two audiograms
		/// </summary>
		/// <param name="rightAudiogram">Audiogram for the right ear</param>
		/// <param name="leftAudiogram">Audiogram for the left ear</param>
		/// <param name="fittingFormula">passthrough fitting formula</param>
		/// <returns>combined audiogram whose each point reflects the average of the two ears</returns>
		public static Audiogram CombinedAudiogram(Audiogram audiogramToPopulate, AudiogramCurve leftAudiogram, AudiogramCurve rightAudiogram, FittingFormula fittingFormula)
		{
			AudiogramCurve tempLeftAudiogram = (AudiogramCurve)leftAudiogram.Clone();
			AudiogramCurve tempRightAudiogram = (AudiogramCurve)rightAudiogram.Clone();
			AudiogramCurve combinedCurve = new AudiogramCurve();

			// If one ear has no points the other ear's curve is used as is for both sides, with no
			// interpolation and without combining.
			if (tempLeftAudiogram.Count == 0)
				return SmushedAudiogram(audiogramToPopulate, tempRightAudiogram, fittingFormula);
			if (tempRightAudiogram.Count == 0)
				return SmushedAudiogram(audiogramToPopulate, tempLeftAudiogram, fittingFormula);

			// Both curves are interpolated to every frequency in FREQUENCIES first, so the average
			// below covers all frequencies, not only those measured on both ears.
			InterpolateCurveToAllAudiometricFrequencies(tempRightAudiogram);
			InterpolateCurveToAllAudiometricFrequencies(tempLeftAudiogram);
			
			foreach (int frequency in FREQUENCIES)
			{
				if (tempLeftAudiogram.ContainsKey(frequency) && tempRightAudiogram.ContainsKey(frequency))
				{
					// The combined value is the plain mean of both ears, and its type is always
					// Normal, so NoResponse and Estimated markings from either ear are dropped.
					// Example: 40 and 55 give 47.5.
					double combinedValue = (tempLeftAudiogram[frequency].Value + tempRightAudiogram[frequency].Value) / 2;
					combinedCurve.Add(frequency, new AudiogramPoint(combinedValue, AudiogramPointType.Normal));
				}
			}

			return SmushedAudiogram(audiogramToPopulate, combinedCurve, fittingFormula);
		}
		private static Audiogram SmushedAudiogram(Audiogram audiogramToPopulate, AudiogramCurve smushedCurve, FittingFormula fittingFormula)
		{
			// The same curve instance is stored for both sides, so changing one side's combined
			// curve later also changes the other.
			audiogramToPopulate.SetATLOrBoneThresholdCurve(Side.Left, smushedCurve, fittingFormula);
			audiogramToPopulate.SetATLOrBoneThresholdCurve(Side.Right, smushedCurve, fittingFormula);
			return audiogramToPopulate;
		}

		/// <summary>
		/// This function interpolates all missing frequencies, by Geometric mean 
		/// </summary>
		/// <param name="audiogramCurve">The audiogram curve.</param>
		private static void InterpolateCurveToAllAudiometricFrequencies(AudiogramCurve audiogramCurve)
		{
			Curve full_keys = new Curve(FREQUENCIES);
			foreach (int k in FREQUENCIES)
			{
				if (!audiogramCurve.ContainsKey(k))
				{
					// Missing frequencies get the placeholder -32767 so ConvertFrequencySet can
					// replace them; these placeholder points are added to the caller's curve,
					// which is why callers pass clones.
					audiogramCurve.Add(k, new AudiogramPoint(-32767d, AudiogramPointType.Normal));
				}
				full_keys[k] = audiogramCurve[k].Value;
			}

			full_keys.ConvertFrequencySet();

			foreach (int k in full_keys.Keys)
			{
				// Interpolated values are written back into the points already in the curve,
				// including those created above, so every frequency in FREQUENCIES ends up
				// present.
				audiogramCurve[k].Value = full_keys[k];
			}
		}

		#endregion Logic and Operators
	}
}
