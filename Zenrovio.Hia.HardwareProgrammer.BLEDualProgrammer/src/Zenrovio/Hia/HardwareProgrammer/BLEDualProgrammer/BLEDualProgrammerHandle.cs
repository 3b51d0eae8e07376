/*
 * Pairs two BLE transceivers, a left and a right one, as one dual programmer handle, and keeps
 * each side's port and name as strings in the base class's m_Properties bag under four fixed keys.
 * The two-argument constructor fills both the cached info objects and the bag. The parameterless
 * constructor fills neither, so the four string properties must be set before TransceiverInfoLeft,
 * TransceiverInfoRight or Equals are used; the info properties then build their objects from the
 * bag and cache them. Equals compares port and name on both sides.
 */
namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    using System;
    using System.Reflection;
    using BLEInterfaces;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class BLEDualProgrammerHandle : ProgrammerHandle
    {
        /// <summary>
        /// These four strings are the only keys this class reads or writes in the property bag, so
        /// renaming one stops existing entries from being found.
        /// </summary>
        private const string SComPortLeft = "ComPortLeft";
        private const string SNameLeft = "NameLeft";
        private const string SComPortRight = "ComPortRight";
        private const string SNameRight = "NameRight";

        /// <summary>
        /// Both caches stay null after parameterless construction until the matching info property
        /// is first read.
        /// </summary>
        private BLETransceiverInfo _transceiverInfoLeft;
        private BLETransceiverInfo _transceiverInfoRight;

        public BLEDualProgrammerHandle()
            : base(ProgrammerType.BLEDualProgrammer)
        {
        }

        /// <summary>
        /// The port and name are copied into the property bag so the handle can be rebuilt by the
        /// parameterless constructor.
        /// </summary>
        public BLEDualProgrammerHandle(BLETransceiverInfo transceiverInfoLeft, BLETransceiverInfo transceiverInfoRight)
            : base(ProgrammerType.BLEDualProgrammer)
        {
            this._transceiverInfoLeft = transceiverInfoLeft;
            // A null transceiverInfoLeft or transceiverInfoRight throws here on the Port read,
            // before anything is stored.
            this.ComPortLeft = this._transceiverInfoLeft.Port;
            this.NameLeft = this._transceiverInfoLeft.Name;

            this._transceiverInfoRight = transceiverInfoRight;
            this.ComPortRight = this._transceiverInfoRight.Port;
            this.NameRight = this._transceiverInfoRight.Name;
        }

        /// <summary>
        /// Once built, the cached info is not rebuilt, so a later change to ComPortLeft or NameLeft
        /// does not reach this object.
        /// </summary>
        public BLETransceiverInfo TransceiverInfoLeft
        {
            get
            {
                // The info is built on first access from the stored properties; this throws if
                // ComPortLeft or NameLeft was never set.
                return this._transceiverInfoLeft ?? 
                   (this._transceiverInfoLeft = new BLETransceiverInfo(this.GetPropertyString(SComPortLeft), 
                                                                       this.GetPropertyString(SNameLeft)));
            }
        }

        public BLETransceiverInfo TransceiverInfoRight
        {
            get
            {
                return this._transceiverInfoRight ??
                   (this._transceiverInfoRight = new BLETransceiverInfo(this.GetPropertyString(SComPortRight),
                                                                        this.GetPropertyString(SNameRight)));
            }
        }

        public String ComPortLeft
        {
            get
            {
                return this.GetPropertyString(SComPortLeft);
            }

            // Only the bag entry changes here; the cached left info, if already built, keeps its
            // old port.
            set
            {
                this.SetPropertyString(SComPortLeft, value);
            }
        }

        public String NameLeft
        {
            get
            {
                return this.GetPropertyString(SNameLeft);
            }

            set
            {
                this.SetPropertyString(SNameLeft, value);
            }
        }

        public String ComPortRight
        {
            get
            {
                return this.GetPropertyString(SComPortRight);
            }

            set
            {
                this.SetPropertyString(SComPortRight, value);
            }
        }

        public String NameRight
        {
            get
            {
                return this.GetPropertyString(SNameRight);
            }

            set
            {
                this.SetPropertyString(SNameRight, value);
            }
        }

        /// <summary>
        /// For example, handles with left COM3/A and right COM4/B are equal to each other, while a
        /// handle with the same transceivers swapped is not, because left is compared only with
        /// left.
        /// </summary>
        public override bool Equals(Object programmerHandle)
        {
            var value = programmerHandle as BLEDualProgrammerHandle;
            if (value != null)
            {
                // This reads the info through the properties, so a handle built without arguments
                // builds its info from the stored properties first.
                return this.TransceiverInfoLeft.Port == value.TransceiverInfoLeft.Port &&
                       this.TransceiverInfoLeft.Name == value.TransceiverInfoLeft.Name &&
                       this.TransceiverInfoRight.Port == value.TransceiverInfoRight.Port &&
                       this.TransceiverInfoRight.Name == value.TransceiverInfoRight.Name;
            }

            // Anything that is not a BLEDualProgrammerHandle, null included, falls back to the
            // base class comparison.
            return base.Equals(programmerHandle);
        }

        public override int GetHashCode()
        {
            // Only the left side is hashed, which is consistent with Equals because equal handles
            // have equal left infos.
            return this._transceiverInfoLeft.GetHashCode();
        }

        /// <summary>
        /// The key is added on first use and overwritten afterwards, so each key keeps a single
        /// entry.
        /// </summary>
        private void SetPropertyString(string S, string value)
        {
            if (this.m_Properties.ContainsKey(S))
            {
                this.m_Properties[S] = value;
            }
            else
            {
                this.m_Properties.Add(S, value);
            }
        }

        private string GetPropertyString(string S)
        {
            // The indexer throws KeyNotFoundException when the key is absent.
            return this.m_Properties[S];
        }
    }
}
