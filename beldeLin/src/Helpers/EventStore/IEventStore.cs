/*
 * Declares one call that takes a time range, title and notes and returns bool.
 */
using System;

namespace beldeLin.Helpers.EventStore
{
    public interface IEventStore
    {
        bool CreateEvent(DateTime startime, DateTime endtime, string title, string notes);
    }
}
