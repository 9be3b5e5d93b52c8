/*
 * Six modes: Add, Mod, Del, GetList, and MegaExplorer on or off.
 */
namespace BoxMegaGUI.Enum
{
    public enum AlwAppMode { Add,Mod,Del,GetList, MegaExplorer_On, MegaExplorer_Off }
}
