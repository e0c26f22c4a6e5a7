/*
 * Shapes record numbers for a request body: Number wraps one string under number, and each
 * List*Number class keeps such wrappers in a list under a member named for the record kind, which
 * is incident, problem, solution or change. Each list class has one constructor for a single value
 * and one for a sequence, and both add entries in order and keep duplicates.
 */
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Number
    {
        public Number(string value)
        {
            number = value;
        }

        public string number { get; set; }
    }

    public class ListIncidentNumber
    {
        /// <summary>
        /// The list is created before the constructor body runs, so both constructors can add to it
        /// directly.
        /// </summary>
        public System.Collections.Generic.IList<Number> incident { get; set; } = new System.Collections.Generic.List<Number>();
        /// <summary>
        /// A null value still adds one Number, whose number is null.
        /// </summary>
        public ListIncidentNumber(string value)
        {
            incident.Add(new Number(value));
        }
        /// <summary>
        /// A null sequence throws NullReferenceException in the foreach, and an empty one leaves
        /// the list empty.
        /// </summary>
        public ListIncidentNumber(System.Collections.Generic.IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                incident.Add(new Number(value));
            }
        }
    }
    /// <summary>
    /// Same shape as ListIncidentNumber, with the list under problem.
    /// </summary>
    public class ListProblemNumber
    {
        public System.Collections.Generic.IList<Number> problem { get; set; } = new System.Collections.Generic.List<Number>();
        public ListProblemNumber(string value)
        {
            problem.Add(new Number(value));
        }
        public ListProblemNumber(System.Collections.Generic.IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                problem.Add(new Number(value));
            }
        }
    }
    public class ListSolutionNumber
    {
        public System.Collections.Generic.IList<Number> solution { get; set; } = new System.Collections.Generic.List<Number>();
        public ListSolutionNumber(string value)
        {
            solution.Add(new Number(value));
        }
        public ListSolutionNumber(System.Collections.Generic.IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                solution.Add(new Number(value));
            }
        }
    }
    public class ListChangeNumber
    {
        public System.Collections.Generic.IList<Number> change { get; set; } = new System.Collections.Generic.List<Number>();
        public ListChangeNumber(string value)
        {
            change.Add(new Number(value));
        }
        public ListChangeNumber(System.Collections.Generic.IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                change.Add(new Number(value));
            }
        }
    }
}
