using System;
using System.Reflection;
using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// ISelfLearning is the interface for accessing and modifying data during self-learning.
    /// </summary>
    public interface ISelfLearning : IGpbSerializable
    {
        #region Events

        /// <summary>
        /// Event SelfLearningChanged notifies interested parties of learning outcomes when self-learning is used.
        /// </summary>
        [Obfuscation(Exclude = true)]
        event EventHandler SelfLearningChanged;

        #endregion

        #region Properties

        /// <summary>
        /// SelfLearnedVC is the self-learned VolumeControl value for this memory.
        /// </summary>
        double SelfLearnedVC { get; set; }

        /// <summary>
        /// LearnedVCforUI is the UI value associated with the learned dB value.
        /// </summary>
        double LearnedVCforUI { get; set; }

        /// <summary>
        /// MockLearnedVCforUI is the Mock value associated with the learned dB value.
        /// </summary>
        double MockLearnedVCforUI { get; }

        /// <summary>
        /// SelfLearningApplied is a flag that indicates whether the user has applied a self-learning outcome via UI.  True equates to 'learning has been applied', false to 'no learning has been applied'.
        /// </summary>
        bool SelfLearningApplied { get; set; }

        /// <summary>
        /// Indicates whether the learning has been unlearned.
        /// </summary>
        bool SelfLearningUnlearned { get; set; }

        /// <summary>
        /// Indicates whether the learning data is invalid.
        /// </summary>
        bool DataInvalid { get; set; }

        /// <summary>
        /// ResponseModified is intended to track the user-learning case.  Learning is an override to the fitting.
        /// </summary>
        bool ResponseModified { get; set; }

        /// <summary>
        /// Determines whether the ResponseModified property fires the ResponseModified event.
        /// </summary>
        bool SuppressResponseModifiedEvent { get; set; }

        /// <summary>
        /// DataWasReadFromAid indicates whether the learning data was read from the hearing aid.
        /// </summary>
        bool DataWasReadFromAid { get; set; }

        /// <summary>
        /// Retrieves the memory associated with this <see cref="ISelfLearning"/>.
        /// </summary>
        int MemoryIndex { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Clears all applied adjustments from this memory that are not compatible with normal self-learning
        /// </summary>
        void RemoveAppliedLearning();

        /// <summary>
        /// Serialize the instance into a String
        /// </summary>
        string SerializeStateData();

        /// <summary>
        /// Deserialize the string passed into the instance
        /// </summary>
        void DeserializeStateData(string serializedState);

        /// <summary>
        /// Deserialize into the current instance the state of the passed in instance.
        /// </summary>
        void DeserializeStateData(ISelfLearning storedStateData);

        #endregion
    }
}
