using System.Data;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// How much of a blob goes into its data set.
	/// </summary>
	public enum SerialiseMode
	{
		All
	}

	/// <summary>
	/// A blob that can be handed out and taken back as a DataSet.
	/// </summary>
	public interface IDataStorable
	{
		DataSet GetJobDataSet(SerialiseMode mode);
		void SetJobDataSet(DataSet jobData);
	}
}
