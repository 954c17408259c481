/*
 * Plain holders for loaded event data: a list of named events, each with its method entries.
 */
namespace RenroZo.LoaderInfo
{
    /* イベントデータ */
    class EventInfo
    {
        public EventItemInfo[] EventItems;
    }
    class EventItemInfo
    {
        public string EventName;
        public EventMethodInfo[] EventMethods;
    }
}
