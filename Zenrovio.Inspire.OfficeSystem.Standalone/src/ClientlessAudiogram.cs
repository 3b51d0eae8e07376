/*
 * Keeps one shared audiogram for the stand-alone office system when no client is involved. The
 * provider stores the latest raw NOAH data and has SALibrary reset the shared audiogram from it.
 * Only then does it raise ClientlessAudiogramChanged, so handlers see the audiogram already
 * updated.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.StandAlone
{
	internal class StandaloneOfficeSystemClientlessAudiogram : OfficeSystemAudiogram
	{
		/// <summary>
		/// Created on first access to Instance.
		/// </summary>
		private static StandaloneOfficeSystemClientlessAudiogram _instance;

		private StandaloneOfficeSystemClientlessAudiogram() { }

		public static StandaloneOfficeSystemClientlessAudiogram Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new StandaloneOfficeSystemClientlessAudiogram();
				}

				return _instance;
			}
		}

		public void ResetAudiogramFromPublicData(int audiogramBlobNoahVersion, byte[] data)
		{
			// Passes the singleton itself, so every caller resets the same shared audiogram.
			Standalone.SALibrary.Instance.ResetOfficeSystemAudiogramFromNOAHPublicData(audiogramBlobNoahVersion, data, _instance);
		}
	}

	internal class StandaloneOfficeSystemClientlessAudiogramProvider : IOfficeSystemClientlessAudiogramProvider
	{
		public event EventHandler ClientlessAudiogramChanged;

		public byte[] LastUpdatedClientlessAudiogramRawNOAHData { get; private set; }
		public void UpdateClientlessAudiogramViaNOAHCompliantData(int audiogramBlobNoahVersion, byte[] data)
		{
			this.LastUpdatedClientlessAudiogramRawNOAHData = data;

			// The raw bytes are stored before the reset, so they are kept even if the reset throws
			// and the event is not raised.
			StandaloneOfficeSystemClientlessAudiogram.Instance.ResetAudiogramFromPublicData(audiogramBlobNoahVersion, data);

			this.OnClientlessAudiogramChanged();
		}

		public IOfficeSystemAudiogram ClientlessAudiogram => StandaloneOfficeSystemClientlessAudiogram.Instance;

		private void OnClientlessAudiogramChanged()
		{
			this.ClientlessAudiogramChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
