namespace Box.Model
{
    /// <summary>
    /// Holder of the engine's warning notices (WarningActionModel); Common keeps one instance.
    /// </summary>
    public class WarningManagerModel
    {
    }
}
