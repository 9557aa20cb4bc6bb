namespace ProjectBase.Event
{
    /// <summary>
    /// Shape of every handler on the event bus and of the HttpEngine completion callback.
    /// </summary>
    public delegate void Handler(object sender, CommonEventArgs e);
}
