namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
}
