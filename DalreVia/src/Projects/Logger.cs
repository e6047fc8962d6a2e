/*
 * Writes and reads the log entries of one evaluation directly in the log table; each write adds
 * one row and raises a change of Entries so that a view can reload the log.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalreVia.Plugins.Logging;
using DalreVia.Projects.SQLite;
using GenericHelpers;

namespace DalreVia.Projects
{
	/// <summary>
	/// The log of one evaluation, kept in the log table.
	/// </summary>
	class Logger : ILogReader, ILogWriter, INotifyPropertyChanged
	{
		readonly LogTable logTable;
		readonly Evaluation evaluation;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public Logger(ProjectTables tables, Evaluation evaluation)
		{
			logTable = tables.LogTable;
			this.evaluation = evaluation;
		}

		/// <summary>
		/// Not cached: every read loads all rows of this evaluation again.
		/// </summary>
		public IEnumerable<LogEntry> Entries => logTable.LoadAll(evaluation);

		public void Clear()
		{
			logTable.Clear(evaluation);
			OnPropertyChanged(nameof(Entries));
		}

		void Add(LogSeverity severity, string line)
		{
			logTable.Add(evaluation, new LogEntry(severity, line));
			OnPropertyChanged(nameof(Entries));
		}

		public void Write(string line)
		{
			Add(LogSeverity.LogSeverityInfo, line);
		}

		public void WriteDebug(string line)
		{
			Add(LogSeverity.LogSeverityDebug, line);
		}

		public void WriteError(string line)
		{
			Add(LogSeverity.LogSeverityError, line);
		}

		public void WriteException(Exception e)
		{
			// Every line of the exception message becomes its own entry with the exception
			// severity.
			foreach (var line in ExceptionUtils.ExceptionMessage(e))
				Add(LogSeverity.LogSeverityException, line);
		}

		public void WriteException(string message, Exception e)
		{
			// The message goes first as an error entry, then the exception's lines follow.
			WriteError(message);
			WriteException(e);
		}
	}
}
