namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// Result of ExpenseManager.IsValidReportName.
	/// </summary>
	public enum ExpenseManagerErrorType
	{
		/// <summary>
		/// The name can be used.
		/// </summary>
		NoError,

		/// <summary>
		/// The name is null, empty or blank.
		/// </summary>
		NoName,

		/// <summary>
		/// The name holds a character that a file name cannot hold.
		/// </summary>
		InvalidName,

		/// <summary>
		/// A listed report already has this name, ignoring case.
		/// </summary>
		DuplicateName
	}
}
