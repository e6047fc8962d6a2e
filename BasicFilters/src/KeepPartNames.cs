namespace BasicFilters {
    /// <summary>
    /// All is 0, so an unset value keeps every name.
    /// </summary>
    public enum KeepPartNames {
        All,		// Design 1, Design 2, Design 3
        Shortest,	// Design 1
        Longest,		// Design 3
        None = All
    }
}
