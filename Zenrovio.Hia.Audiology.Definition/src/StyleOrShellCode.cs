namespace Zenrovio.Hia.Audiology.Definition
{
}
