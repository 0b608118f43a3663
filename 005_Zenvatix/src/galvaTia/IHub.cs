/*
 * Contract for a parent that accepts child items and reports its own id.
 */
namespace galvaTia
{
    internal interface IHub
    {
        void AddItem(INamed item);

        string ParentId();
    }
}
