using System;
using MELTAZA.ELNOREN.Data;

namespace MELTAZA.ELNOREN.Editors
{
	/// <summary>
	/// An order editor asks the host to show (and send on) the summary of the job's order.
	/// </summary>
	public class OrderSummaryRequestedEventArgs : EventArgs
	{
		#region Fields
		private IDataStorable jobData;
		private IOrderLineCollection orderLines;
		#endregion

		#region Constructor
		/// <param name="jobData">The job whose order it is</param>
		/// <param name="orderLines">The lines of the order</param>
		public OrderSummaryRequestedEventArgs(IDataStorable jobData, IOrderLineCollection orderLines)
		{
			this.jobData = jobData;
			this.orderLines = orderLines;
		}
		#endregion

		#region Properties
		public IDataStorable JobData { get { return jobData; } }
		public IOrderLineCollection OrderLines { get { return orderLines; } }
		#endregion
	}
}
