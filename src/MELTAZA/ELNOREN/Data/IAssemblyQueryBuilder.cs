namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// An assembly query made by <see cref="IOptionSelectorQueryable.createAssemblyQuery"/>, to be
	/// run by <see cref="IOptionSelectorQueryable.performAssemblyQuery(IAssemblyQueryBuilder, string)"/>.
	/// </summary>
	public interface IAssemblyQueryBuilder
	{
		/// <summary>
		/// The properties the query returns for the assemblies themselves.
		/// </summary>
		PropertyValueCollection RequiredProperties { get; }

		/// <summary>
		/// The properties the query returns for the articles the assemblies contain.
		/// </summary>
		PropertyValueCollection DefaultComponentRequiredProperties { get; set; }
	}
}
