using Xunit;

// The engine stand-in's scene and loop are static: the tests that use them run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
