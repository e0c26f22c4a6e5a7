/*
 * Describes one query condition as an attribute, an operator and a value, and converts implicitly
 * into an SDK ConditionExpression, so a Filter can be passed wherever a ConditionExpression is
 * expected.
 */
using System;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk.Query;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
	public class Filter
	{
		/// <summary>
		/// Each member carries the numeric value of the matching ConditionOperator, which is what
		/// makes the plain cast in the conversion operator correct. The aliases share those values,
		/// so parsing either name gives the same operator.
		/// </summary>
		public enum Operator
		{
			Eq = (int)ConditionOperator.Equal,
			NotEq = (int)ConditionOperator.NotEqual,
			Gt = (int)ConditionOperator.GreaterThan,
			Gte = (int)ConditionOperator.GreaterEqual,
			Lt = (int)ConditionOperator.LessThan,
			Lte = (int)ConditionOperator.LessEqual,
			Contains = (int)ConditionOperator.Contains,
			DoesNotContain = (int)ConditionOperator.DoesNotContain,
			StartsWith = (int)ConditionOperator.BeginsWith,
			EndsWith = (int)ConditionOperator.EndsWith,
			Like = (int)ConditionOperator.Like,
			NotLike = (int)ConditionOperator.NotLike,
			// The names pack 066 calls these operators by.
			Equal = Eq,
			NotEqual = NotEq,
			GreaterThan = Gt,
			GreaterEqual = Gte,
			GreaterThanEq = Gte,
			LessThan = Lt,
			LessEqual = Lte,
			BeginsWith = StartsWith,
		}

		public Filter(string attribute, Operator op, object value)
		{
			if (attribute.IsNullOrEmpty())
			{
				throw new ArgumentNullException("attribute");
			}
			_attribute = attribute;
			_op = op;
			// The value reaches the condition unchanged, null included; only the attribute name is
			// checked.
			_value = value;
		}

		private readonly string _attribute;
		private readonly Operator _op;
		private readonly object _value;

		public static implicit operator ConditionExpression(Filter filter)
		{
			return new ConditionExpression(filter._attribute, (ConditionOperator)filter._op, filter._value);
		}
	}
}
