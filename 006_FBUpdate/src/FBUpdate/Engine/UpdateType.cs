/*
 * Update status kinds, where 1 marks new and 2 marks changed.
 */
namespace FBUpdate.Engine
{
    public enum UpdateType
    {
        STATUS_ADD = 1, /* 신규 */
        STATUS_CHANGE = 2, /* 변경 */
    }
}
