internal class ProcessedByFody {
    internal const string FodyVersion = "3.3.5.0";
    internal const string NullGuard = "1.8.7.0";
}
