using Xunit;

// Windows Forms and libgdiplus are not safe across threads: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
