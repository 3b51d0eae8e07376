namespace Zenrovio.Dormerex.Engineering.FirmwareCommunications.Roxo
{
}
