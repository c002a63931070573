/*
 * Runs a callback while holding a lock object kept per string key. Callbacks for the same key run
 * one at a time, and different keys do not block each other. Lock objects stay in the concurrent
 * dictionary and are never removed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace brimeLio.Utilities
{
    public class LockJob
    {
        private readonly ConcurrentDictionary<string, object> _lockedInstances = new ConcurrentDictionary<string, object>();

        public void LockInstance(string instanceToLock, Action callback)
        {
            object lockMe = null;
            if (!_lockedInstances.TryGetValue(instanceToLock, out lockMe))
                _lockedInstances.TryAdd(instanceToLock, new object());

            // The object is read back from the dictionary instead of taken from TryAdd. Two
            // threads racing to add the same key then lock the one stored object.
            lockMe = _lockedInstances[instanceToLock];

            lock (lockMe)
            {
                if (callback == null)
                    return;

                callback();
            }
        }
    }
}
