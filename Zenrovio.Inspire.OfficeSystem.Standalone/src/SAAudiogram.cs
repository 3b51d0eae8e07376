using System.IO;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
	/// <summary>
	///     The stand-alone <see cref="IOfficeSystemAudiogram" />.
	/// </summary>
	public class SAAudiogram : OfficeSystemAudiogram
	{
		/// <summary>
		///     Creates a new instance of the Audiogram.
		/// </summary>
		public SAAudiogram()
		{
			// Constructing the object fetches immediately, so each new SAAudiogram reflects the
			// latest stored audiogram.
			Fetch();
		}

		/// <summary>
		///     Initializes the audiogram to default values.
		/// </summary>
		protected override void Initialize()
		{
			// Always initialize the base class first.
			base.Initialize();
		}

		/// <summary>
		///     Retrieves the latest audiogram.
		/// </summary>
		public override void Fetch()
		{
			// Reset first so values from an earlier fetch cannot survive if no audiogram is found.
			Initialize();
			SALibrary.Instance.GetLatestAudiogram(this);
		}

		/// <summary>
		///     Gets the audiogram represented by the text XML.
		/// </summary>
		/// <returns>Fetched audiogram or a new audiogram if there is no valid XML.</returns>
		public Audiogram GetAudiogram()
		{
			if (AudiogramXml == null)
			{
				// An empty Audiogram is returned instead of null, so callers need not check.
				return new Audiogram();
			}

			using (MemoryStream stream = new MemoryStream())
			{
				AudiogramXml.Save(stream);
				stream.Seek(0, SeekOrigin.Begin);
				return Audiogram.DeserializeState(stream, "Audiogram");
			}
		}

		/// <summary>
		///     Sets the audiogram represented by this object.
		/// </summary>
		/// <param name="audiogram">Audiogram to persist.</param>
		public void SetAudiogram(Audiogram audiogram)
		{
			ActionChangedType changeType;
			// The change type compares the old XML with the new argument: none to some is an add,
			// some to none is a delete, anything else an update.
			if (AudiogramXml == null && audiogram != null)
			{
				changeType = ActionChangedType.Added;
			}
			else if (AudiogramXml != null && audiogram == null)
			{
				changeType = ActionChangedType.Removed;
			}
			else
			{
				changeType = ActionChangedType.Updated;
			}

			SetAudiogramXml(SALibrary.GetAudiogramXml(audiogram));
			// The in-memory value is now current, so no refetch is needed.
			SetNeedsFetch(false);

			OnAudiogramChanged(new AudiogramChangedEventArgs(changeType));
		}
	}
}
