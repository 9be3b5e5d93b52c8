namespace FilingGartaNo
{
    /// <summary>
    /// Empty class with no members; it only gives the FilingGartaNo assembly a type.
    /// </summary>
    public class FilingGartaNo
    {
    }
}
