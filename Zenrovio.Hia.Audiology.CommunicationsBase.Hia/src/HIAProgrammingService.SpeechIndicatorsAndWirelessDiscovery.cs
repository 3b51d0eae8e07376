/*
 * Reads, computes and writes hearing-aid memory for the programming service: it compares the
 * self-check RAM and EEPROM blocks, fills the voice notification directory with entry addresses,
 * syllabus data and delta-dB offsets, downloads speech indicator wave data, stamps the aid's side,
 * and forwards wireless programmer commands. Instrument-level methods cast the audiology handle
 * and instrument to HIA and engineering types, stage parameter values in the instrument's firmware
 * data, then capture a write transaction for the affected content types and send it. Wireless
 * methods fetch the command interface from _instrumentProgrammer on every call, do nothing when it
 * is null, and hand EngineeringException to ExceptionMapper.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using log4net;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using ProgrammerHandleParser = Zenrovio.Hia.HardwareProgrammer.ProgrammerHandleParser;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
  /// <summary>
  /// Provides general access to HIA Programming service strongly typed to HIA types.
  /// </summary>
  public partial class HIAProgrammingService : IProgrammingService, IDisposable, IHearingAidFirmwareUpgradeProgress
  {
    /// <summary>
    /// Ensure that ram and eeprom blocks are identical -- throws SelfDiagnosticsException
    /// if different
    /// </summary>
    /// <param name="side"></param>
    /// <param name="aiHandle"></param>
    public void ValidateSelfCheckIsConsistent(Side side, IAudiologyInstrumentHandle aiHandle)
    {
      try
      {
        // The handle must be a HiaAudiologyInstrumentHandle; any other implementation fails this
        // cast with InvalidCastException, which the EngineeringException handler below does not
        // catch.
        HiaAudiologyInstrumentHandle instrumentHandle = (HiaAudiologyInstrumentHandle)aiHandle;
        MemoryTypeID ramID, eepromID;
        // Instruments with either BMP184 feature keep their self-check copy in block 2 of the
        // BMP184 layout; all others use self-check block 1. The RAM and EEPROM IDs are chosen as a
        // matching pair in both branches.
        if (instrumentHandle.HIAFirmwareDefinitionSupport.AudiologyInstrument.HasAny(new AudiologyFeature[]
                        {AudiologyFeature.BMP184CP, AudiologyFeature.MultipleBMP184CP}))
        {
          ramID = MemoryTypeID.Bmp184SelfCheckBlock2RAM;
          eepromID = MemoryTypeID.Bmp184SelfCheckBlock2EEPROM;
        }
        else
        {
          ramID = MemoryTypeID.SelfCheckBlock1RAM;
          eepromID = MemoryTypeID.SelfCheckBlock1EEPROM;
        }
        // Obtain the Firmware Data object from the handle
        IFirmwareData fd = instrumentHandle.FirmwareData;
        // Obtain the Instrument Handle from the handle
        InstrumentHandle handle = instrumentHandle.EngineeringHandle;
        // Read the Self-Check RAM and Self-Check EEPROM blocks
        IMemoryReadTransaction readTxn = handle.GetLiveInstrumentMemoryBlocks(fd).CreateReadTransaction(fd, new MemoryTypeID[] { ramID, eepromID }, true);
        // Both blocks are read from the aid in one transaction; the results are then looked up in
        // the transaction's own block collection rather than in fd.
        _instrumentProgrammer.Read(handle, readTxn);
        // Pull out our actual data references
        IMemoryBlockData ramBlockData = readTxn.MemoryBlockCollection.CreateOrFind(ramID);
        // CreateOrFind is used for both IDs, so the blocks just read are returned by the same IDs
        // requested above.
        IMemoryBlockData eepromBlockData = readTxn.MemoryBlockCollection.CreateOrFind(eepromID);
        //execute exact byte by byte comparison
        int length = ramBlockData.Length;
        // The RAM block's length sets how many bytes are compared; the EEPROM copy is read with
        // that same length, so both arrays have equal size.
        byte[] ramBlockDataArray = new byte[length];
        ramBlockData.GetDataRange(0, ref ramBlockDataArray, 0, length);
        byte[] eepromBlockDataArray = new byte[length];
        eepromBlockData.GetDataRange(0, ref eepromBlockDataArray, 0, length);
        // Stops at the first differing byte and reports the side; identical blocks let the method
        // return without a result.
        for (int i = 0; i < length; i++)
        {
          if (eepromBlockDataArray[i] != ramBlockDataArray[i])
          {
            throw new SelfDiagnosticsException(side, "Self-Check RAM and EEPROM blocks are different");
          }
        }
      }
      catch (EngineeringException e)
      {
        // Engineering-layer failures from the read are handed to ExceptionMapper for translation
        // into the service's own exception types.
        ExceptionMapper.MapAndThrowEngineeringException(e);
      }
    }

    /// <summary>
    /// Update the Speech Indicator directory.
    /// </summary>
    /// <param name="side"></param>
    /// <param name="AudiologyInstrumentHandle"></param>
    /// <param name="AudiologyInstrument"></param>
    public void UpdateSpeechIndicatorDirectory(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument)
    {
      HiaAudiologyInstrumentHandle instrumentHandle = (HiaAudiologyInstrumentHandle)AudiologyInstrumentHandle;
      HIAInstrument hiaInstrument = (HIAInstrument)AudiologyInstrument;

      // Via the Firmware Support,, read the Voice Notification Directory Parameters.
      ReadTransactionInstructions audiologyInstructions = new ReadTransactionInstructions(side, _instrumentProgrammer.Programmer.Handle.ToString(), InstrumentContentTypes.VoiceNotificationDirectory, false);
      // Reads the current voice notification directory from the aid and applies it to the firmware
      // data, so the offsets below are computed from what the aid holds now rather than from
      // earlier staged values.
      IInstrumentReadTransaction audiologyInstrumentReadTxn = ReadAndCreateTransaction(AudiologyInstrumentHandle, audiologyInstructions);

      // Inject the read transaction into the FirmwareData
      instrumentHandle.FirmwareDefinitionSupport.ApplyReadTransaction(AudiologyInstrumentHandle, AudiologyInstrument, audiologyInstrumentReadTxn, false);

      /****************************************
       * Calculate the Delta-dB field offsets *
       ***************************************/

      int count = GetVoiceNotificationFATMaxEntries(AudiologyInstrument);
      // dbFS holds the digital level of row 0, the reference that each later row's offset is
      // measured against; it stays 0 if row 0 is empty.
      double dbFS = 0;
      // Walks 10 rows for Sirius firmware and 12 for any other, as returned by
      // GetVoiceNotificationFATMaxEntries.
      for (int idx = 0; idx < count; idx++)
      {
        // The syllabus ID is read into countEntry and later used to look up the phrase's digital
        // level.
        int countEntry = Convert.ToInt32(hiaInstrument.GetParamValue(MemoryTypeID.VoiceNotificationDirectory, ParamIdentifier.VNSyllabusID, idx));
        double entryEEPROMAddress = hiaInstrument.GetParamValue(MemoryTypeID.VoiceNotificationDirectory, ParamIdentifier.VNEEPROMAddress, idx);
        // A row counts as populated only when both its syllabus ID and EEPROM address are nonzero;
        // empty rows get a zero offset.
        if ((countEntry != 0) && (entryEEPROMAddress != 0))
        {
          if (idx == 0) // Root Syllabus default has an offset of zero
          {
            // Row 0 defines the reference level, and its own offset is stored as zero.
            dbFS = ((EngineeringInstrument)hiaInstrument).AcousticParameterTranslator.GetPhraseDigitalLevel(countEntry);
            hiaInstrument.SetParamValue(MemoryTypeID.VoiceNotificationDirectory, ParamIdentifier.VoiceNotificationDirectoryDeltaDBOffset, idx, 0, false);
          }
          else
          {
            double dbFSTmp = ((EngineeringInstrument)hiaInstrument).AcousticParameterTranslator.GetPhraseDigitalLevel(countEntry);
            // The offset is reference minus this row's level: with row 0 at -20 and this row at
            // -26, the stored offset is 6. If row 0 was empty, dbFS is still 0 and the same row
            // gets 26.
            double offset = dbFS - dbFSTmp;
            hiaInstrument.SetParamValue(MemoryTypeID.VoiceNotificationDirectory, ParamIdentifier.VoiceNotificationDirectoryDeltaDBOffset, idx, offset, false);
          }
        }
        else
        {
          hiaInstrument.SetParamValue(MemoryTypeID.VoiceNotificationDirectory, ParamIdentifier.VoiceNotificationDirectoryDeltaDBOffset, idx, 0, false);
        }
      }

      /**************************************************
       * Write the Speech Indicator directory changes.  *
       **************************************************/

      WriteTransactionInstructions audiologyInstructionsWriteTrans12 = new WriteTransactionInstructions(side, InstrumentContentTypes.VoiceNotificationDirectory, InstrumentWriteOptions.VolatileAndNonVolatile | InstrumentWriteOptions.RecalculateDataAfterWrite);
      // Writes only the directory content type, to volatile and non-volatile memory, with data
      // recalculated after the write.
      IInstrumentWriteTransaction audiologyInstrumentWriteTransaction = CaptureInstrumentWriteTransaction(instrumentHandle, audiologyInstructionsWriteTrans12);
      WriteTransaction(instrumentHandle, audiologyInstrumentWriteTransaction, true);
    }

        /// <summary>
        /// Download the Speech indicator waves to the aid with the specified voice index
        /// </summary>
        /// <param name="side">Side to download speech indicators to</param>
        /// <param name="AudiologyInstrumentHandle">The instrument context</param>
        /// <param name="VoiceSetID">The voice set identifier of the voice set to download.  Value of zero will disable Speech Prompts</param>
        public void DownloadSpeechIndicators(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument, int VoiceSetID)
        {
            // Passes true for setEnvironmentDefaults, so environment indicators come from the
            // voice set's default assignments.
            DownloadSpeechIndicators(side, AudiologyInstrumentHandle, AudiologyInstrument, VoiceSetID, true);
        }

    /// <summary>
    /// Download the Speech indicator waves to the aid with the specified voice index
    /// </summary>
    /// <param name="side">Side to download speech indicators to</param>
    /// <param name="AudiologyInstrumentHandle">The instrument context</param>
    /// <param name="VoiceSetID">The voice set identifier of the voice set to download.  Value of zero will disable Speech Prompts</param>
    /// <param name="setEnvironmentDefaults">"If true, Environment indicators are automatically set to voah default assignments set, otherwise Environment indicators will be downloaded from fit"</param>
    public void DownloadSpeechIndicators(Side side, IAudiologyInstrumentHandle AudiologyInstrumentHandle, IAudiologyInstrument AudiologyInstrument, int VoiceSetID, bool setEnvironmentDefaults)
    {
      try
      {
        HiaAudiologyInstrumentHandle instrumentHandle = (HiaAudiologyInstrumentHandle)AudiologyInstrumentHandle;
        EngineeringInstrument engineeringInstrument = (EngineeringInstrument)(HIAInstrument)AudiologyInstrument;
        System.Collections.ObjectModel.Collection<VoiceNotificationDirectoryEntry> directory;
        ushort[] waveData;

        IMemoryBlockData memory;

        // Instruments with this feature use the newer layout, with wave data in Memory10093 and
        // the directory in Memory10094 (see UpdateVoiceNotificationDirectory); others use Memory63
        // and the classic directory block.
        if (AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AT_3fxForAdvancedProductsVoahSupport))
        {
          memory = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Memory10093);
          List<PresentationBeepToneAdjustment> provider = CommonAdjustmentFunctions.Tesla.GetVoiceIndicatorPhraseTypesThisInstrumentSupports(AudiologyInstrument);
          VoicePhraseDataHandler voiceDataHandler = VoicePhraseDataHandler.GetInstance(VoiceSetID, provider);
          List<int> fittedPhraseList = new List<int>();
          List<int> memoryEnvironmentIndicatorList = new List<int>();

          // For every base memory, records its environment value and, when an
          // IMemoryVoicePhraseAdjustment is found, its fitted phrase ID; both lists keep
          // base-memory order.
          foreach (IMemory mem in AudiologyInstrument.BaseMemories)
          {
            memoryEnvironmentIndicatorList.Add((int)mem.MemoryEnvironment);

            // Adjustment names are 1-based: MemoryIndex 0 looks up Memory1IndicatorFrequency. An
            // adjustment of another type becomes null through as, and that memory adds no phrase
            // ID.
            IMemoryVoicePhraseAdjustment phrase = (AudiologyInstrument.Adjustments["Memory" + (mem.MemoryIndex + 1) + "IndicatorFrequency"] as IMemoryVoicePhraseAdjustment);
            if (phrase != null)
            {
              fittedPhraseList.Add(phrase.VoicePhraseUniqueID);
            }
          }

          // Uses environment-based defaults when asked to, or when no fitted phrase ID is nonzero;
          // All returns true on an empty list, so an instrument with no phrase adjustments also
          // takes this branch.
          if (setEnvironmentDefaults || fittedPhraseList.All(p => p == 0))
          {
            // Both handler calls build the directory and wave data for the block's base address
            // and length; this one works from the memory environments, the other from the fitted
            // phrase IDs.
            voiceDataHandler.GetVoiceNotificationData(memory.MemoryBlockSpecification.BaseInstrumentAddress, (uint)memory.Length, out directory, out waveData, memoryEnvironmentIndicatorList);
          }
          else
          {
            voiceDataHandler.GetVoiceNotificationDataForPhrases(memory.MemoryBlockSpecification.BaseInstrumentAddress, (uint)memory.Length, out directory, out waveData, fittedPhraseList);
          }

          // Drops the last element of the generated wave data before it is copied into the block.
          Array.Resize(ref waveData, waveData.Length - 1);
        }
        else
        {
          // The classic layout stages wave data in Memory63.
          memory = engineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Memory63);
          m_log.Info("DownloadSpeechIndicators: Build Voice Indicator Data.");
          // The factory returns an IVoiceData by name; it builds the directory and wave data from
          // the voice set ID and the instrument's VoiceIndicatorVersion.
          IVoiceData voiceDataObj = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
          voiceDataObj.GetVoiceSetDataBlock(VoiceSetID, AudiologyInstrument.VoiceIndicatorVersion, memory.MemoryBlockSpecification.BaseInstrumentAddress, (uint)memory.Length, out directory, out waveData);
        }

        // Nothing is written unless wave data was produced; the directory parameters are staged
        // before the wave bytes are copied into the block.
        if (waveData != null)
        {
          UpdateVoiceNotificationDirectory(AudiologyInstrument, directory);
          m_log.Info("DownloadSpeechIndicators: Copy Voice Indicator Wave Data.");
          // Copies the wave data into the block from offset 0, staging it in the firmware data for
          // the wave-data write below.
          memory.CopyFrom(waveData, 0);

          //Now Write Memory
          m_log.Info("DownloadSpeechIndicators: Voice Indicator Download Start");
          // The directory is written first on both the local and cloud paths, so the aid's
          // directory is updated before any wave data is sent.
          WriteTransactionInstructions audiologyInstructionsVND = new WriteTransactionInstructions(side, InstrumentContentTypes.VoiceNotificationDirectory, InstrumentWriteOptions.VolatileAndNonVolatile | InstrumentWriteOptions.RecalculateDataAfterWrite);
          IInstrumentWriteTransaction audiologyInstrumentWriteTransaction = CaptureInstrumentWriteTransaction(instrumentHandle, audiologyInstructionsVND);

          WriteTransaction(instrumentHandle, audiologyInstrumentWriteTransaction, true);

          // For cloud fittings the wave data is not written through the programmer; the instrument
          // raises a download request carrying the bytes instead.
          if (AudiologyInstrument.IsCloudFitting)
          {
            // Each ushort becomes one byte, element 0 of BitConverter.GetBytes, which is the low
            // byte on little-endian machines, so 0x1234 becomes 0x34.
            byte[] waveDataByteArray = waveData.Select(x => BitConverter.GetBytes(x)[0]).ToArray();
            AudiologyInstrument.OnRemoteFittingVoiceIndicatorDownloadRequested(side.ToString(), 0, waveDataByteArray);
            m_log.Info("DownloadSpeechIndicators: Voice Indicator Download Request sent");
          }
          else
          {
            // Locally, a second transaction writes the wave data content type staged by CopyFrom
            // above.
            audiologyInstructionsVND = new WriteTransactionInstructions(side, InstrumentContentTypes.VoiceNotificationWaveData, InstrumentWriteOptions.VolatileAndNonVolatile | InstrumentWriteOptions.RecalculateDataAfterWrite);
            audiologyInstrumentWriteTransaction = CaptureInstrumentWriteTransaction(instrumentHandle, audiologyInstructionsVND);
            WriteTransaction(instrumentHandle, audiologyInstrumentWriteTransaction, false);
            m_log.Info("DownloadSpeechIndicators: Voice Indicator Download Complete");
          }
        }
        else
        {
          VoiceIndicatorDataException exception = new VoiceIndicatorDataException("Voice Indicator data for Voice Set ID -> " +
              VoiceSetID.ToString(CultureInfo.InvariantCulture) + " either does not exist or is too large.");
          m_log.Error("DownloadSpeechIndicators: Data Error", exception);
          throw exception;
        }
      }
      catch (Zenrovio.Hia.Engineering.EngineeringException exception)
      {
        // Engineering failures from reading, staging or either write are logged here and then
        // handed to ExceptionMapper.
        m_log.Error("DownloadSpeechIndicators: Error", exception);
        ExceptionMapper.MapAndThrowEngineeringException(exception);
      }
    }

    /// <summary>
    /// This will update the Voice Notification directory
    /// so that the index in the collection will be used as the index in the directory
    /// </summary>
    /// <param name="directory">the voice notification directory</param>
    private void UpdateVoiceNotificationDirectory(IAudiologyInstrument AudiologyInstrument, Collection<VoiceNotificationDirectoryEntry> directory)
    {
      // Stages one directory row per collection entry, using each entry's SpeechSetIndex as the
      // row index; ClearVoiceNotificationFAT runs first, so rows not named by any entry keep their
      // default values.
      HIAInstrument instrument = (HIAInstrument)AudiologyInstrument;

      // Clear the FAT table to zeros before assigning new values and defaults.
      ClearVoiceNotificationFAT(AudiologyInstrument);

      int count = 0;
      // dbFS holds the level of the first entry in collection order, the reference for later
      // offsets on the classic layout.
      double dbFS = 0;
      MemoryTypeID memTypeID;
      foreach (VoiceNotificationDirectoryEntry entry in directory)
      {
        // The newer layout stores address, syllabus length and syllabus ID in Memory10094 and
        // stages no delta-dB offset.
        if (AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AT_3fxForAdvancedProductsVoahSupport))
        {
          memTypeID = MemoryTypeID.Memory10094;

          instrument.SetParamValue(memTypeID, ParamIdentifier.Memory10835_VoicePhraseIndexOffset, (int)entry.SpeechSetIndex, entry.SpeechSetEEPROMAddress, false);
          instrument.SetParamValue(memTypeID, ParamIdentifier.Memory10837_VoicePhraseSyllabusLengthOffset, (int)entry.SpeechSetIndex, entry.SpeechSetSyllabusLength, false);
          instrument.SetParamValue(memTypeID, ParamIdentifier.Memory10836_VoicePhraseSyllabusIDOffset, (int)entry.SpeechSetIndex, entry.SpeechSetSyllabusID, false);
        }
        else
        {
          memTypeID = MemoryTypeID.VoiceNotificationDirectory;
          instrument.SetParamValue(memTypeID, ParamIdentifier.VNEEPROMAddress, (int)entry.SpeechSetIndex, entry.SpeechSetEEPROMAddress, false);
          instrument.SetParamValue(memTypeID, ParamIdentifier.VNSyllabusLength, (int)entry.SpeechSetIndex, entry.SpeechSetSyllabusLength, false);
          instrument.SetParamValue(memTypeID, ParamIdentifier.VNSyllabusID, (int)entry.SpeechSetIndex, entry.SpeechSetSyllabusID, false);

          // The phrase level is looked up by syllabus ID through the instrument's acoustic
          // translator.
          double metricDifference = ((EngineeringInstrument)instrument).AcousticParameterTranslator.GetPhraseDigitalLevel((int)entry.SpeechSetSyllabusID);

          // The reference is the first entry in the collection whatever its SpeechSetIndex, unlike
          // UpdateSpeechIndicatorDirectory, which always takes row 0 as reference.
          if (count == 0)
          {
            dbFS = metricDifference;
            instrument.SetParamValue(memTypeID, ParamIdentifier.VoiceNotificationDirectoryDeltaDBOffset, (int)entry.SpeechSetIndex, 0, false);
          }
          else
          {
            // Same rule as the directory update: reference -20 and this entry at -26 give an
            // offset of 6.
            double difference = dbFS - metricDifference;
            instrument.SetParamValue(memTypeID, ParamIdentifier.VoiceNotificationDirectoryDeltaDBOffset, (int)entry.SpeechSetIndex, difference, false);
          }
        }

        // count advances for every entry on both layouts, though only the classic layout reads it.
        count++;
      }
    }

    /// <summary>
    /// Resets every parameter of the directory block, Memory10094 on the newer layout and
    /// VoiceNotificationDirectory otherwise, to its definition's Default on its own channel, giving
    /// a known baseline before new rows are staged.
    /// </summary>
    private void ClearVoiceNotificationFAT(IAudiologyInstrument AudiologyInstrument)
    {
      MemoryTypeID memTypeID;

      if (AudiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AT_3fxForAdvancedProductsVoahSupport))
      {
        memTypeID = MemoryTypeID.Memory10094;
      }
      else
      {
        memTypeID = MemoryTypeID.VoiceNotificationDirectory;
      }

      EngineeringInstrument instrument = (EngineeringInstrument)(HIAInstrument)AudiologyInstrument;
      IParameterCollection pc = instrument.FirmwareData.GetParameterCollection(memTypeID);

      foreach (IParamDefinition paramID in pc.ParameterDefinitionList)
      {
        instrument.SetParamValue(memTypeID, paramID.ParameterIdentifier, (int)paramID.Channel, paramID.Default);
      }
    }

    /// <summary>
    /// Returns the directory row count, 10 for Sirius firmware and 12 for any other; here only
    /// UpdateSpeechIndicatorDirectory uses it.
    /// </summary>
    private int GetVoiceNotificationFATMaxEntries(IAudiologyInstrument AudiologyInstrument)
    {
      int count;

      if (AudiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Sirius)
      {
        count = 10;
      }
      else
      {
        count = 12;
      }
      return count;
    }

    /// <summary>
    /// Stages the new side on the instrument, updates the fit time, refreshes the live memory view
    /// and writes the fitting MDA and global parameters directly through _instrumentProgrammer.
    /// </summary>
    public void SetAidSide(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, Side side)
    {
      // Only Left and Right are accepted; any other Side value fails before anything is changed.
      if (side != Side.Right && side != Side.Left)
      {
        throw new ArgumentException("Side must be left or right", "side");
      }

      HiaAudiologyInstrumentHandle handle = (HiaAudiologyInstrumentHandle)audiologyHandle;
      HIAInstrument instr = (HIAInstrument)ai;
      EngineeringInstrument eInstr = (EngineeringInstrument)instr;
      // The engineering handle is kept for the direct write at the end of the method.
      InstrumentHandle handleOld = handle.EngineeringHandle;

      ai.Side = side;

      var mda = ai.FittingMDA as IFittingMdaV1;
      if (mda != null)
      {
        // A fit time equal to the Unix epoch is left untouched; any other value is replaced with
        // the current local time.
        if (mda.FitTime != new DateTime(1970, 1, 1, 0, 0, 0, 0))
        {
          mda.FitTime = DateTime.Now;
        }
      }

      // ProductSideSelection is 1 for Right and 2 for Left.
      instr.SetParamValue(MemoryTypeID.Memory551, ParamIdentifier.ProductSideSelection, side == Side.Right ? 1 : 2);
      IPhysicalMemoryBlockCollection live = handle.EngineeringHandle.GetLiveInstrumentMemoryBlocks(eInstr.FirmwareData);
      // Updates the live block collection from the staged firmware data for the blocks given by
      // Memory551 and Memory33, so the live view carries the new side value.
      live.Copy(eInstr.FirmwareData.MemoryBlockCollection, MemoryTypeID.Memory551, MemoryTypeID.Memory33);
      //I am -not- using the Write from HiaAudiologyInstrumentHandle (or means of that sort), as the current path handles
      //this without involving anything at the 'Audiology' level.

      InstrumentContentTypes contentTypes = InstrumentContentTypes.FittingMda | InstrumentContentTypes.GlobalParameters;


      // Families in the 2.4 GHz wireless group also need both wireless information blocks and
      // CM3_RAM written.
      if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
      {
        contentTypes |= InstrumentContentTypes.WirelessInformation1;
        contentTypes |= InstrumentContentTypes.WirelessInformation2;
        contentTypes |= InstrumentContentTypes.CM3_RAM;
      }

      // Writes to volatile and non-volatile memory, without the RecalculateDataAfterWrite option
      // used by the speech indicator writes.
      WriteTransactionInstructions transactionInstructions = new WriteTransactionInstructions(default(Side), contentTypes, InstrumentWriteOptions.VolatileAndNonVolatile);

      InstrumentWriteTransaction txn = (InstrumentWriteTransaction)handle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(handle, transactionInstructions);
      // Sends the captured memory transaction with the engineering handle instead of going through
      // WriteTransaction.
      _instrumentProgrammer.Write(handleOld, txn.MemoryWriteTransaction, true, false);
    }

    /// <summary>
    /// Figures out if the hardware tool is a 2.4 GHz wireless device
    /// </summary>
    public bool IsProgrammerWireless()
    {
      // If there is no programmer to talk to...
      if (_programmer == null)
      {
        // This check uses the _programmer field, while the wireless commands below go through
        // _instrumentProgrammer.
        return false;
      }

      // If there is no wireless capabilities... then there is no hope to talk to the device.
      if (_programmer.GetWirelessCommands() == null)
      {
        return false;
      }

      // Otherwise you have everything you need to
      return true;
    }

        /// <summary>
        /// Examines the handle to figure out if the programmer is local or remote.
        /// </summary>
        /// <returns><c>true</c>, IFF it is a remote handle.</returns>
        public bool IsProgrammerRemote()
        {
            // If there is no programmer to talk to...
            if (_programmer == null)
            {
                return false;
            }

            // Remote status comes only from parsing the programmer's handle string.
            var parserResults = ProgrammerHandleParser.ParseHandle(_programmer.Handle);

            return parserResults.IsRemote;
        }

    public void SetFrequencyBand(byte FrequencyBand)
    {
      // Each wireless method fetches the command interface fresh; when it is null the call returns
      // without doing anything.
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          programmer.SetFrequency(FrequencyBand);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }

    public void SetTemporaryFrequencyBand(byte FrequencyBand)
    {
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          programmer.SetTemporaryFrequencyBand(FrequencyBand);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }

    public byte GetFrequencyBand()
    {
      // Returns 0 when there is no wireless command interface.
      byte FrequencyBand = 0;
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          FrequencyBand = programmer.GetFrequency();
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }

      return FrequencyBand;
    }

    public byte GetTemporaryFrequencyBand()
    {
      // Returns 0 when there is no wireless command interface, as GetFrequencyBand does.
      byte FrequencyBand = 0;
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          FrequencyBand = programmer.GetTemporaryFrequencyBand();
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }

      return FrequencyBand;
    }

    public WirelessAidDiscoveryInfo[] DiscoverWirelessAids(bool flush)
    {

      Dictionary<string, AidDiscoveryData> aidList = null;
      WirelessAidDiscoveryInfo[] aidDiscoveryInfo = null;
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          // flush is passed straight to the programmer's discovery call.
          aidList = programmer.DiscoverAids(flush);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }

        // Converts the discovery dictionary into the service's info array; with no wireless
        // interface the method returns null instead.
        aidDiscoveryInfo = ConvertAidList(aidList);
      }

      return aidDiscoveryInfo;
    }

    /// <summary>
    /// Get all BLE availables
    /// </summary>
    /// <param name="performRSSIFiltering">
    /// if <c>true</c>, performs a RSSI filtering before returning
    /// available addresses
    /// </param>
    /// <returns><c>List<BLEConnectionAddressAndCharacteristics></c> or
    /// <c>null</c>
    /// if there is no wireless programmer or BLE programmer</returns>
    public List<BLEConnectionAddressAndCharacteristics> GetAllBLEAddresses(bool performRSSIFiltering = true)
    {
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      try
      {
        // A null interface or one without BLE support fails the is check, so the method falls
        // through to return null.
        if (programmer is IBLEWirelessProgrammer)
        {
          IBLEWirelessProgrammer bleProgrammer = (IBLEWirelessProgrammer)programmer;
          return bleProgrammer.GetAllBLEAddresses(performRSSIFiltering);
        }
      }
      catch (EngineeringException exception)
      {
        ExceptionMapper.MapAndThrowEngineeringException(exception);
      }
      return null;
    }


    /// <summary>
    /// This function is used to discover aids BLE style, returns
    /// a valid <see cref="WirelessAidDiscoveryInfo"/> object
    /// containing 1 aid or a <c>null</c> if no aids connected successfully,
    /// if there is no bluetooth programmer or exception was thrown
    /// </summary>
    /// <param name="connectionAddressAndStatus">
    /// Expecting a valid <see cref="BLEConnectionAddressAndCharacteristics"/>
    /// connection address and characteristics object
    /// </param>
    /// <returns>single <see cref="WirelessAidDiscoveryInfo"/> object</returns>
    public WirelessAidDiscoveryInfo DiscoverOneAid(BLEConnectionAddressAndCharacteristics connectionAddressAndStatus)
    {
      WirelessAidDiscoveryInfo aidDiscoveryInfo = null;
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer is IBLEWirelessProgrammer)
      {
        AidDiscoveryData data = null;
        IBLEWirelessProgrammer bleProgrammer = (IBLEWirelessProgrammer)programmer;
        try
        {
          // On success, data holds the discovery result for the single address given.
          data = bleProgrammer.DiscoverOneAid(connectionAddressAndStatus);
        }
        catch (EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
        //This process expects there to be an instrument connected
        //we won't proceed if that is not the case
        if (data != null)
        {
          // The info is keyed by the BLE address string; a null discovery result leaves the return
          // value null.
          aidDiscoveryInfo = ConvertAid(connectionAddressAndStatus.BLEAddress.ToString(), data);
        }
      }
      return aidDiscoveryInfo;
    }

    public void AssignAidToASide(Side side, string Address, bool needsSecurity = true, bool isPublicAddress = true)
    {
      // The side is turned into a programmer channel by SideChannelMapper with the engineering
      // programming handle, then assigned as for an explicit channel.
      AssignAidToAProgrammerChannel((uint)HIAProgrammingService.SideChannelMapper.MapSideToChannel(this._engineeringProgrammingHandle, side), Address, needsSecurity, isPublicAddress);
    }

    public void AssignAidToAProgrammerChannel(uint channel, string Address, bool needsSecurity = true, bool isPublicAddress = true)
    {
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          // The numeric channel is cast to ProgrammerChannel; needsSecurity and isPublicAddress
          // are passed through unchanged.
          programmer.SetProgrammerChannel((ProgrammerChannel)channel, Address, needsSecurity, isPublicAddress);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }

    public void StopOneConnection(string Address)
    {
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          programmer.StopOneConnection(Address);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }

    public void StopSession()
    {
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        try
        {
          programmer.StopSession();
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }

    #region GainMapping

    public void GetWirelessAidLevels(Side side, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out ushort WirelessChannel, out byte Antenna)
    {
      // Every out value starts at 0, so callers get zeros when there is no wireless interface.
      SignalLevel = 0;
      NoiseLevel = 0;
      BatteryLevel = 0;
      BatteryPercent = 0;
      WirelessChannel = 0;
      Antenna = 0;
      IWirelessProgrammer programmer = _instrumentProgrammer.GetWirelessCommands();
      if (programmer != null)
      {
        // The side is mapped to a channel the same way as in AssignAidToASide.
        ulong channel = SideChannelMapper.MapSideToChannel(this._engineeringProgrammingHandle, side);
        try
        {
          programmer.GetProgrammerChannelLevels((ProgrammerChannel)channel, out SignalLevel,
              out NoiseLevel, out BatteryLevel, out BatteryPercent, out WirelessChannel, out Antenna);
        }
        catch (Zenrovio.Hia.Engineering.EngineeringException exception)
        {
          // Outputs are zeroed again before ExceptionMapper handles the error, discarding anything
          // the failed call may already have written.
          SignalLevel = 0;
          NoiseLevel = 0;
          BatteryLevel = 0;
          BatteryPercent = 0;
          WirelessChannel = 0;
          Antenna = 0;
          ExceptionMapper.MapAndThrowEngineeringException(exception);
        }
      }
    }
    #endregion
  }
}
