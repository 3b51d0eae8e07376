using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Engineering
{
	/// <summary>
	/// Defines the Non-Manufacturable Engineering Identity MDA available.
	/// </summary>
	public interface INonManufacturableEngineeringIdentityMdaV1 : IEngineeringIdentityMda
	{
		/// <summary>
		/// Gets or sets the shell code.
		///   Shell code in the PFS/MPFS.
		/// </summary>
		/// <value>The shell code.</value>
		ShellCode ShellCode { get; set; }
		/// <summary>
		/// Gets or sets the PFS32 compatible version.
		///   A value which indicates the lowest PFS version compatiable with the instrument.
		/// </summary>
		/// <value>The PFS32 compatible version.</value>
		int PFS32CompatibleVersion { get; set; }
		/// <summary>
		/// Gets or sets the model revision.
		///   Numerically equal to the development OTIP package release version.
		///   This byte is also burned into the data memory by the standard OTIP package during integration testing.
		/// </summary>
		/// <value>The model revision.</value>
		int ModelRevision { get; set; }
		/// <summary>
		/// Gets or sets the model part package id1.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 015 <= 0x8000 and >= o.
		/// </summary>
		/// <value>The model part package id1.</value>
		int ModelPartPackageId1 { get; set; }
		/// <summary>
		/// Gets or sets the model part package id2.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 015 <= 0x8000 and >= o.
		/// </summary>
		/// <value>The model part package id2.</value>
		int ModelPartPackageId2 { get; set; }
		/// <summary>
		/// Gets or sets the model part package id3.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 015 <= 0x8000 and >= o.
		/// </summary>
		/// <value>The model part package id3.</value>
		int ModelPartPackageId3 { get; set; }
		/// <summary>
		/// Gets or sets the model part package id4.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id4.</value>
		int ModelPartPackageId4 { get; set; }
		/// <summary>
		/// Gets or sets the model part package id5.
		///   Model/device Part Package-Id number.
		///   Valid numbers are 0x8000 <= 015 and >= o.
		/// </summary>
		/// <value>The model part package id5.</value>
		int ModelPartPackageId5 { get; set; }
        /// <summary>
        /// Gets or sets the hybrid id.
        /// </summary>
        /// <value>The hybrid id.</value>
        new HybridID HybridId { get; set; }
	}
}
