// The library keeps shared static state (property info tables, the languages, Global.Values) and
// is used from one UI thread, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
