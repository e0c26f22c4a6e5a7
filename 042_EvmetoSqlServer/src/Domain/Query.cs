/*
 * Concrete builders for DELETE and INSERT on one table, each turning the state collected in
 * CommandBuilderBase into SQL text terminated by a semicolon.
 */
using System;
using System.Linq;

namespace Evmeto.SqlServer.Domain
{
    internal sealed class DeleteCommandBuilder : CommandBuilderBase, IDeleteCommandBuilder, IDatabaseCommandBuilder
    {
        public DeleteCommandBuilder( SchemaTable table )
            : base( table )
        {
        }

        public int? Top { get; set; }
        public bool? Percent { get; set; }

        /// <summary>
        /// The delegate works on a FilterCollection wrapped around this builder.
        /// </summary>
        public void ConfigureFilters( Action<IFilterCollection> configureDelegate )
        {
            var filters = new FilterCollection( this );
            configureDelegate( filters );
        }

        protected override string BuildCommandText()
        {
            var commandText = new System.Text.StringBuilder();
            BuildCommandText( commandText );
            commandText.Append(";");
            return commandText.ToString();
        }

        /// <summary>
        /// Without filters or Top the statement becomes TRUNCATE TABLE on the whole table, and
        /// Percent is read only when Top is set. Example: Top 10 with Percent true and no filters
        /// gives "DELETE TOP (10) PERCENT FROM &lt;table&gt;", and the caller adds the semicolon.
        /// </summary>
        private void BuildCommandText( System.Text.StringBuilder commandText )
        {
            if ( Filters.Any() || Top != null )
            {
                commandText.Append( "DELETE" );

                if ( Top != null )
                {
                    commandText.Append( " TOP (" ).Append( Top ).Append( ")" );

                    if ( Percent == true )
                    {
                        commandText.Append( " PERCENT" );
                    }
                }

                commandText.Append( " FROM " ).Append( TableName );
                var whereExpression = GenerateWhereExpression();

                if ( !string.IsNullOrEmpty( whereExpression ) )
                {
                    commandText.Append( " WHERE " ).Append( whereExpression );
                }
            }
            else
            {
                commandText.Append( "TRUNCATE TABLE " ).Append( TableName );
            }
        }
    }

    public class InsertCommandBuilder : CommandBuilderBase, IInsertCommandBuilder, IDatabaseCommandBuilder
    {
        public InsertCommandBuilder( SchemaTable table )
            : base( table )
        {
        }

        public void ConfigureValues( Action<IValueCollection> configureDelegate )
        {
            var valueCollection = new ValueCollection( this );
            configureDelegate( valueCollection );
        }

        protected override string BuildCommandText()
        {
            if ( ParameterValues.Count == 0 )
            {
                throw ExceptionFactory.EmptyValuesException();
            }
            var commandText = new System.Text.StringBuilder( "INSERT INTO " ).Append( TableName );
            var values =
                string.Join(
                    ", ",
                    ParameterValues.Select(
                        x =>
                        {
                            var column = GetColumn( x.Key );
                            return AddInputParameter( column, x.Value );
                        } ) );

            var columns =
                string.Join(
                    ", ",
                    ParameterValues.Select(
                        x =>
                        x.Key.ToQualifiedName() ) );

            commandText.Append( " (" ).Append( columns ).Append( ") VALUES (" ).Append( values ).Append( ");" );

            // The appended SELECT SCOPE_IDENTITY() is what InsertInto reads back as the new
            // identity value.
            if ( HasIdentityColumn )
            {
                commandText.Append( "SELECT SCOPE_IDENTITY();" );
            }

            return commandText.ToString();
        }
    }
}
