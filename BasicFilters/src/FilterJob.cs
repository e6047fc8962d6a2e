namespace BasicFilters {
    /// <summary>
    /// Chronological is 0, the default; values follow declaration order, so reordering members
    /// changes them.
    /// </summary>
    public enum FilterJob {
        Chronological,    	// Schreibt zuerst alle vorkommenden Komponenten-Bezeichnungen, dann alle nachfolgenden, ohne vorangehende doppelte
        ChronologicalDups,	// Schreibt alle Komponenten-Bezeichnungen in chronologischer Folge (mit Duplikaten)
        Alphabetical,		// Schreibt alle Komponenten-Bezeichnungen in alphabetischer Folge (ohne Duplikate)
        AlphabeticalDups	// Schreibt alle Komponenten-Bezeichnungen in alphabetischer Folge (mit Duplikaten)
    }
}
