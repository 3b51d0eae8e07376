/*
 * Dispatches incoming Vonage session signals by type string to handlers that parse the signal's
 * text payload and raise matching InspireCloudServer notifications. Handlers for connection status
 * and the last processed changeset also store values in the session context before notifying.
 * Payloads are space-separated tokens, an integer, JSON or compressed protobuf depending on type.
 * Each handler except the feedback-canceller one catches its own parse errors and writes them to
 * the console, so a bad payload is dropped instead of thrown.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.GenerateContinuousToneAction;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization;
using Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller;
using log4net;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
	/// <summary>
	/// Holds no state apart from the logger; results go into the context passed in or out through
	/// InspireCloudServer notifications.
	/// </summary>
	public static class VonageSignalProcessor
	{
        #region Constants
        /// <summary>
        /// Signal type names compared exactly and case-sensitively by the switch in ProcessSignal.
        /// </summary>
        private const string SERIALIZATIONS_READY_TYPE = "serializationsReady";
        private const string MOBILE_LAST_PROCESSED_CHANGESET_TYPE = "mobileLastProcessedChangeset";
        private const string AID_CONNECTION_STATUS_TYPE = "aidConnectionStatus";
        private const string VOICE_INDICATOR_BLOCK_CHECKSUM_TYPE = "voiceIndicatorBlockChecksum";
        private const string FEEDBACK_CANCELLER_COMPLETE_TYPE = "feedbackCancellerInitializationComplete";
        private const string TONE_GENERATION_COMPLETE_TYPE = "toneGenerationComplete";
        private const string STOP_TONE_GENERATION_COMPLETE_TYPE = "stopToneComplete";
        #endregion

        #region Metadata
        private static readonly ILog _logger = LogManager.GetLogger(typeof (VonageSignalProcessor));
        #endregion

        #region Public Members

		/// <summary>
		/// Parses the signal type and data and then calls the apropriate method related to the signal type. The data is expected to be type specific and will be parsed accordingly;
		/// </summary>
		/// <param name="context">A reference to the session context.</param>
		/// <param name="type">A string denoting the signal type.</param>
		/// <param name="data">A string representing the data related to the signal type; Null if the signal does not contain any data.</param>
		public static void ProcessSignal(SynchronousRemoteProgrammingSessionContext context, string type,
			string data)
		{
            // Every signal is logged before dispatch, including types that no case handles.
            _logger.Info(FormattableString.Invariant($"Incoming Vonage signal: {type}"));
			
			// A type with no matching case is ignored after logging.
			switch (type)
            {
                case SERIALIZATIONS_READY_TYPE:
                    ExecuteSerializationsReadySignal(data);
					break;
                case MOBILE_LAST_PROCESSED_CHANGESET_TYPE:
                    ExecuteMobileLastProcessedChangesetSignal(context, data);
					break;
                case AID_CONNECTION_STATUS_TYPE:
                    ExecuteAidConnectionStatusSignal(context, data);
					break;
                case VOICE_INDICATOR_BLOCK_CHECKSUM_TYPE:
                    ExecuteVoiceIndicatorBlockChecksumSignal(data);
					break;
                case FEEDBACK_CANCELLER_COMPLETE_TYPE:
                    ExecuteFeedbackCancellerCompleteSignal(data);
					break;
                case TONE_GENERATION_COMPLETE_TYPE:
                    ExecuteToneGenerationComplete(data);
					break;
                case STOP_TONE_GENERATION_COMPLETE_TYPE:
                    ExecuteStopToneGenerationComplete(data);
					break;
			}
		}

	    #endregion

        #region Private Members

        /// <summary>
        /// Executes the signal that the aid connection status has changed.
        /// </summary>
        private static void ExecuteAidConnectionStatusSignal(SynchronousRemoteProgrammingSessionContext context, string data)
        {
			try
			{
                // Expects at least two space-separated booleans, left then right; for example
                // "True False" marks the left aid connected and the right not, and extra tokens
                // are ignored.
                string[] dataArray = data.Split(' ');
                if (dataArray.Length < 2)
                {
                    Console.WriteLine("Invalid Vonage signal for aidConnectionStatus. Data was - " + data);
                    return;
				}
				
				// Boolean.Parse accepts only true or false in any case; other text throws
				// FormatException into the catch below, and if the left value parsed but the right
				// did not, the left flag stays set and no notification is raised.
				context.LeftAidConnected = Boolean.Parse(dataArray[0]);
				context.RightAidConnected = Boolean.Parse(dataArray[1]);
				
				// Raised only after both flags are set, so listeners read a consistent pair from
				// the context.
				InspireCloudServer.OnRealTimeRemoteSessionAidConnectionStatusChanged();
			}
			catch (Exception operation)
			{
				Console.WriteLine(operation.ToString());
			}
		}
		
		/// <summary>
		/// Executes the signal that the mobile has finished processing a set of changesets.
		/// </summary>
		private static void ExecuteMobileLastProcessedChangesetSignal(SynchronousRemoteProgrammingSessionContext context, string data)
        {
			try
			{
				// Invariant-culture parsing, so "42" stores 42; null, non-numeric or out-of-range
				// text throws and the context is left unchanged.
				int lastProcessedChangeSet = Int32.Parse(data, CultureInfo.InvariantCulture);
				context.LastChangesetProcessedByMobile = lastProcessedChangeSet;
				InspireCloudServer.OnRealTimeRemoteSessionNewChangesetNumberProcessedByMobile();
			}
			catch (Exception operation)
			{
				Console.WriteLine(operation.ToString());
			}
		}
    
		/// <summary>
		/// Executes the signal that the serialization has finished on the Desktop.
		/// </summary>
		private static void ExecuteSerializationsReadySignal(string data)
        {
			try
			{
				// One token gives the basic file path with an empty raw path; two give both paths;
				// any other count leaves both null and the notification is still raised with them.
				string[] dataArray = data.Split(' ');

				string basicFittingObjectsFilePath = null;
				string rawFittingObjectsFilePath = null;

				if (dataArray.Length == 1)
				{
					basicFittingObjectsFilePath = dataArray[0];
					rawFittingObjectsFilePath = String.Empty;
				}
				else if (dataArray.Length == 2)
				{
					basicFittingObjectsFilePath = dataArray[0];
					rawFittingObjectsFilePath = dataArray[1];
				}
				
				InspireCloudServer.OnRealTimeRemoteSessionSerializationsReady(
                    new RealTimeRemoteSessionSerializationsReadyEventArgs(basicFittingObjectsFilePath, 
																			  rawFittingObjectsFilePath));
			}
			catch (Exception operation)
			{
                Console.WriteLine(operation.ToString());
			}
		}
		
		/// <summary>
		/// Executes the signal that the feedback canceller initialization has completed. This also sends in the result of that initialization
		/// </summary>
		private static void ExecuteFeedbackCancellerCompleteSignal(string data)
        {
			// The payload is decompressed, then deserialized as a protobuf feedback-cancellation
			// result; this handler has no catch, so a failure here propagates out of
			// ProcessSignal.
			InspireCloudServer.OnFeedbackCancellerCompleted(VersionWrappedProtobufDeserializer.Deserialize<CombinedFeedbackCancellationResultEntity>(SerializationCompression.Decompress(data)));
		}
		
		/// <summary>
		/// Executes the signal that the instrument block checksum is ready.
		/// </summary>
		private static void ExecuteVoiceIndicatorBlockChecksumSignal(string data)
        {
			try
			{
				// Exactly two tokens are expected, with an empty token marking a missing side: "12
				// 34" gives left 12 and right 34, " 34" gives only right 34, and "12 " gives only
				// left 12.
				string[] dataArray = data.Split(' ');
				
				int? leftChecksum = null;
				int? rightChecksum = null;

			    if (dataArray.Length == 2)
			    {
			        if (dataArray[0] == String.Empty)
			        {
			            rightChecksum = Int32.Parse(dataArray[1], CultureInfo.InvariantCulture);
			        }
			        else if (dataArray[1] == String.Empty)
			        {
			            leftChecksum = Int32.Parse(dataArray[0], CultureInfo.InvariantCulture);
			        }
			        else
			        {
			            leftChecksum = Int32.Parse(dataArray[0], CultureInfo.InvariantCulture);
			            rightChecksum = Int32.Parse(dataArray[1], CultureInfo.InvariantCulture);
			        }
			    }
			    else
			    {
			        // Any other token count, including a single value without a space, is rejected
			        // and reported by the catch below.
			        throw new ArgumentException(
						"The checksum vonage signal string is in incorrect format: " + data);
				}
				
				InspireCloudServer.OnVoiceIndicatorBlockChecksumReady(
					new VoiceIndicatorBlockChecksumReadyEventArgs(leftChecksum, rightChecksum));
			}
			catch (Exception operation)
			{
				Console.WriteLine(operation.ToString());
			}
		}

        private static void ExecuteToneGenerationComplete(string data)
        {
            try
            {
                // The JSON payload supplies Side, Frequency and AcousticLevel; a null
                // deserialization result fails at the property access and is caught.
                ToneFrequencyAndLevelRequest request = JsonConvert.DeserializeObject<ToneFrequencyAndLevelRequest>(data);
                InspireCloudServer.OnToneGenerationComplete(new ToneWithFrequencyAndLevelEventArgs(request.Side, request.Frequency, request.AcousticLevel));
            }
            catch (Exception operation)
            {
                Console.WriteLine(operation.ToString());
            }
        }
        private static void ExecuteStopToneGenerationComplete(string data)
        {
            try
            {
                string side;
                // Only the texts "Side: Left" or "Side: Right" are accepted, ignoring case, and
                // reduced to "Left" or "Right"; anything else throws and is printed to the
                // console.
                if (data.Equals("Side: Left", StringComparison.InvariantCultureIgnoreCase))
                {
                    side = "Left";
                }
                else if (data.Equals("Side: Right", StringComparison.InvariantCultureIgnoreCase))
                {
                    side = "Right";

                }
                else
                {
                    throw new ArgumentException("The Tone generation complete vonage signal string is in incorrect format: " + data);
                }

                InspireCloudServer.OnStopToneGenerationComplete(new ToneGenerationEventArgs(side));
            }
            catch (Exception operation)
            {
                Console.WriteLine(operation.ToString());
            }
        }
	    #endregion
	}
}
