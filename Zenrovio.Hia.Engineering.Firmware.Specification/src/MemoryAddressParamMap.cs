using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// The memory address definition
    /// </summary>
    internal struct MemoryAddressKey
    {
        /// <summary>
        /// The parent memory type
        /// </summary>
        internal MemoryTypeID ParentMemoryType;

        /// <summary>
        /// The address
        /// </summary>
        internal uint Address;

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals( object obj )
        {
            // Two keys are equal only if both the parent memory type and the byte address match.
            if (obj is MemoryAddressKey key) {
                return ParentMemoryType == key.ParentMemoryType && Address == key.Address;
            }
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// The memory address parameter definition
    /// </summary>
    internal class MemoryAddressParamMap
    {
        /// <summary>
        /// The memory address to parameter keys
        /// </summary>
        private readonly Dictionary<MemoryAddressKey, List<ParameterKey>> _memoryAddressToParamKeyMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryAddressParamMap" /> class.
        /// </summary>
        internal MemoryAddressParamMap( IFirmwareDefinitionFile fwdef, FirmwareSpecification fwSpec )
        {
            _memoryAddressToParamKeyMap = new Dictionary<MemoryAddressKey, List<ParameterKey>>();
            Append( fwdef, fwSpec );
        }

        /// <summary>
        /// Appends the specified firmware definition file.
        /// </summary>
        /// <param name="fwdef">The firmware definition file.</param>
        /// <param name="fwSpec">The firmware specification.</param>
        internal void Append( IFirmwareDefinitionFile fwdef, FirmwareSpecification fwSpec )
        {
            // Called once per loaded file. Entries from later files are added to the lists at
            // existing addresses.
            foreach (IParamMap paramMap in (MemoryParameterSetMapCollection)fwdef.MemoryParamMap) {
                IMemoryBlockSpecification memoryBlockSpecification = fwSpec.FindMemoryBlockNOMASK( paramMap.MemoryType );
                // Blocks that cannot be found, and blocks marked Allocated, add no addresses.
                if (memoryBlockSpecification == null || memoryBlockSpecification.Allocated) {
                    continue;
                }
                IMemoryBlockSpecification parentBlockSpecification = fwSpec.FindMemoryBlockNOMASK( memoryBlockSpecification.ParentMemoryType );
                // Assumes the param set is registered and the parent block exists; a null from
                // either lookup throws.
                List<IParamDefinition> paramDefinitionList = fwSpec.GetParamCollection( paramMap.ParamSetType ).ParameterDefinitionList;
                foreach (IParamDefinition paramDef in paramDefinitionList) {
                    StoreEntry( paramDef, memoryBlockSpecification, parentBlockSpecification );
                }
            }
        }

        /// <summary>
        /// Stores the entry.
        /// </summary>
        private void StoreEntry( IParamDefinition paramDef, IMemoryBlockSpecification childBlockSpecification, IMemoryBlockSpecification parentBlockSpecification )
        {
            uint blockAddress = ( (MemoryBlockSpecification)childBlockSpecification ).CalcParentAddress( paramDef.BlockAddressPlusOffset, parentBlockSpecification );
            uint byteAddress;
            // When parent words are wider than child words, the byte address is the child base in
            // parent words plus the parameter offset in child words. For example, a 24-bit parent,
            // an 8-bit child, base 10 and offset 5 give 10*24/8 + 5*8/8 = 35.
            if (parentBlockSpecification.BitsPerWord > childBlockSpecification.BitsPerWord) {
                uint offset = paramDef.BlockAddressPlusOffset * (uint)childBlockSpecification.BitsPerWord / 8;
                byteAddress = (uint)childBlockSpecification.BaseInstrumentAddress * (uint)parentBlockSpecification.BitsPerWord / 8 + offset;
            }
            else {
                // Otherwise the parent block converts its own word address, the parameter's parent
                // address plus the parent base, into a byte address.
                byteAddress = parentBlockSpecification.CalcByteAddress( blockAddress + parentBlockSpecification.BaseInstrumentAddress );
            }
            MemoryAddressKey memoryAddressKey = new MemoryAddressKey { ParentMemoryType = parentBlockSpecification.MemoryType, Address = byteAddress };
            // Several parameters can share one byte address; each is added to that address's list.
            if (_memoryAddressToParamKeyMap.ContainsKey( memoryAddressKey )) {
                _memoryAddressToParamKeyMap[ memoryAddressKey ].Add( new ParameterKey { MemoryType = childBlockSpecification.MemoryType, ParamId = paramDef.ParameterIdentifier, Channel = paramDef.Channel } );
            }
            else {
                _memoryAddressToParamKeyMap.Add( memoryAddressKey, new List<ParameterKey> { new ParameterKey { MemoryType = childBlockSpecification.MemoryType, ParamId = paramDef.ParameterIdentifier, Channel = paramDef.Channel } } );
            }
        }

        /// <summary>
        /// Returns the parameter keys for.
        /// </summary>
        /// <param name="parentMemoryType">Type of the parent memory.</param>
        /// <param name="byteOffset">The byte offset.</param>
        /// <param name="length">The length.</param>
        /// <param name="validMemoryList">The valid memory list.</param>
        /// <returns>Return parameter key.</returns>
        internal Dictionary<MemoryTypeID, List<ParameterKey>> ReturnParameterKeysFor( MemoryTypeID parentMemoryType, int byteOffset, int length, List<MemoryTypeID> validMemoryList )
        {
            Dictionary<MemoryTypeID, List<ParameterKey>> paramKeys = new Dictionary<MemoryTypeID, List<ParameterKey>>();
            // Addresses are keyed by the parent memory type, while results are grouped by the
            // child memory type stored in each ParameterKey.
            MemoryAddressKey memoryAddressKey = new MemoryAddressKey { ParentMemoryType = parentMemoryType };
            // Every byte in [byteOffset, byteOffset + length) is checked, so a length of zero or
            // less returns an empty dictionary. A parameter is stored only at its starting byte
            // address and is reported only when the range covers that byte.
            for (int i = byteOffset; i < byteOffset + length; i++) {
                memoryAddressKey.Address = (uint)i;
                if (!_memoryAddressToParamKeyMap.ContainsKey( memoryAddressKey )) {
                    continue;
                }
                // Parameters whose memory type is not in the masked valid list are dropped.
                foreach (ParameterKey parameterKey in _memoryAddressToParamKeyMap[ memoryAddressKey ].Where( parameterKey => validMemoryList.Contains( parameterKey.MemoryType ) )) {
                    if (paramKeys.ContainsKey( parameterKey.MemoryType )) {
                        paramKeys[ parameterKey.MemoryType ].Add( parameterKey );
                    }
                    else {
                        paramKeys.Add( parameterKey.MemoryType, new List<ParameterKey> { parameterKey } );
                    }
                }
            }
            return paramKeys;
        }
    }
}
