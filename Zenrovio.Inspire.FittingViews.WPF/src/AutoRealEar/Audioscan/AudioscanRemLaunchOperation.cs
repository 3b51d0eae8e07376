namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// Audioscan launch operation.
	/// </summary>
	public class AudioscanRemLaunchOperation : AudioscanRemOperation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemLaunchOperation"/> class.
		/// </summary>
		public AudioscanRemLaunchOperation(AudioscanRemTool _tool)
			: base(_tool)
		{ }

		/// <summary>
		/// Gets the operation.
		/// </summary>
		public override RemOperationType Operation { get { return RemOperationType.Launch; } }

		/// <summary>
		/// Called when starting.
		/// </summary>
		protected override void OnStart()
		{
			// launch the tool
			Tool.Launch();

			// set the client
			Tool.SetClient();

			// check the calibration
			Tool.CheckCalibration();

			// complete
			SetComplete();
		}
	}
}
