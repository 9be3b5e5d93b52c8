/*
 * Names three actions as enum values: Create, Rename and Delete.
 */
namespace BoxMegaGUI.Enum {
    
    public enum ActType { Create, Rename, Delete}
}
