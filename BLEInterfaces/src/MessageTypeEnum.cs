namespace BLEInterfaces
{
    /// <summary>
    /// The top bit of the first header byte: clear for a command and its response, set for an
    /// event. The values are that bit as it stands in the byte.
    /// </summary>
    public enum MessageTypeEnum : byte
    {
        Response = 0x00,
        Event = 0x80
    }
}
