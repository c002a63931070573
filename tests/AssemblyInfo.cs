using Xunit;

// The tests share one in-process service and one printer stand-in: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
