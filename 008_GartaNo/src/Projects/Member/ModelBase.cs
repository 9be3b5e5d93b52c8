namespace GartaNo.Projects.Member
{
    /// <summary>
    /// Property-change base for member models.
    /// </summary>
    public class ModelBase : Model.NMModelBase
    {
    }
}
