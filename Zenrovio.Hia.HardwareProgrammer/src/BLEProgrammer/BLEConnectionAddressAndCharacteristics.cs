using BLEInterfaces;

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
	
	/// <summary>The address of a BLE device with its connection state and signal strength.</summary>
	public class BLEConnectionAddressAndCharacteristics
	{
	    /// <summary>
	    /// Fields are public and can be changed; the constructor only sets their starting values.
	    /// </summary>
	    public BLEAddress BLEAddress;
	    public bool IsConnectionValid;
	    public double SignalStrength;
	
	    public BLEConnectionAddressAndCharacteristics(BLEAddress bleAddress, bool bleConnectionStatus, double signalStrength)
	    {
	        BLEAddress = bleAddress;
	        IsConnectionValid = bleConnectionStatus;
	        SignalStrength = signalStrength;
	    }
	
	}
}
