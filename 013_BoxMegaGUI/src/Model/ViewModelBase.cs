/*
 * Exposes Common's logo image and engine as read-only properties for derived view models.
 */
namespace BoxMegaGUI.Model
{
	public class ViewModelBase : ModelBase
	{
        public string LogoImage => Common.LogoImage;
        public EngineModel Engine => Common.Engine;
    }
}
