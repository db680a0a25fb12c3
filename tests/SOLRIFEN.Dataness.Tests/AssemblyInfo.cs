using Xunit;

// The template cache in DatanessTemplates and the console that generation writes to are
// process-wide, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
