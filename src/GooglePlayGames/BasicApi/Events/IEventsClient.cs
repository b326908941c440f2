namespace GooglePlayGames.BasicApi.Events
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Manage events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Load all events for the currently authenticated user.
        /// </summary>
        /// <param name="source">Specifies where the data should come from.</param>
        /// <param name="callback">If non-null, invoked the status of the operation.</param>
        void FetchAllEvents(
            DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Loads an event by the Id associated with the event.
        /// </summary>
        /// <param name="source">Specifies where the data should come from.</param>
        /// <param name="eventId">The event Id to load.</param>
        /// <param name="callback">If non-null, invoked the status of the operation.</param>
        void FetchEvent(
            DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the achievement by an event id.
        /// </summary>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="stepsToIncrement">The count to increment this event by.</param>
        /// <remarks>This call is not thread safe, and will cause undefined results if called from
        /// multiple threads.</remarks>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
