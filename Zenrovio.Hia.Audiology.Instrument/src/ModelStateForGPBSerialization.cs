/*
 * Takes a snapshot of an instrument model's fitting state and writes it to, or reads it back from,
 * a numbered-field binary stream. The instrument constructor copies values out of the model and
 * decides, by formula, feature support and undo mode, which curves to keep, which to blank and
 * which to leave out. ComputeSize and Serialize walk the same fields under the same null checks.
 * DeserializeField rebuilds the fields one at a time through the callback that BeginDeserialize
 * installs. Curves held in dictionaries are written as a key field followed by a curve field, so
 * the reader depends on that pairing order. A version number is written first and checked when
 * read.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Audiology.Definition;


namespace Zenrovio.Hia.Audiology.Instrument
{
  /// <summary>
  /// Fields are internal so other code in the assembly can read the restored values; nothing in
  /// this class writes them back to a model.
  /// </summary>
  public class ModelStateForGPBSerialization : IGpbSerializable
  {
    #region Fields

    internal Int32 SoftInputLevel;
    internal Int32 AverageInputLevel;
    internal Int32 LoudInputLevel;
    /// <summary>
    /// Keys are positions in the model's MSGCurves array, so gaps in the array survive a round
    /// trip; the field is null when nothing was captured.
    /// </summary>
    internal Dictionary<int, Curve> MSGCurves;
    internal Curve RECDMeasuredCurve;
    internal Int32 RECDType;
    internal Int32 REUGType;
    internal Int32 nHlToEHl;
    internal Int32 TransducerType;
    internal Curve CustomRECDCurve;
    internal Curve CustomREUGCurve;
    internal Curve CustomREUGCurveForAutoREM;
    /// <summary>
    /// Each entry is written as its InputLevel under field 15, then its curve under field 14.
    /// </summary>
    internal Dictionary<InputLevel, Curve> AREResponseCurves;
    internal Curve AREModelErrorCurve;
    internal Curve AutoREMModelErrorCurve;
    internal bool UseAutoREMModelError;
    /// <summary>
    /// Set to true only when the real-ear measurement memory block was valid at capture time.
    /// </summary>
    public bool AREReadyToSerialize;
    internal Int32 ClientType;
    /// <summary>
    /// During deserialization this holds the latest field-11 value until the next field-5 curve
    /// uses it as its key; it starts at 0.
    /// </summary>
    private int _msgCurveIndex;
    /// <summary>
    /// Plays the same role for field 15 and field 14 that _msgCurveIndex plays for MSG curves; it
    /// starts at (InputLevel)0.
    /// </summary>
    private InputLevel _areInputLevel;

    /// <summary>
    /// Written under VersionField and compared on read, so a stream carrying any other number is
    /// rejected with an AudiologyException.
    /// </summary>
    private const int Version = 11;
    /// <summary>
    /// Serialize, ComputeSize and DeserializeField must agree on these numbers; ComputeSize writes
    /// several of them as literals 1 through 11, which equal the matching constants here.
    /// </summary>
    private const int VersionField = 1;
    private const int SoftLevelField = 2;
    private const int AverageLevelField = 3;
    private const int LoudLevelField = 4;
    private const int MSGCurvesField = 5;
    private const int RECDCurvesField = 6;
    private const int RECDTypeField = 7;
    private const int REUGTypeField = 8;
    private const int NHLTOEHLField = 9;
    private const int TransducerTypeField = 10;
    private const int MSGCurveIndexField = 11;
    private const int CustomRECDCurveField = 12;
    private const int CustomREUGCurveField = 13;
    private const int AREResponseCurvesField = 14;
    private const int AREResponseCurvesInputLevelField = 15;
    private const int AREModelErrorCurveField = 16;
    private const int AREReadyToSerializeField = 17;
    private const int ClientTypeField = 18;
    private const int CustomREUGCurveForAutoREMField = 19;
    private const int AutoREMModelErrorField = 20;
    private const int UseAutoREMModelErrorField = 21;
    #endregion

    #region Constructors
    /// <summary>
    /// initializes a default instance of model serialization
    /// </summary>
    public ModelStateForGPBSerialization() { }

    /// <summary>
    /// Initializes an instance of the Model State for GPB Serialization
    /// from an audiology instrument.
    /// </summary>
    public ModelStateForGPBSerialization(IAudiologyInstrument audiologyInstrument, bool serializeForUndo)
    {
      var model = audiologyInstrument.Model;

      // An undo snapshot leaves the input levels at 0 and MSGCurves at null, so Serialize still
      // writes zero levels but writes no MSG fields.
      if (!serializeForUndo)
      {
        SoftInputLevel = model.SoftInputLevel;
        AverageInputLevel = model.AverageInputLevel;
        LoudInputLevel = model.LoudInputLevel;
        MSGCurves = new Dictionary<int, Curve>();
        // Only non-null slots are copied, and each keeps its array index: slots [0]=a, [1]=null,
        // [2]=b give keys 0 and 2.
        for (int i = 0; i < model.MSGCurves.Length; i++)
        {
          if (model.MSGCurves[i] != null)
          {
            MSGCurves.Add(i, model.MSGCurves[i]);
          }
        }

        // An all-null array becomes null instead of an empty dictionary, which matches what
        // deserialization leaves when the stream holds no MSG curves.
        if (MSGCurves.Count == 0)
        {
          MSGCurves = null;
        }
      }

      // The measured curve is kept only when it exists and the adapter reports the data as
      // available; otherwise field 6 is left out.
      if (model.RECDMeasuredCurve != null && model.ModelAdapter.IsRECDMeasuredCurveDataAvailable())
      {
        RECDMeasuredCurve = model.RECDMeasuredCurve;
      }

      // Enum values are stored as Int32 so they can be written with WriteInt32 and cast back by
      // the reader.
      RECDType = (Int32)model.CurrentRECDType;
      REUGType = (Int32)model.CurrentREUGType;
      nHlToEHl = (Int32)model.nHLtoeHL;
      TransducerType = (Int32)model.CurrentTransducerType;

      // Custom RECD and REUG curves are captured only under the DSL formula; with other formulas
      // fields 12 and 13 are left out.
      if (((IFittingMdaV1)audiologyInstrument.FittingMDA).FittingFormula == FittingFormula.DSL)
      {
        // A blank new Curve() is still written, as field 12 with a count of zero, and reads back
        // as an empty curve rather than null.
        if (model.CustomRECD.CustomDisplayCurve != null)
        {
          // If Serialize for undo is true then don't zero out curve
          // (Undo needs prior stored settings)
          //  Disp Table clears curve on change - don't zero out curve on switch to fm ref.
          CustomRECDCurve = (serializeForUndo || RECDType != (byte)Rfit_Type.Rfit_Hdset)
                                    ? model.CustomRECD.CustomDisplayCurve : new Curve();
        }

        // Outside undo, the REUG display curve is kept only for REUG types that
        // IsDSLv5CustomREUGCurve accepts; any other type gets an empty curve.
        if (model.CustomREUG.CustomDisplayCurve != null)
        {
          // If Serialize for undo is true then don't zero out curve (for Undo)
          CustomREUGCurve = (serializeForUndo || EnumExtensions.IsDSLv5CustomREUGCurve((Reug_Type)REUGType))
                                     ? model.CustomREUG.CustomDisplayCurve : new Curve();
        }
      }

      // When the block is valid, the response curves and the model error are captured and the flag
      // is set; for definitions that support advanced real-ear measurement but have no valid
      // block, the flag is set false and fields 14 to 16 are left out.
      if(((AudiologyInstrumentBase)audiologyInstrument).IsMemoryBlockValidToSerialize(SerializationMemoryBlock.RealEarMeasurement))
      {
        AREResponseCurves = model.GetAdvanceRealEarResponsesWithoutAddingDirectPath();
        AREModelErrorCurve = model.GetAdvancedRealEarModelError();
        AREReadyToSerialize = true;
      }
      else if(audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarMeasurement))
      {
        AREReadyToSerialize = false;
      }
      ClientType = (Int32)model.CurrentClientType;
      // Auto-REM data is captured only for definitions that support RedoxIntegration; outside
      // undo, a present curve is kept only when REUGType is Nal_Nl2 and is otherwise replaced by
      // an empty curve.
      if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RedoxIntegration))
      {
        if (model.CustomREUGCurveForAutoREM.CustomDisplayCurve != null)
        {
          // If Serialize for undo is true then don't zero out curve
          // (Undo needs prior stored settings)
          CustomREUGCurveForAutoREM = (serializeForUndo || REUGType == (byte)Reug_Type.Nal_Nl2) ? model.CustomREUGCurveForAutoREM.CustomDisplayCurve : new Curve();
        }

        // A null model error leaves the field null, so field 20 is not written.
        if (model.AutoRealEarModelError != null)
        {
          // If Serialize for undo is true then don't zero out curve (for Undo)
          AutoREMModelErrorCurve = (serializeForUndo || REUGType == (byte)Reug_Type.Nal_Nl2) ? model.AutoRealEarModelError : new Curve();
        }
        // If the feature is unsupported this stays false, yet field 21 is still written on every
        // Serialize.
        UseAutoREMModelError = model.UseAutoREMModelError;
      }

    }

    /// <summary>
    /// Small routine dumping out first cut of contents for testing purpose
    /// </summary>
    private void DumpOutputForDebug()
    {
      // Prints most captured values to the console, with curves and dictionaries shown through
      // ToString; the auto-REM fields are not printed.
      Console.WriteLine("SoftInputLevel : {0}", SoftInputLevel);
      Console.WriteLine("_averageInputLevel : {0}", AverageInputLevel);
      Console.WriteLine("_loudInputLevel : {0}", LoudInputLevel);
      if (MSGCurves != null)
      {
        Console.WriteLine("MSGCurves: " + MSGCurves.ToString());
      }

      if (RECDMeasuredCurve != null)
      {
        Console.WriteLine("_RECDMeasuredCurve: " + RECDMeasuredCurve.ToString());
      }

      Console.WriteLine("_RECDType : {0}", RECDType);
      Console.WriteLine("_REUGType : {0}", REUGType);
      Console.WriteLine("_nHlToEHl : {0}", nHlToEHl);
      Console.WriteLine("_transducerType : {0}", TransducerType);

      if (CustomRECDCurve != null)
      {
        Console.WriteLine("_customRECDCurve: " + CustomRECDCurve.ToString());
      }

      if (CustomREUGCurve != null)
      {
        Console.WriteLine("_customREUGCurve: " + CustomREUGCurve.ToString());
      }

      if (AREResponseCurves != null)
      {
        Console.WriteLine("AREResponseCurves:");
        foreach (KeyValuePair<InputLevel, Curve> kvp in AREResponseCurves)
        {
          Console.WriteLine("InputLevel: {0}", kvp.Key);
          Console.WriteLine("AREResponseCurve: " + kvp.Value.ToString());
        }
      }

      if (AREModelErrorCurve != null)
      {
        Console.WriteLine("_AREModelErrorCurve: " + AREModelErrorCurve.ToString());
      }

      Console.WriteLine("_AREReadyToSerialize : {0}", AREReadyToSerialize);
      Console.WriteLine("_clientType : {0}", ClientType);
    }

    #endregion

    #region IGpbSerializable Members

      /// <summary>
      /// This must add up exactly what Serialize writes, field by field and under the same null
      /// checks; a field added to one method and not the other makes the computed size disagree
      /// with the bytes written.
      /// </summary>
      public int ComputeSize()
    {
      int size = 0;
      size += CodedOutputStream.ComputeInt32Size(1, Version);
      size += CodedOutputStream.ComputeInt32Size(2, SoftInputLevel);
      size += CodedOutputStream.ComputeInt32Size(3, AverageInputLevel);
      size += CodedOutputStream.ComputeInt32Size(4, LoudInputLevel);
      if (MSGCurves != null)
      {
        // Each MSG entry counts its key, field 11, plus its curve, field 5, which is the same pair
        // Serialize writes.
        foreach (KeyValuePair<int, Curve> msgCurve in MSGCurves)
        {
          size += CodedOutputStream.ComputeInt32Size(11, msgCurve.Key);
          size += ComputeCurveSize(5, msgCurve.Value);
        }
      }
      if (RECDMeasuredCurve != null)
      {
        size += ComputeCurveSize(6, RECDMeasuredCurve);
      }
      size += CodedOutputStream.ComputeInt32Size(7, RECDType);
      size += CodedOutputStream.ComputeInt32Size(8, REUGType);
      size += CodedOutputStream.ComputeInt32Size(9, nHlToEHl);
      size += CodedOutputStream.ComputeInt32Size(10, TransducerType);
      if (CustomRECDCurve != null)
      {
        size += ComputeCurveSize(CustomRECDCurveField, CustomRECDCurve);
      }
      if (CustomREUGCurve != null)
      {
        size += ComputeCurveSize(CustomREUGCurveField, CustomREUGCurve);
      }
      if (AREResponseCurves != null)
      {
        foreach (KeyValuePair<InputLevel, Curve> kvp in AREResponseCurves)
        {
          size += CodedOutputStream.ComputeInt32Size(AREResponseCurvesInputLevelField, (Int32)kvp.Key);
          size += ComputeCurveSize(AREResponseCurvesField, kvp.Value);
        }
      }
      if (AREModelErrorCurve != null)
      {
        size += ComputeCurveSize(AREModelErrorCurveField, AREModelErrorCurve);
      }
      // The two bools and ClientType are counted unconditionally, matching Serialize.
      size += CodedOutputStream.ComputeBoolSize(AREReadyToSerializeField, AREReadyToSerialize);
      size += CodedOutputStream.ComputeInt32Size(ClientTypeField, ClientType);
      if (CustomREUGCurveForAutoREM != null)
      {
        size += ComputeCurveSize(CustomREUGCurveForAutoREMField, CustomREUGCurveForAutoREM);
      }
      if (AutoREMModelErrorCurve != null)
      {
        size += ComputeCurveSize(AutoREMModelErrorField, AutoREMModelErrorCurve);
      }
      size += CodedOutputStream.ComputeBoolSize(UseAutoREMModelErrorField, UseAutoREMModelError);
      return size;
    }

    

    /// <summary>
    /// Counts one tagged Int32 for the point count, then an untagged Int32 key and an untagged
    /// double for each point; a 3-point curve is one tagged count followed by three key/double
    /// pairs.
    /// </summary>
    private int ComputeCurveSize(int curveField, Curve curve)
    {
      int size = 0;
      // The curve must be non-null; every caller checks for null before calling.
      size += CodedOutputStream.ComputeInt32Size(curveField, curve.Count);
      for (int ix = 0; ix < curve.Count; ix++)
      {
        size += CodedOutputStream.ComputeInt32SizeWithoutTag(curve.GetKey(ix));
        size += CodedOutputStream.ComputeDoubleSizeWithoutTag(curve.GetByIndex(ix));
      }
      return size;
    }

    /// <summary>
    /// Version goes first so it is checked before the other fields are applied; each dictionary key
    /// must come directly before its curve, and the other fields are order-independent for the
    /// reader.
    /// </summary>
    public void Serialize(CodedOutputStream stream)
    {
      stream.WriteInt32(VersionField, Version);
      stream.WriteInt32(SoftLevelField, SoftInputLevel);
      stream.WriteInt32(AverageLevelField, AverageInputLevel);
      stream.WriteInt32(LoudLevelField, LoudInputLevel);
      if (MSGCurves != null)
      {
        foreach (KeyValuePair<int, Curve> msgCurve in MSGCurves)
        {
          // The key is written before its curve because DeserializeField stores the key and
          // attaches it to the next curve it reads.
          stream.WriteInt32(MSGCurveIndexField, msgCurve.Key);
          SerializeCurve(stream, MSGCurvesField, msgCurve.Value);
        }
      }
      if (RECDMeasuredCurve != null)
      {
        SerializeCurve(stream, RECDCurvesField, RECDMeasuredCurve);
      }
      stream.WriteInt32(RECDTypeField, RECDType);
      stream.WriteInt32(REUGTypeField, REUGType);
      stream.WriteInt32(NHLTOEHLField, nHlToEHl);
      stream.WriteInt32(TransducerTypeField, TransducerType);
      if (CustomRECDCurve != null)
      {
        SerializeCurve(stream, CustomRECDCurveField, CustomRECDCurve);
      }
      if (CustomREUGCurve != null)
      {
        SerializeCurve(stream, CustomREUGCurveField, CustomREUGCurve);
      }
      if (AREResponseCurves != null)
      {
        foreach (KeyValuePair<InputLevel, Curve> kvp in AREResponseCurves)
        {
          stream.WriteInt32(AREResponseCurvesInputLevelField, (Int32)kvp.Key);
          SerializeCurve(stream, AREResponseCurvesField, kvp.Value);
        }
      }
      if (AREModelErrorCurve != null)
      {
        SerializeCurve(stream, AREModelErrorCurveField, AREModelErrorCurve);
      }
      // These three fields are always written, whatever was captured.
      stream.WriteBool(AREReadyToSerializeField, AREReadyToSerialize);
      stream.WriteInt32(ClientTypeField, ClientType);
      if (CustomREUGCurveForAutoREM != null)
      {
        SerializeCurve(stream, CustomREUGCurveForAutoREMField, CustomREUGCurveForAutoREM);
      }
      if (AutoREMModelErrorCurve != null)
      {
        SerializeCurve(stream, AutoREMModelErrorField, AutoREMModelErrorCurve);
      }
      stream.WriteBool(UseAutoREMModelErrorField, UseAutoREMModelError);
    }

    /// <summary>
    /// Points are written in index order 0 to Count-1 with no tags, so the reader needs the count
    /// first to know how many pairs follow.
    /// </summary>
    private void SerializeCurve(CodedOutputStream stream, int curveField, Curve curve)
    {
      stream.WriteInt32(curveField, curve.Count);
      for (int ix = 0; ix < curve.Count; ix++)
      {
        stream.WriteInt32WithoutTag(curve.GetKey(ix));
        stream.WriteDoubleWithoutTag(curve.GetByIndex(ix));
      }
    }

    /// <summary>
    /// Called once for each field found in the stream. Single-value fields are overwritten, keyed
    /// curves are added to dictionaries, and unknown field numbers fall to the default case, which
    /// does nothing.
    /// </summary>
    public void DeserializeField(int fieldNumber, CodedInputStream stream)
    {
      switch (fieldNumber)
      {
        case VersionField:
          var version = stream.ReadInt32();
          // If the stream has no version field, this check never runs.
          if(version != Version)
          {
            throw new AudiologyException("Deserialized Model Version does not match stored version number.");          
          }
          break;
        case SoftLevelField:
          SoftInputLevel = stream.ReadInt32();
          break;
        case AverageLevelField:
          AverageInputLevel = stream.ReadInt32();
          break;
        case LoudLevelField:
          LoudInputLevel = stream.ReadInt32();
          break;
        case MSGCurveIndexField:
          // Only stored here; the next MSGCurvesField entry uses it as its dictionary key.
          _msgCurveIndex = stream.ReadInt32();
          break;
        case MSGCurvesField:
          int msgCurveCount = stream.ReadInt32();
          Curve msgCurve = DeserializeCurve(stream, msgCurveCount);
          if (MSGCurves == null)
          {
            MSGCurves = new Dictionary<int, Curve>();
          }
          // Add throws if two curves arrive with the same index; a curve with no index before it
          // reuses the previous index, or 0 at the start.
          MSGCurves.Add(_msgCurveIndex, msgCurve);
          break;
        case RECDCurvesField:
          int recdCurveCount = stream.ReadInt32();
          RECDMeasuredCurve = DeserializeCurve(stream, recdCurveCount);
          break;
        case RECDTypeField:
          RECDType = stream.ReadInt32();
          break;
        case REUGTypeField:
          REUGType = stream.ReadInt32();
          break;
        case NHLTOEHLField:
          nHlToEHl = stream.ReadInt32();
          break;
        case TransducerTypeField:
          TransducerType = stream.ReadInt32();
          break;
        case CustomRECDCurveField:
          int customRecdCurveCount = stream.ReadInt32();
          CustomRECDCurve = DeserializeCurve(stream, customRecdCurveCount);
          break;
        case CustomREUGCurveField:
          int customReugCurveCount = stream.ReadInt32();
          CustomREUGCurve = DeserializeCurve(stream, customReugCurveCount);
          break;
        case AREResponseCurvesInputLevelField:
          // The value is cast to InputLevel without a range check and is kept until the next
          // field-14 curve arrives.
          _areInputLevel = (InputLevel)stream.ReadInt32();
          break;
        case AREResponseCurvesField:
          int arResponseCurveCount = stream.ReadInt32();
          Curve arResponseCurve = DeserializeCurve(stream, arResponseCurveCount);
          if (AREResponseCurves == null)
          {
            AREResponseCurves = new Dictionary<InputLevel, Curve>();
          }
          // The same pairing rule as MSG curves applies: a duplicate input level makes Add throw.
          AREResponseCurves.Add(_areInputLevel, arResponseCurve);
          break;
        case AREModelErrorCurveField:
          int arModelErrorCurveCount = stream.ReadInt32();
          AREModelErrorCurve = DeserializeCurve(stream, arModelErrorCurveCount);
          break;
        case ClientTypeField:
          ClientType = stream.ReadInt32();
          break;
        case AREReadyToSerializeField:
          AREReadyToSerialize = stream.ReadBool();
          break;
        case CustomREUGCurveForAutoREMField:
          int customReugCurveAutoREMCount = stream.ReadInt32();
          CustomREUGCurveForAutoREM = DeserializeCurve(stream, customReugCurveAutoREMCount);
          break;
        case AutoREMModelErrorField:
          int arAutoREMModelErrorCurveCount = stream.ReadInt32();
          AutoREMModelErrorCurve = DeserializeCurve(stream, arAutoREMModelErrorCurveCount);
          break;
        case UseAutoREMModelErrorField:
          UseAutoREMModelError = stream.ReadBool();
          break;
        default:
          break;
      }

    }

    /// <summary>
    /// Reads curveCount key/double pairs in the order SerializeCurve wrote them; a count of 0
    /// returns an empty curve.
    /// </summary>
    private Curve DeserializeCurve(CodedInputStream stream, int curveCount)
    {
      Curve curve = new Curve(curveCount);
      for (int ix = 0; ix < curveCount; ix++)
      {
        int ckey = stream.ReadInt32();
        double cvalue = stream.ReadDouble();
        curve.Add(ckey, cvalue);
      }
      return curve;
    }


    /// <summary>
    /// Hands DeserializeField to the stream as its per-field callback. The dictionaries are added
    /// to and never cleared, so reading into an instance that already holds a key makes Add throw.
    /// </summary>
    public void BeginDeserialize(CodedInputStream stream)
    {
      stream.BeginDeserialize(DeserializeField);
    }

    /// <summary>
    /// Nothing is post-processed after reading; the fields keep whatever DeserializeField set.
    /// </summary>
    public void EndDeserialize()
    {
    }

    #endregion
  }
}
