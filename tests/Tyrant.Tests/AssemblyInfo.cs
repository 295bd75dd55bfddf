using Xunit;

// The engine stand-in, the managers and the Messenger are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
