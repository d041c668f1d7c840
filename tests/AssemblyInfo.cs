// The programs keep their state in statics (Business.Context, the stand-in stores): test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
