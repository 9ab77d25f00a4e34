using Xunit;

// The native stand-in and the extraction folder are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
