/*
 * Tracks indexing workers with a count, enqueue-done and stop flags, and an auto-reset event that
 * starts unsignaled and releases one waiter per Set.
 */
using System.Threading;

namespace PrinoVex.ISearch
{
    public class WorkerCounter
    {
        public AutoResetEvent AllWorkerCompletedEvent;
        public int ActiveWorkerCount;
        public bool EnqueComplete;
        public bool StopIndex;

        public WorkerCounter()
        {
            ActiveWorkerCount = 0;
            AllWorkerCompletedEvent = new AutoResetEvent(false);
            EnqueComplete = false;
            StopIndex = false;
        }
    }
}
