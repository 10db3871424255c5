using Xunit;

// The tests share the registry, the UDP discovery port and the program's static settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
