namespace Zenrovio.Hia.Engineering.Firmware
{
   /// <summary>
   /// Defines the known firmware versions.  The version numbers should match with what firmware
   /// sets in the FWApiVersion.
   /// 
   /// Version Format    : WW XX YY ZZ
   /// 
   /// WW => trunk id (!=0 if special)
   /// XX => release version
   /// YY => patch version
   /// ZZ => private patch version 
   /// 
   /// </summary>
   public enum FWDefVersion
   {
      // Add new values for new firmware definitions as needed, making sure to name
      // the value by the related firmware.  Ex: FWDefVersionRoxo1 = 1.
      // Add a DOC comment to the value to describe the version it represents.  Ex: V1.0.0

      FWDefVersionRoxo1Family       = 12010000,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// Family and Max pairs bound a numeric range that specific versions are expected to fall
      /// within.
      /// </summary>
      FWDefVersionRoxo1FamilyMax    = 12019999,  // Family firmware def version, does not match any firmware number.
      FWDefVersionOrela_1_5_0       = 12010500,  // 0x00C10500: type=0xC1, version=1.5.0
      FWDefVersionOrela_1_6_0       = 12010600,  // 0x00C10600: type=0xC1, version=1.6.0
      FWDefVersionRoxo2Family       = 12020000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionRoxo2FamilyMax    = 12029999,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// This shares its value with FWDefVersionRoxo2Family, so the two names are interchangeable
      /// and converting the value to a name can return either one.
      /// </summary>
      FWDefVersionOrela_2_0_0       = 12020000,  // 0x00C20000: type=0xC2, version=2.0.0
      FWDefVersionOrela_2_1_0       = 12020100,  // 0x00C20100: type=0xC2, version=2.1.0
      FWDefVersionOrela_2_2_0       = 12020200,  // 0x00C20200: type=0xC2, version=2.2.0
      FWDefVersionOrela_2_3_0       = 12020300,  // 0x00C20300: type=0xC2, version=2.3.0
      FWDefVersionOrela_2_5_0       = 12020500,  // 0x00C20500: type=0xC2, version=2.5.0

      FWDefVersionTatra1Family      =  5010000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionTatra1FamilyMax   =  5039999,  // Family firmware def version, does not match any firmware number.
      FWDefVersionTatra1_1_0_1      =  5010001,  // Full version: 0xD0010011	and is displayed in the MTK Explorer as "1.0.1"
      FWDefVersionTatra1_3_0        =  5030000,  // Full version: 0xD0030010 and is displayed in the MTK Explorer as "1.3.0"
      FWDefVersionMersenneFamily    =  5060000,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// Same value as FWDefVersionMersenneFamily; they are aliases.
      /// </summary>
      FWDefVersionMersenne_6_0      =  5060000,   // Tatra FW 6.0.0 for Agilis Florence programming.
      FWDefVersionMersenne_7_0      =  5070000,   // Tatra FW 7.0.0 for Mersenne programming.
      FWDefVersionMersenneFamilyMax =  5079999,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMersenneFlorenceFamily    =  5090000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMersenneFlorenceFamilyMax =  5099999,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMersenneGenevaFamily      =  5110000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMersenneGenevaFamilyMax   =  5119999,  // Family firmware def version, does not match any firmware number.

      FWDefVersionTatra2Family      =  6040000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionTatra2FamilyMax   =  6049999,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// The name says 6.0.4, but the value and the comment give 6.0.1 and the value sits in the
      /// Tatra2 family range.
      /// </summary>
      FWDefVersionTatra2_6_0_4      =  6040001,  // Tatra-2 FW 6.0.1
      
      FWDefVersionTatra3Family      =  7010000,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// This range spans all of 7010000-7999999, so any value in that span counts as Tatra3.
      /// </summary>
      FWDefVersionTatra3FamilyMax   =  7999999,  // Family firmware def version, does not match any firmware number.

      FWDefVersionTeslaFamily       =  8010000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionTeslaFamilyMax    =  8999999,  // Family firmware def version, does not match any firmware number.

      /// <summary>
      /// The family range starts at 9000000 exactly, unlike the others, which start at xx010000.
      /// </summary>
      FWDefVersionTuringFamily      =  9000000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionTuringFamilyMax   =  9999999,  // Family firmware def version, does not match any firmware number.

      FWDefVersionFaradayFamily     = 10010000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionFaradayFamilyMax  = 10999999,  // Family firmware def version, does not match any firmware number.
      // 0xA00A006C Revision ID Firmware Enum
      FWDefVersionRomeFaradayFamily     = 10010700,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// Same Max as the Faraday family, so the Rome range is nested inside the Faraday range;
      /// checks against the Faraday range also match Rome values.
      /// </summary>
      FWDefVersionRomeFaradayFamilyMax  = 10999999,  // Family firmware def version, does not match any firmware number.

      FWDefVersionHopperFamily      = 11000000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionHopperFamilyMax   = 11999999,  // Family firmware def version, does not match any firmware number.
      FWDefVersionRomeHopperFamily = 11000200,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// Nested inside the Hopper range, as the Rome Faraday range is inside Faraday.
      /// </summary>
      FWDefVersionRomeHopperFamilyMax = 11999999,  // Family firmware def version, does not match any firmware number.

      /// <summary>
      /// The Marconi values fall between Tatra2 and Tatra3 numerically even though they are listed
      /// last; range checks depend on the value, not on the order here.
      /// </summary>
      FWDefVersionMarconiFamily     = 6050000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMarconiFamilyMax  = 6079999,  // Family firmware def version, does not match any firmware number.
      /// <summary>
      /// Aliases the Marconi family start value.
      /// </summary>
      FWDefVersionMarconi_5_0       = 6050000,  // Tatra 5.0.0-pre7 for Marconi programming.

      FWDefVersionMarconiFlorenceFamily     = 6100000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMarconiFlorenceFamilyMax  = 6119999,  // Family firmware def version, does not match any firmware number.

      FWDefVersionMarconiGenevaFamily       = 6120000,  // Family firmware def version, does not match any firmware number.
      FWDefVersionMarconiGenevaFamilyMax    = 6129999,  // Family firmware def version, does not match any firmware number.

      v12_10_0_5                    = 12100005,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      BUILD_12_01_05_00 = 12100006,
      Orela_1_02_05 = 12100007,
      V_5_3 = 12100008,
      Version12010600 = 12100009,
      v12_01_06_00 = 12100010, // Roxo FW 12.10.0.5: first to carry the receiver calibration (linearity) parameters.
      // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
      FW_1_2_1_5 = 12100011,
      FW_1_2_1_6 = 12100012,
      FW_1_2_2_1 = 12100013,
      FW_1_2_2_2 = 12100014,
      Faraday1V10 = 12100015,
   }
}
