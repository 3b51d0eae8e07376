/*
 * Produces a synchronous remote programming change that loads voice phrase data for one side at a
 * given index in a memory block. The request DTO is serialized to JSON once in the action's
 * constructor, and ToRemoteProgrammingChange wraps it with the fixed request type and the session
 * and patient IDs.
 */
using System;

using Newtonsoft.Json;

using Zenrovio.Hia.Cloud.Data;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud
{
    [Serializable]
    public class VoiceIndicatorDownloadRequest
    {
        public VoiceIndicatorDownloadRequest(string side, int indexInMemoryBlock, byte[] voiceDataBytes)
        {
            Side = side;
            IndexInMemoryBlock = indexInMemoryBlock;
            VoiceDataBytes = voiceDataBytes;
        }

        public string Side { get; }
        public int IndexInMemoryBlock { get; }
        /// <summary>
        /// Newtonsoft writes a byte array as a single base64 string in the JSON payload.
        /// </summary>
        public byte[] VoiceDataBytes { get; }
    }

    [Serializable]
    public class VoiceIndicatorDownloadAction : ISynchronousRemoteProgrammingAction
    {
        private const string _requestType = "voicePhraseLoad";

        private string _sessionId;
        private string _patientId;

        private readonly string _payload;

        public VoiceIndicatorDownloadAction(string side, int indexInMemoryBlock, byte[] voiceDataBytes, SynchronousRemoteProgrammingSessionContext context)
        {
            this._sessionId = context.SessionID;
            this._patientId = context.PatientID;

            // Built once here, so later changes to the passed byte array don't reach the payload.
            this._payload = GetJsonPayloadForRequest(side, indexInMemoryBlock, voiceDataBytes);
        }

        private string GetJsonPayloadForRequest(string side, int indexInMemoryBlock, byte[] voiceDataBytes)
        {
            return JsonConvert.SerializeObject(new VoiceIndicatorDownloadRequest(side, indexInMemoryBlock, voiceDataBytes));
        }

        /// <summary>
        /// Each call returns a new change object built from the same stored payload and IDs.
        /// </summary>
        public ISynchronousRemoteProgrammingChange ToRemoteProgrammingChange()
        {
            return new SynchronousRemoteProgrammingChange(_requestType, _payload, this._sessionId, this._patientId);
        }
    }
}
