/*
 * Holds MemoryBlockDefinition objects in list order and keeps two lookup maps, one from a block's
 * integer ID and one from its name, each pointing at the block's list position. Each member that
 * adds, inserts, removes or replaces a block updates both maps and subscribes to or unsubscribes
 * from the block's ID-change event. ResequenceInnerDictionary rewrites positions after the list
 * shifts. On this base the collection copies data between compatible blocks and loads a text
 * firmware image into named blocks. It also builds write transactions from a cloned snapshot,
 * restores instrument state from a failed one and applies read results back.
 */
using System.IO;
using System.Text;
using System;
using System.Linq;
using System.Collections;
using System.Diagnostics;
using Zenrovio.Hia;
using Zenrovio.Hia.Engineering;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// Containing class for MemoryBlock definitions.
    /// One such collection is typically associated with a device data/communications class
    /// Additionally, sub-collections of MemoryBlock definitions can be copied from one collection to another
    /// </summary>
	// Class MemoryBlockCollection
    public class MemoryBlockCollection : List<MemoryBlockDefinition>, IMemoryBlockSpecifications, IMemoryBlockDataCollection
	{

        public enum Properties
        {
            Unknown = 0,
            MemoryBlockDefinition
        }

        #region Data Members

        /// <summary>
        /// Version number; changing it through Version marks the collection modified.
        /// </summary>
        int m_Version;
        /// <summary>
        /// Collection-level modified flag; the DefinitionModified getter also reports true when any
        /// contained block is modified.
        /// </summary>
        bool m_DefinitionModified;
        /// <summary>
        /// Maps a block's integer ID to its list index. Add, Insert and Remove key it by MemoryID;
        /// RemoveAt and ResequenceInnerDictionary use the integer MemoryType.
        /// </summary>
        Dictionary<int, int> m_Dictionary;
        /// <summary>
        /// Maps a block's MemoryName to its list index; Find(string) depends on it.
        /// </summary>
        Dictionary<string, int> m_stringDictionary;
        protected bool _suppressInnerDictionaryResequencing = false;

        #endregion

        #region Constructors, Instantiators, Copy methods()
        public MemoryBlockCollection()
            : base()
        {
            DefinitionModified = false;
            m_Dictionary = new Dictionary<int, int>();
            m_stringDictionary = new Dictionary<string, int>();
        }

        /// <summary>
        /// Add one Memory Block definition to this collection.
        /// Note that its dictionary index is determined by its ID.
        /// </summary>
        /// <param name="memoryBlockDefinition"></param>
        public new void Add(MemoryBlockDefinition memoryBlockDefinition)
        {
            // A block whose MemoryID is already mapped is ignored without error; unlike Insert,
            // Add does not set DefinitionModified.
            if (!m_Dictionary.ContainsKey(memoryBlockDefinition.MemoryID))
            {
                base.Add(memoryBlockDefinition);
                // The handler moves the map entries when the block later reports a new ID or name.
                memoryBlockDefinition.MemoryBlockIdChanged += new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler);
                // Count - 1 is the position base.Add just used, so the maps must be filled after
                // the append. Example: adding to a collection of two blocks stores index 2 under
                // both the ID and the name.
                m_Dictionary.Add(memoryBlockDefinition.MemoryID, Count - 1);
                memoryBlockDefinition.ParentCollection = this;
                m_stringDictionary.Add(memoryBlockDefinition.MemoryName, Count - 1);
            }
        }

        public void Add(MemoryTypeID memType, IMemoryBlockSpecification memBlock)
        {
            // memBlock must be a MemoryBlockDefinition, or the cast throws InvalidCastException;
            // the block is placed and keyed by its own MemoryID and MemoryName.
            Add((MemoryBlockDefinition)memBlock);
        }

        public List<MemoryTypeID> MemoryTypes
        {
            get
            {
                // One entry per block, in list order.
                return this.Select(memBlock => memBlock.MemoryType).ToList();
            }
        }

        public void ClearDefinitionModifiedFlags()
        {
            // Clearing only the collection flag is not enough, because the DefinitionModified
            // getter also reports each block's flag; so every block is cleared too.
            DefinitionModified = false;
            foreach (MemoryBlockDefinition mbd in this)
            {
                mbd.DefinitionModified = false;
            }
        }

        public void Copy(MemoryTypeID sourceId, MemoryTypeID destId)
        {
            Copy(sourceId, destId, false);
        }

        public void Copy(MemoryTypeID sourceId, MemoryTypeID destId, bool copyInstrumentState)
        {
            String srcMemString = MemoryBlockDefinition.GetMemoryTypeName(sourceId);
            String destMemString = MemoryBlockDefinition.GetMemoryTypeName(destId);
            // If either ID has no name, nothing is copied and no error is raised.
            if(String.IsNullOrEmpty(srcMemString) == false && String.IsNullOrEmpty(destMemString) == false)
            {
                Copy(srcMemString, destMemString, copyInstrumentState);
            }
        }

        public void Copy(String sourceId, String destId)
        {
            Copy(sourceId, destId, false);
        }

        /// <summary> 
        /// Function copies memory block and instrument state (if copyInstrumentState = true) from memory block
        /// with sourceId to memory block with destId.  User must verify that both blocks exists prior to calling this funciton.  Also it is assumed
        /// that both blocks are compatable (same size, same bits per word, same endedness), if theses conditions
        /// aren't met this function will throw an exception.  
        /// </summary>
        public void Copy(String sourceId, String destId, bool copyInstrumentState)
        {
            if(String.IsNullOrEmpty(sourceId) == true || String.IsNullOrEmpty(destId) == true)
            {
                return;     // nothing to do
            }
            String srcMemString;
            String destMemString;
            srcMemString = sourceId;
            destMemString = destId;

            MemoryBlockDefinition srcBlock = Find(srcMemString);
            MemoryBlockDefinition destBlock = Find(destMemString);
            
            // Both blocks are looked up by name through the name map.
            if (srcBlock == null || destBlock == null)
            {
                throw new EngineeringException("MemoryBlockCollection.Copy: Memory block id not found");
            }

            // All three checks must hold; otherwise EngineeringException is thrown and the
            // destination is left unchanged.
            if ((srcBlock.BufferLengthInWords == destBlock.BufferLengthInWords) &&
                (srcBlock.BitsPerWord == destBlock.BitsPerWord) &&
                (srcBlock.IsBigEndian == destBlock.IsBigEndian))
            {
                // One buffer of Length bytes is reused: first for the data, then, if requested,
                // for the instrument data, followed by the known-state bits over the same range.
                int size = (int)srcBlock.Length;
                byte[] block = new byte[size];

                srcBlock.GetDataRange(0, ref block, 0, size);
                destBlock.SetDataRange(0, block, 0, size);
                if (copyInstrumentState)
                {
                    srcBlock.GetInstrumentDataRange(0, ref block, 0, size);
                    destBlock.SetInstrumentDataRange(0, block, 0, size);
                    BitArray knownState = srcBlock.GetInstrumentKnownRange(0, size);
                    destBlock.SetInstrumentKnownRange(knownState, 0, size);
                }
            }
            else
            {
                throw new EngineeringException("MemoryBlockCollection.Copy: Block Size mismatch.");
            }
        }

        #endregion

        #region Finders/ICreator
        public virtual IMemoryBlockData CreateOrFind(MemoryTypeID memType)
        {
            return Find(memType);
        }

        /// <summary> 
        /// Find in the collection for given block
        /// </summary>
        public virtual MemoryBlockDefinition Find(MemoryTypeID memorytype)
        {
            MemoryBlockDefinition resultMemblock = null;

            // EepromLock always yields null here, whatever the collection holds.
            if(memorytype!= MemoryTypeID.EepromLock)  // not a normal block.
            {
                // Other types are looked up by their integer value in the ID map, so a block is
                // found only if its key equals that value.
                int nMemoryType = (int)memorytype;
                resultMemblock = Find(nMemoryType);
            }

            return resultMemblock;
        }

        public virtual MemoryBlockDefinition Find(int id)
        {
            int index;
            // An unknown ID returns null rather than throwing.
            bool found = m_Dictionary.TryGetValue(id, out index);
            if (found == false)
            {
                return null;
            }
            return this[index];
        }

        public virtual MemoryBlockDefinition Find(String memorytype)
        {
            // An unknown name returns null; a null name makes ContainsKey throw
            // ArgumentNullException.
            if (m_stringDictionary.ContainsKey(memorytype) == true)
            {
                return this[m_stringDictionary[memorytype]];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Insert/Remove/Resequence Inner Dictionary method()
        /// <summary>
        /// Not sure of the utility of this method, as inserting is typically managed
        /// in this collection's strongly-typed class.  But all subordinate protected
        /// methods call this *method* vs ops..so the possibility exists for it
        /// to occur.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, MemoryBlockDefinition value)
        {
            // Both maps are filled before the list changes, so a duplicate ID or name throws from
            // Dictionary.Add with the list still untouched.
            m_Dictionary.Add(value.MemoryID, index);
            m_stringDictionary.Add(value.MemoryName, index);
            value.MemoryBlockIdChanged += new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler); 
            DefinitionModified = true;
            value.ParentCollection = this;
            base.Insert(index, value);
            // The pre-increment skips the new block, whose entries are already correct, and
            // renumbers each block that shifted right. Example: inserting at 1 into [A, B] moves B
            // to 2, and resequencing from 2 records index 2 for B.
            ResequenceInnerDictionary(++index);
        }

        /// <summary> 
        /// Load firmware data from HEX file
        /// </summary>
        /// <returns> returns MemoryRange array of updated memory, null if the file does not exist</returns>
        /// <exception cref="ApplicationException"/>
        public MemoryRange[] LoadFirmwareImage(string firmwareImageFilePath)
        {
            StreamReader firmwareFile = null;
            List<MemoryRange> memoryUpdated = new List<MemoryRange>();
            MemoryRange[] result = null;
            try
            {
                // A null path or a missing file returns null without reading; an existing file
                // with no data lines returns an empty array.
                if (firmwareImageFilePath != null && File.Exists(firmwareImageFilePath))
                {
                    firmwareFile = new StreamReader(firmwareImageFilePath, Encoding.ASCII);
                    string line;
                    int nextAddress = -1;
                    int dataLength = -1;
                    uint address, data;
                    string[] fields;
                    // memTypeToken starts as "A" and nextAddress as -1 so that the first P, X or Y
                    // line always opens a new range.
                    string memTypeToken = "A";
                    MemoryRange currentMemoryRange = null;
                    MemoryBlockDefinition currentDefinition = null;
                    
                    while ((line = firmwareFile.ReadLine()) != null)
                    {
                        // Each data line is a type letter, a four-character hex address, a space
                        // and a hex data word; a line whose first field is N ends the read.
                        fields = line.Split(' ');        // split line into address and data fields
                        if (fields[0] == "N")           // No more data, finish up
                        {
                            // The N line closes the open range by storing its word count; only
                            // this line sets the Length of the last range.
                            if (currentMemoryRange == null)
                            {
                                break;
                            }
                            currentMemoryRange.Length = (uint)dataLength;
                            break;
                        }

                        // parse values of tokens to integer vars
                        address = uint.Parse(fields[0].Substring(1, 4), System.Globalization.NumberStyles.HexNumber,
                                System.Globalization.CultureInfo.InvariantCulture);
                        data = uint.Parse(fields[1], System.Globalization.NumberStyles.HexNumber,
                            System.Globalization.CultureInfo.InvariantCulture);
                        // A new range starts when the type letter changes or the address is not
                        // one past the previous one. Example: P0010, P0011, X0000 and then N give
                        // a PRAM range starting at 0x10 with Length 2 and an XRAM range starting
                        // at 0 with Length 1.
                        if (fields[0].Substring(0, 1) != memTypeToken ||      // next data contiguous with current chain?
                            address != nextAddress + 1)
                        {
                            if (currentMemoryRange != null)
                                currentMemoryRange.Length = (uint)dataLength;
                            currentMemoryRange = new MemoryRange();
                            memoryUpdated.Add(currentMemoryRange);
                            currentMemoryRange.StartAddress = address;
                            memTypeToken = fields[0].Substring(0, 1);
                            switch (memTypeToken)
                            {
                                case "P":
                                    currentMemoryRange.MemoryTypeName = "PRAM";
                                    break;
                                case "X":
                                    currentMemoryRange.MemoryTypeName = "XRAM";
                                    break;
                                case "Y":
                                    currentMemoryRange.MemoryTypeName = "YRAM";
                                    break;
                                default:
                                    throw new ApplicationException("Invalid memory type code in " + firmwareImageFilePath);
                            }
                            // The block is looked up by the name PRAM, XRAM or YRAM; if the
                            // collection has no such block, the Data call below throws and is
                            // wrapped like any other error.
                            currentDefinition = Find(currentMemoryRange.MemoryTypeName);
                            nextAddress = (int)address;
                            dataLength = 0;
                        }

                        // Each word goes to the current range's block at its own address, and
                        // dataLength counts the words in that range.
                        currentDefinition.Data(address, data);
                        dataLength++;
                        nextAddress = (int)address;
                    }
                    firmwareFile.Close();
                    result = memoryUpdated.ToArray();
                }
            }
            catch (Exception e)
            {
                // Any failure, including the invalid type code thrown above and parse errors,
                // closes the reader and is rethrown as ApplicationException naming the file, with
                // the original as the inner exception.
                if (firmwareFile != null)
                    firmwareFile.Close();
                throw new ApplicationException("Error reading object file: " + firmwareImageFilePath, e);
            }
            return result;
        }

        public new void Remove(MemoryBlockDefinition value)
        {
            // Map entries and the event subscription are dropped only if the block's MemoryID is
            // mapped.
            if(m_Dictionary.ContainsKey(value.MemoryID))
            {
                value.MemoryBlockIdChanged -= new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler); 
                m_Dictionary.Remove(value.MemoryID);
                m_stringDictionary.Remove(value.MemoryName);
                DefinitionModified = true;
            }
            // The index must be taken before base.Remove, so resequencing starts where the
            // following blocks shift left.
            int index = this.IndexOf(value);
            base.Remove(value);
            ResequenceInnerDictionary(index);
        }

		public new void RemoveAt(int Index)
        {
            // This member keys the ID map by the integer MemoryType of the block at Index.
            if (m_Dictionary.ContainsKey((int)this[Index].MemoryType))
            {
                this[Index].MemoryBlockIdChanged -= new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler); 
                m_Dictionary.Remove((int)this[Index].MemoryType);
                m_stringDictionary.Remove(this[Index].MemoryName);
                DefinitionModified = true;
            }
            base.RemoveAt(Index);
            // Blocks after Index moved down one place, so their map entries are rewritten from
            // Index on.
            ResequenceInnerDictionary(Index);
        }

        public MemoryBlockCollection CreateTransactionClone()
        {
            // Version and the flag are copied straight into the fields, which bypasses the Version
            // setter; the clone keeps the source's own flag.
            var cloneCollection = new MemoryBlockCollection();
            cloneCollection.m_Version = this.m_Version;
            cloneCollection.m_DefinitionModified = this.m_DefinitionModified;

            // Blocks with no parent type are cloned in a first pass and blocks with one in a
            // second, so every parent-less block is already in the clone when any dependent block
            // adds itself.
            foreach (var memBlock in this)
            {
                if (memBlock.ParentMemoryType == MemoryTypeID.Undefined)
                {
                    memBlock.AddTransactionCloneToCollection(cloneCollection);
                }
            }

            foreach (var memBlock in this)
            {
                if (memBlock.ParentMemoryType != MemoryTypeID.Undefined)
                {
                    memBlock.AddTransactionCloneToCollection(cloneCollection);
                }
            }

            return cloneCollection;
        }

        #endregion

        #region Helper Functions

        protected void ResequenceInnerDictionary(int index)
        {
            for (int i = index; i < Count; ++i)
            {
                // Assigning through the indexer adds or overwrites each entry from index up to the
                // last block; the ID key here is the integer MemoryType.
                m_Dictionary[(int)this[i].MemoryType] = i;
                m_stringDictionary[this[i].MemoryName] = i;
            }
        }

        public new void Clear()
        {
            // Both maps are emptied along with the list, so no stale positions remain;
            // DefinitionModified is not changed.
            m_Dictionary.Clear();
            m_stringDictionary.Clear();
            base.Clear();
        }
        #endregion

        #region IMemoryBlockDataCollection members
        public IMemoryWriteTransaction CaptureWriteTransaction(string[] requestedBlocksToCapture, Dictionary<string, string> ramEepromMap, WriteTransactionTarget transactionTarget, bool forceWrite)
        {
              List<String> blocksToWrite = new List<String>();
              // The clone is made before UpdateInstrumentState runs on any block below;
              // RestoreInstrumentStateGivenFailedTransaction later reads instrument state back
              // from this clone.
              MemoryBlockCollection memoryBlocksCapturedForWrite = this.CreateTransactionClone();

              foreach (var tokenStr in requestedBlocksToCapture)
              {
                  MemoryBlockDefinition requestedBlock = this.Find(tokenStr);

                  // In debug builds an unknown name trips the assertion before the exception below
                  // is thrown; blocks handled earlier in the loop stay updated.
                  Debug.Assert(requestedBlock != null, "Unable to find requested block.");
                  if (requestedBlock != null)
                  {
                      // Volatile targets update the requested block itself.
                      if (transactionTarget == WriteTransactionTarget.Volatile ||
                          transactionTarget == WriteTransactionTarget.VolatileCopiedToNonVolatile)
                      {
                          requestedBlock.UpdateInstrumentState(0, (int)requestedBlock.Length, forceWrite);
                      }

                      // Non-volatile targets act only on requested blocks that have an entry in
                      // ramEepromMap; for the others this step is skipped without error.
                      if ((transactionTarget == WriteTransactionTarget.NonVolatile || transactionTarget == WriteTransactionTarget.VolatileCopiedToNonVolatile) 
                          && ramEepromMap.ContainsKey(tokenStr))
                      {
                          String eeString = ramEepromMap[tokenStr];
                          MemoryBlockDefinition nonVolatileMemoryBlock = this.Find(eeString);
                          if (nonVolatileMemoryBlock != null)
                          {
                              // Only a pure NonVolatile write lists the mapped block; for
                              // VolatileCopiedToNonVolatile the mapped block is updated, but the
                              // transaction still lists the requested names.
                              if (transactionTarget == WriteTransactionTarget.NonVolatile)
                              {
                                  blocksToWrite.Add(eeString);
                              }

                              nonVolatileMemoryBlock.UpdateInstrumentState(0, (int)nonVolatileMemoryBlock.Length, forceWrite);
                          }
                      }
                  }
                  else
                  {
                      throw new EngineeringException("MemoryBlockCollection.CaptureWriteTransaction: Memory block id not found");
                  }
              }

              string[] _requestedBlocksToCapture;
              // Example: requesting RamA, with RamA mapped to EeA, gives the list [EeA] for
              // NonVolatile, but [RamA] with the copy flag set for VolatileCopiedToNonVolatile.
              // For NonVolatile, a requested block with no map entry is not written at all.
              if (transactionTarget == WriteTransactionTarget.NonVolatile)
              {
                  _requestedBlocksToCapture = blocksToWrite.ToArray();
              }
              else
              {
                  _requestedBlocksToCapture = requestedBlocksToCapture;
              }

              MemoryBlockWriteTransaction writeTransaction = new MemoryBlockWriteTransaction(_requestedBlocksToCapture,
                                                                                             memoryBlocksCapturedForWrite,
                                                                                             ramEepromMap,
                                                                                             transactionTarget == WriteTransactionTarget.VolatileCopiedToNonVolatile);

            return writeTransaction;
          }

        public IMemoryWriteTransaction CaptureWriteTransaction(MemoryTypeID[] requestedBlocksToCapture, Dictionary<MemoryTypeID, MemoryTypeID> ramEepromMap, WriteTransactionTarget transactionTarget, bool forceWrite)
        {
            int numRequestedBlocks = requestedBlocksToCapture.Length;
            string[] requestedBlocks = new string[numRequestedBlocks];

            for(int i = 0; i < numRequestedBlocks; ++i)
            {
                // Each ID is turned into its name in the same order, and the name-based member
                // does the rest.
                requestedBlocks[i] = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition.GetMemoryTypeName(requestedBlocksToCapture[i]);
            }

            Dictionary<string, string> translatedRamEepromMap = new Dictionary<string, string>();
            foreach(MemoryTypeID memTypeId in ramEepromMap.Keys)
            {
                // Dictionary.Add throws if two IDs translate to the same name.
                translatedRamEepromMap.Add(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition.GetMemoryTypeName(memTypeId),
                                           Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition.GetMemoryTypeName(ramEepromMap[memTypeId]));
            }


            return CaptureWriteTransaction(requestedBlocks, translatedRamEepromMap, transactionTarget, forceWrite);
        }

        public void ResumeMemoryBlockDataChangedEvent()
        {
            // Only each block's own event state changes; the collection keeps none.
            foreach (var mbd in this)
            {
                mbd.ResumeMemoryBlockDataChangedEvent();
            }
        }

        public void SuspendMemoryBlockDataChangedEvent()
        {
            foreach (var mbd in this)
            {
                mbd.SuspendMemoryBlockDataChangedEvent();
            }
        }

        public void RestoreInstrumentStateGivenFailedTransaction(IMemoryWriteTransaction failedTransaction)
        {
            MemoryBlockCollection failedBlocks = failedTransaction.MemoryBlocks;

            foreach (var memoryBlockFromTransaction in failedBlocks)
            {
                // Only blocks with no parent type are restored. Each is matched to this
                // collection's block by MemoryType and gets back its instrument data and
                // known-state bits over the transaction block's Length; block data is not touched
                // here.
                if (memoryBlockFromTransaction.ParentMemoryType == MemoryTypeID.Undefined)
                {
                    MemoryBlockDefinition existingMemBlock = this.Find(memoryBlockFromTransaction.MemoryType);
                    if (memoryBlockFromTransaction != null && existingMemBlock != null)
                    {
                        int length = (int)memoryBlockFromTransaction.Length;
                        byte[] byteArray = new byte[length];
                        memoryBlockFromTransaction.GetInstrumentDataRange(0, ref byteArray, 0, length);
                        existingMemBlock.SetInstrumentDataRange(0, byteArray, 0, length);

                        BitArray knownState = memoryBlockFromTransaction.GetInstrumentKnownRange(0, length);
                        existingMemBlock.SetInstrumentKnownRange(knownState, 0, length);
                    }
                }
            }
        }

        public void ApplyReadTransaction(IMemoryReadTransaction readTransaction)
        {
            foreach (string memBlockName in readTransaction.BlocksRead)
            {
                // Blocks are matched by name in both the transaction and this collection; a name
                // missing from either is skipped.
                MemoryBlockDefinition readBlock = readTransaction.MemoryBlocks.Find(memBlockName);

                if (readBlock != null)
                {
                    MemoryBlockDefinition existingMemBlock = this.Find(memBlockName);
                    if (existingMemBlock != null)
                    {
                        // Besides CopyFrom, instrument data and known-state bits are copied
                        // explicitly over the read block's Length.
                        existingMemBlock.CopyFrom(readBlock);
                        int length = (int)readBlock.Length;
                        byte[] byteArray = new byte[length];
                        readBlock.GetInstrumentDataRange(0, ref byteArray, 0, length);
                        existingMemBlock.SetInstrumentDataRange(0, byteArray, 0, length);

                        BitArray knownState = readBlock.GetInstrumentKnownRange(0, length);
                        existingMemBlock.SetInstrumentKnownRange(knownState, 0, length);

                        // When the transaction asks for it, the refreshed block is also copied,
                        // with instrument state, into its mapped non-volatile block. Copy throws
                        // if that block is missing or differs in size, bit width or endianness.
                        if (readTransaction.UpdateEEPROMState && readTransaction.RamEepromMap.ContainsKey(memBlockName))
                        {
                            this.Copy(memBlockName, readTransaction.RamEepromMap[memBlockName], true);
                        }
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Hides the List indexer so that replacing a block keeps the maps and event subscriptions
        /// in step.
        /// </summary>
        public new MemoryBlockDefinition this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                // Setting the block already at index does nothing. Otherwise the old block is
                // unhooked and unmapped, the new one is mapped at the same index, and the
                // collection is marked modified.
                if (base[index] != value)
                {
                    MemoryBlockDefinition oldBlock = base[index];
                    oldBlock.MemoryBlockIdChanged -= new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler);
                    m_Dictionary.Remove(oldBlock.MemoryID);
                    m_stringDictionary.Remove(oldBlock.MemoryName);
                    base[index] = value;
                    value.MemoryBlockIdChanged += new MemoryBlockIdChangedEventHandler(MemoryBlockIdChangedEventHandler);
                    value.ParentCollection = this;
                    m_Dictionary[value.MemoryID] = index;
                    m_stringDictionary[value.MemoryName] = index;
                    DefinitionModified = true;
                }
            }
        }


        public bool DefinitionModified
        {
            get
            { 
                // The getter reports the own flag or any block's flag, but the setter changes only
                // the own flag; ClearDefinitionModifiedFlags clears both.
                if (m_DefinitionModified)
                    return true;
                for (int i = 0; i < Count; ++i)
                {
                    if (this[i].DefinitionModified == true)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                m_DefinitionModified = value;
            }
        }

        public int Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                // Assigning the same version leaves the modified flag alone.
                if (m_Version != value)
                {
                    DefinitionModified = true;
                    m_Version = value;
                }
            }
        }

        #endregion

        public void MemoryBlockIdChangedEventHandler(object sender, MemoryBlockIdChangedEventArgs e)
        {
            // The block keeps its list position; only its keys change. An old ID missing from the
            // map throws KeyNotFoundException, and a new ID or name already present throws from
            // Dictionary.Add.
            int value = m_Dictionary[e.OldIdentifier];
            m_Dictionary.Remove(e.OldIdentifier); 
            m_Dictionary.Add(e.NewIdentifier, value);

            m_stringDictionary.Remove(e.OldName);
            m_stringDictionary.Add(e.NewName, value);
        }

        public IMemoryBlockSpecification GetMemoryBlockSpecification(MemoryTypeID memType)
        {
            // Returns null for EepromLock or for an ID with no block.
            return Find(memType);
        }
    }
}
