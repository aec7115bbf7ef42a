// The stand-in engine is static: test collections run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
