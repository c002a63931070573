using System;
using System.ComponentModel;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// Clears delegates held in a caller's field; because the field is passed by ref, the caller's
    /// own reference ends up null.
    /// </summary>
    public static class EventDisposer
    {
        /// <summary>
        /// Οποιες εγγραφές στον delegate "handler" για τα γεγονότα System.EventHandler!!!
        /// </summary>
        /// <param name="handler">Ο delegate για τα γεγονότα.</param>
        public static void DisposeEventHandler(ref EventHandler handler)
        {
            if(handler == null)
            {
                return;
            }

            // GetInvocationList returns a snapshot array, so removing entries from handler while
            // looping does not disturb the iteration.
            foreach(EventHandler eventHandler in handler.GetInvocationList())
            {
                if(eventHandler != null)
                {
                    handler = (EventHandler) Delegate.Remove(handler,eventHandler);
                }
            }

            // Set to null again in case duplicate subscriptions left anything behind; after this
            // call the caller always sees null.
            handler = null;
        }

        /// <summary>
        /// Οποιες εγγραφές στον delegate "handler" για τα γεγονότα System.EventHandler!!!
        /// </summary>
        /// <param name="handler">Ο delegate για τα γεγονότα.</param>
        public static void DisposeEventHandler(ref EventHandler<EventArgs> handler)
        {
            if(handler == null)
            {
                return;
            }

            // Same pattern as the EventHandler overload; the lists are separate because a ref
            // parameter must match the field's delegate type exactly.
            foreach(EventHandler<EventArgs> eventHandler in handler.GetInvocationList())
            {
                if(eventHandler != null)
                {
                    handler = (EventHandler<EventArgs>) Delegate.Remove(handler,eventHandler);
                }
            }

            handler = null;
        }

        /// <summary>
        /// Οποιες εγγραφές στον delegate "handler" για τα γεγονότα System.ComponentModel.PropertyChangedEventHandler!!!
        /// </summary>
        /// <param name="handler">Ο delegate για τα γεγονότα.</param>
        public static void DisposeEventHandler(ref PropertyChangedEventHandler handler)
        {
            if(handler == null)
            {
                return;
            }

            // Same pattern for PropertyChangedEventHandler, used by classes that raise property
            // change notifications.
            foreach(PropertyChangedEventHandler eventHandler in handler.GetInvocationList())
            {
                if(eventHandler != null)
                {
                    handler = (PropertyChangedEventHandler) Delegate.Remove(handler,eventHandler);
                }
            }

            handler = null;
        }
    }
}
