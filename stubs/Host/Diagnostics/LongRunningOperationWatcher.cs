// Stand-in for the CMS host's watcher that logs an operation taking longer than its threshold.
using System;
using System.Diagnostics;

namespace Sitecore.Diagnostics
{
    public class LongRunningOperationWatcher : IDisposable
    {
        private readonly int threshold;
        private readonly string operation;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public LongRunningOperationWatcher(int threshold, string operation)
        {
            this.threshold = threshold;
            this.operation = operation;
        }

        public void Dispose()
        {
            if (watch.ElapsedMilliseconds > threshold)
                Log.Warn("Long running operation: " + operation + " took " + watch.ElapsedMilliseconds + " ms", this);
        }
    }
}
