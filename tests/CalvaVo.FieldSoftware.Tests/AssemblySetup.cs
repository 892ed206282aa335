// Tests that show forms must not run in parallel under Mono.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
