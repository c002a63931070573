using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace brimeLio.Utilities.Helpers
{
    public static class ControlHelper
    {
        /// <summary>
        /// Removes every handler subscribed to the control's events (those kept in its Events
        /// list); returns how many were removed.
        /// </summary>
        public static int RemoveAllEventHandlers(this Control control)
        {
            var eventsProperty = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
            var events = eventsProperty.GetValue(control, null) as EventHandlerList;
            if (events == null)
                return 0;

            int total = 0;
            // The event keys are static object fields of the control classes.
            for (var type = control.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(P => P.FieldType == typeof(object)))
                {
                    var key = field.GetValue(null);
                    var handler = key == null ? null : events[key];
                    if (handler == null)
                        continue;
                    total += handler.GetInvocationList().Length;
                    events.RemoveHandler(key, handler);
                }
            }
            return total;
        }
    }
}
