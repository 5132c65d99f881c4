// The tests share one database and one Redis server: run them one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
