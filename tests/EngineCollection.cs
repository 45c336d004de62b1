using Xunit;

// The engine stand-in is static: every test class joins this collection, so tests run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
