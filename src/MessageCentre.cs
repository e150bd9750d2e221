/*
 * Static registry of named handlers that return bool: AddMessage stores one per name and replaces
 * any earlier one, and SenMessage returns the handler without calling it, or null when the name
 * was never added.
 */
using System.Collections.Generic;

namespace DefaultNamespace
{
    public static class MessageCentre
    {
        private static Dictionary<string, System.Func<bool>> messages = new Dictionary<string, System.Func<bool>>();

        public static System.Func<bool> SenMessage(string name)
        {
            System.Func<bool> handler;
            messages.TryGetValue(name, out handler);
            return handler;
        }

        public static void AddMessage(string name, System.Func<bool> handler)
        {
            messages[name] = handler;
        }
    }
}
