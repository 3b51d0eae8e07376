/*
 * Keeps the latest NOAH 3 audiogram current. The constructor fetches it through Noah3Library and
 * subscribes to Noah3Root's action change event. The handler refetches when an audiogram action is
 * added or updated, or when an action is removed while an audiogram is loaded. It raises
 * AudiogramChanged only when the audiogram XML differs from the last XML seen, which is static and
 * so shared by all instances.
 */
using System;
using System.Globalization;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// Concrete <see cref="IOfficeSystemAudiogram"/> implementation for Noah 3.
	/// </summary>
	class Noah3Audiogram : OfficeSystemAudiogram
	{
		/// <summary>
		/// Holds the InnerXml last reported through OnAudiogramChanged, or null after the audiogram
		/// disappeared; shared across instances.
		/// </summary>
		private static string _latestAudiogramXml;

		/// <summary>
		/// Default constructor
		/// </summary>
		public Noah3Audiogram()
		{
			Fetch();
			Noah3Root.Instance.ActionChangedEvent += ActionChangedHandler;
		}

		#region ---------- Framework methods ----------

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
		}

		#endregion

		#region --------------------- IOfficeSystemBaseItem members ---------------------

		/// <summary>
		/// Retrieves the <see cref="IOfficeSystemBaseItem"/> data from the underlying system.
		/// </summary>
		public override void Fetch()
		{
			Initialize();

			BasicLogManager.GetLogger(GetType()).Info("Finding latest Noah3 audiogram");

			// Noah3Library fills this instance's fields with the newest audiogram.
			Noah3Library.Instance.GetLatestAudiogram(this);

			BasicLogManager.GetLogger(GetType()).Info("Done Finding latest Noah3 audiogram");
		}

		#endregion

		#region ---------- Event Handlers ----------

		private void ActionChangedHandler(object sender, ActionChangedEventArgs args)
		{
			string logMsg = string.Format(CultureInfo.InvariantCulture,
			                              "ActionChanged: type={0}, sessionIndex={1}, actionIndex={2}",
			                              args.Type,
			                              args.SessionIndex,
			                              args.ActionIndex);
			BasicLogManager.GetLogger(GetType()).Info(logMsg);

			if (args.Type == ActionChangedType.Added || args.Type == ActionChangedType.Updated)
			{
				IActionWrapper action = null;
				try
				{
					// Have to wait briefly.   Callback can come before client updates the fields of the Action.
					Thread.Sleep(250);
					// Only Zenrovio actions are looked up, and the found wrapper is disposed in
					// the finally block whichever branch returns.
					action = Noah3Library.Instance.FindAction(args.SessionIndex, args.ActionIndex, Manufacturer.Zenrovio);

					if (action == null)
					{
						return;
					}
					else
					{
						if (action.DataTypeCode != Noah3DataTypeCode.Audiogram)
						{
							return;
						}
						else
						{
							Fetch();
						}
					}
				}
				finally
				{
					if (action != null)
					{
						action.Dispose();
					}
				}
			}

			else if (args.Type == ActionChangedType.Removed)
			{
				// A MinValue CreateDate is treated as meaning no audiogram is loaded, and the
				// removal is then ignored.
				if (CreateDate == DateTime.MinValue)
				{
					return;
				}
				else
				{
					Fetch();
				}
			}
			else
			{
				return;
			}

			// If an audiogram was reported before and the refetch found none, AudiogramXml is
			// null, so the cache is cleared and a change is raised. Otherwise the event fires only
			// when the new InnerXml text differs from the cached text.
			if ((_latestAudiogramXml != null && AudiogramXml == null) ||
			    (AudiogramXml != null && AudiogramXml.InnerXml == null) )
			{
				_latestAudiogramXml = null;

				OnAudiogramChanged(new AudiogramChangedEventArgs(args.Type));
			}
			else
			{
				if (_latestAudiogramXml == AudiogramXml.InnerXml.ToString())
				{
					return;
				}

				_latestAudiogramXml = AudiogramXml.InnerXml.ToString();

				OnAudiogramChanged(new AudiogramChangedEventArgs(args.Type));
			}
		}

		#endregion
	}
}
