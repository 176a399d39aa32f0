using Xunit;

// The tests share one local database file and the program's static settings, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
