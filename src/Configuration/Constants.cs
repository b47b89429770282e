namespace dalrimex.Participant.Core.Configuration;

/// <summary>
/// Configuration constants for the module.
/// </summary>
public static class Constants
{
	/// <summary>
	/// PostgreSQL database configuration.
	/// </summary>
	public static class Postgres
	{
		/// <summary>
		/// Database schema name for the module tables.
		/// </summary>
		public const string Schema = "registration";
	}
}
