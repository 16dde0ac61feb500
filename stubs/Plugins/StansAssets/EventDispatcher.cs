// Stand-in for Stan's Assets UnionAssets.FLE event dispatcher (base of SPTwitter): listeners by event name.
using System.Collections.Generic;

namespace UnionAssets.FLE {
	public delegate void EventHandlerFunction();

	public class EventDispatcher {
		readonly Dictionary<string, List<EventHandlerFunction>> _listeners = new Dictionary<string, List<EventHandlerFunction>>();

		public void addEventListener(string eventName, EventHandlerFunction handler) {
			List<EventHandlerFunction> list;
			if (!_listeners.TryGetValue(eventName, out list)) _listeners[eventName] = list = new List<EventHandlerFunction>();
			list.Add(handler);
		}

		protected void dispatch(string eventName) {
			List<EventHandlerFunction> list;
			if (_listeners.TryGetValue(eventName, out list))
				foreach (var handler in list.ToArray()) handler();
		}
	}
}
