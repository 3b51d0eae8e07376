namespace Zenrovio.Sharc2SDK.Logging
{
    public partial class Logger
    {
        /// <summary>
        /// Standard log messages for entering and leaving a method, as the SDK's command classes
        /// log them ("ENTER"/"EXIT", like the literal messages elsewhere).
        /// </summary>
        public static class SF
        {
            public const string Enter = "ENTER";
            public const string Exit = "EXIT";
        }
    }
}
