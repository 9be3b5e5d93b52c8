/*
 * Marks a path as folder or file; Dir is an alias sharing Folder's value 0.
 */
namespace GartaNo.Util
{
    public enum PathType : uint
    {
        Folder,
        File,
        Dir = Folder
    }
}
