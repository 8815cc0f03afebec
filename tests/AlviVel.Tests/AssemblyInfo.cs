using Xunit;

// The app's database set-up, the Forms platform and the simulated monitor are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
