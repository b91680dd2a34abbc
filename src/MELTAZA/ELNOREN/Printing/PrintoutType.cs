namespace MELTAZA.ELNOREN.Printing
{
	/// <summary>
	/// The kind of printout, as the print value "PrintoutType". An invoice or credit invoice
	/// always carries the order report. The default (0) is an ordinary printout of the reports
	/// picked.
	/// </summary>
	public enum PrintoutType
	{
		Invoice = 1,
		CreditInvoice = 2
	}
}
