namespace ProjectBase.Config
{
    /// <summary>
    /// Base of CoreConfig.
    /// </summary>
    public class BaseConfig
    {
    }
}
