using System;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// This represents an abstraction over a builder that builds a SELECT query to count the rows based on specified criteria.
    /// </summary>
    public interface IGetRowCountCommandBuilder : IDatabaseCommandBuilder
	{
		/// <summary>
		/// The aggregate or argument to retrieve from the selected table.
		/// </summary>
		string Expression { get; set; }

		/// <summary>
		/// A flag indicating whether rows should be aggregated by distinct value in the query.
		/// </summary>
		bool? Distinct { get; set; }

		/// <summary>
		/// The alias or display name of the expression's output.
		/// </summary>
		string As { get; set; }

		/// <summary>
		/// The GROUP BY clause to apply to the query.
		/// </summary>
		string GroupBy { get; set; }

		/// <summary>
		/// This method allows to configure filter expression to be injected into the WHERE statement of
		/// the SELECT query.
		/// </summary>
		/// <param name="filters">
		/// The delegate or lambda function that configures the filter expression.
		/// </param>
		void ConfigureFilters(Action<IFilterCollection> filters);
	}
}
