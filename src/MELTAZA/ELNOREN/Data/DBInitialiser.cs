using System;

namespace MELTAZA.ELNOREN.Data
{
	/// <summary>
	/// Connects editors to the catalogue. A job's editors share one catalogue engine, kept in the
	/// job blob's state value "osEngine" (which the specification editor also writes), so that the
	/// editors of later tabs do not open their own.
	/// </summary>
	public static class DBInitialiser
	{
		#region Fields
		/// <summary>The state value that holds the job's catalogue engine.</summary>
		private const string EngineStateKey = "osEngine";
		#endregion

		#region Handlers
		/// <summary>
		/// A handler on the blob's catalogue engine when it has one on the same server and database;
		/// otherwise on a new <see cref="OSEngine"/>, which the blob then keeps. Throws
		/// <see cref="DatabaseNotFoundException"/> when the database cannot be found.
		/// </summary>
		public static OptionSelectorHandler InitOSHandlerFromBlob(IDataAccessible blob, string server, string db, string user, string password)
		{
			IOptionSelectorQueryable engine = null;
			if (blob != null && blob.StateValueExists(EngineStateKey))
				engine = blob.GetStateValue(EngineStateKey) as IOptionSelectorQueryable;
			if (engine == null
				|| !String.Equals(engine.ServerName, server, StringComparison.OrdinalIgnoreCase)
				|| !String.Equals(engine.DBName, db, StringComparison.OrdinalIgnoreCase))
			{
				engine = new OSEngine(server, db, user, password);
				if (blob != null)
					blob.SetStateValue(EngineStateKey, engine, Category.Transient, "DBInitialiser");
			}
			return new OptionSelectorHandler(engine);
		}
		#endregion
	}
}
