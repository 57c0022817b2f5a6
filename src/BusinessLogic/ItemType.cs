namespace FenroFen.Expense.BusinessLogic
{
	/// <summary>
	/// Who paid an expense item and who bears its cost. The forms read the same three values
	/// under two sets of names: the item form uses Reimbursable, NonReimbursable and Personal,
	/// the report totals use COMPANY_PAID, COMPANY_PAID_BY_CC and PERSONAL. Each pair is one
	/// value. The default (0) is the employee-paid kind.
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// "Employee Paid": paid by the employee, paid back by the company.
		/// </summary>
		Reimbursable = 0,

		/// <summary>
		/// Same value as Reimbursable: the company pays the employee back.
		/// </summary>
		COMPANY_PAID = 0,

		/// <summary>
		/// "Company Paid": paid with the company's card, nothing to pay back.
		/// </summary>
		NonReimbursable = 1,

		/// <summary>
		/// Same value as NonReimbursable: paid by company credit card.
		/// </summary>
		COMPANY_PAID_BY_CC = 1,

		/// <summary>
		/// A personal expense, borne by the employee.
		/// </summary>
		Personal = 2,

		/// <summary>
		/// Same value as Personal.
		/// </summary>
		PERSONAL = 2
	}
}
