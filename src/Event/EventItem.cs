/*
 * Pairs an event name with its methods; EventMethods stays null until it is assigned.
 */
namespace RenroZo.Event
{
    public class EventItem
    {
        public string EventName;
        public EventMethod[] EventMethods;

        public EventItem(string event_name)
        {
            EventName = event_name;
        }
    }
}
