using System.Collections.Generic;

using System.Xml;

using System.Linq;

using Zenrovio.Hia.Engineering.Firmware.Interfaces;



namespace Zenrovio.Hia.Engineering.Firmware.Specification

{

#pragma warning disable S1210 // "Equals" and the comparison operators should be overridden when implementing "IComparable"

    /// <summary>

    /// Defines a collection of parameter collections.

    /// </summary>

    public class ParameterSpecifications : IParameterSpecifications

    {

        /// <summary>

        /// the version for this feature

        /// </summary>

        private readonly int _version;



        /// <summary>

        /// Functional collection of parameter collections.

        /// </summary>

        protected readonly Dictionary<ParamSetType, IParameterCollection> _paramSets;



        #region Construction

        internal ParameterSpecifications()

        {

            _paramSets = new Dictionary<ParamSetType, IParameterCollection>();

        }



        private ParameterSpecifications(XmlTextReader xmlReader)

        {

            _paramSets = new Dictionary<ParamSetType, IParameterCollection>();

            // Unlike MemoryBlockSpecifications, this does not look for an enclosing start element
            // first; the reader must already be positioned before Version.
            _version = XmlConvert.ToInt32(FirmwareDefinitionFileFromXML.FindElementString(xmlReader, "Version"));



            while (xmlReader.IsStartElement("ParameterCollection"))

            {

                IParameterCollection parameterCollection = ParamSpecificationCollection.BuildParameterCollectionFromXML(xmlReader, this);

                // A second collection with the same ParamSetType makes Add throw
                // ArgumentException.
                _paramSets.Add(parameterCollection.ParamSetType, parameterCollection);

            }

        }



        internal void Add(ParamSetType paramSetType, IParameterCollection parameterCollection)

        {

            // Add throws ArgumentException when the ParamSetType is already present.
            _paramSets.Add(paramSetType, parameterCollection);

        }

        #endregion



        internal static IParameterSpecifications BuildParameterSpecificationsFromXML(XmlTextReader xmlReader)

        {

            return new ParameterSpecifications(xmlReader);

        }



        #region Interface Methods

        /// <summary>

        /// Gets the ParamSetTypes loaded in this collection.

        /// </summary>

        /// <value>

        /// The ParamSetTypes.

        /// </value>

        internal List<ParamSetType> ParamSetTypes { get { return _paramSets.Keys.ToList<ParamSetType>(); } }



        /// <summary>

        /// Gets the param definition.

        /// </summary>

        /// <param name="paramSetType">Type of the param set.</param>

        /// <param name="paramId">The param id.</param>

        /// <param name="channel">The channel.</param>

        /// <returns>The param definition</returns>

        public IParamDefinition GetParamDefinition(ParamSetType paramSetType, ParamIdentifier paramId, int channel)

        {

            IParameterCollection paramCollection;

            if (_paramSets.TryGetValue(paramSetType, out paramCollection))

            {

                // Returns null for an unknown set type, without throwing
                // ParamDefNotFoundException; a failed lookup inside the set is left to
                // FindParameter.
                return paramCollection.FindParameter(paramId, channel);

            }

            return null;

        }



        /// <summary>

        /// Get the PCollection with specified ParamSet type

        /// </summary>

        /// <param name="paramSetType"></param>

        /// <returns></returns>

        public IParameterCollection GetParameterCollection(ParamSetType paramSetType)

        {

            IParameterCollection paramCollection;

            if (_paramSets.TryGetValue(paramSetType, out paramCollection))

            {

                return paramCollection;

            }

            return null;

        }

        #endregion

    }

}
