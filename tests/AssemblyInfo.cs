using Xunit;

// The tests share the thread pool with the streams' timers and sockets; run one class at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
