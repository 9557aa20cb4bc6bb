namespace ProjectBase.Event
{
    /// <summary>
    /// Base of the event key catalogues (CoreEventKeys derives from it). The string value is the key.
    /// </summary>
    public class BaseEventKeys
    {
        public BaseEventKeys()
        {
        }

        /// <summary>
        /// Args key of the protocol object: the request before HTTP, the parsed response after it.
        /// </summary>
        public static string Protocol = "Base.Protocol";

        /// <summary>
        /// Args key under which HttpEngine hands its HttpEngineResult to the response handler.
        /// </summary>
        public static string RequstComplete = "Base.RequstComplete";

        /// <summary>
        /// Key type used by the Register/UnRegister/Fire overloads that take no key type.
        /// </summary>
        public static string DefaultKeyType = "Base.DefaultKeyType";

        /// <summary>
        /// Args key holding the relative page uri for EventDispatcher.NavigationEvent.
        /// </summary>
        public static string NavigateKey = "Base.NavigateKey";
    }
}
