namespace DorsaNia
{
    /// <summary>
    /// Message ids of the logs written by the service
    /// </summary>
    internal static class LoggerEvent
    {
        public const int ServiceService_Initialize = 1;
        public const int ServiceService_Initialized = 2;
        public const int ServiceService_Start = 3;
        public const int ServiceService_Stoppping = 4;
        public const int ServiceService_Stop = 5;
    }
}
