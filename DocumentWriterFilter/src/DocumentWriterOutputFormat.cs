namespace DocumentWriterFilter {
	/// <summary>
	/// Enum mit den Ausgabeformaten, die der Dokument Schreiber kennt
	/// </summary>
	public enum DocumentWriterOutputFormat {
		/// <summary>
		/// Unformatierter Text
		/// </summary>
		Text,
		/// <summary>
		/// Ausgabe als HTML, formatierter Text
		/// </summary>
		Html,
		/// <summary>
		/// Ausgabe als DalreVia XML Datenformat
		/// </summary>
		Xml,
		/// <summary>
		/// Ausgabe als CSV-Datei
		/// </summary>
		Csv
	}
}
