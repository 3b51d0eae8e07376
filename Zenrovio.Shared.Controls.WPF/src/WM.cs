namespace Zenrovio.Shared.Controls.WPF;

/// <summary>
/// Window message numbers as Windows defines them, as MessageHandler receives them.
/// </summary>
internal enum WM : uint
{
}
