using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Provides a wrapper around the <see cref="IActivityDesigner"/> that exposes additional helpers specific to Helix.
	/// </summary>
	public sealed class HelixDesignContext : IActivityDesigner
	{
		private readonly IActivityDesigner _designer;
		private readonly IRedesignRequest _request;
		private readonly IList<HelixField> _fields;

		/// <summary>
		/// Instantiates a new instance of the <see cref="HelixDesignContext"/> class.
		/// </summary>
		/// <param name="designer">The <see cref="IActivityDesigner"/> object that is defining the activity.</param>
		/// <param name="request">The <see cref="IRedesignRequest"/> containing the current activity configuration.</param>
		/// <param name="form">The <see cref="IHelixFormResource"/> for the form associated with the activity.</param>
		/// <param name="useFieldLabelsByDefault">Specifies whether the activity should use field labels by default.</param>
		public HelixDesignContext(IActivityDesigner designer, IRedesignRequest request, IHelixFormResource form, bool useFieldLabelsByDefault)
		{
			_designer = Ensure.Any.IsNotNull(designer, nameof(designer));
			_request = Ensure.Any.IsNotNull(request, nameof(request));

			Form = Ensure.Any.IsNotNull(form, nameof(form));
			// The "Use Field Labels" redesign input overrides the caller's default, so once a user
			// toggles it the form keeps that choice across redesigns.
			UseFieldLabels = _request.RedesignInputs.GetValueOrDefault("Use Field Labels", useFieldLabelsByDefault);
			// The field list is materialized once here, so every later query and every designer
			// visitor sees the same snapshot, keyed by label or by name to match UseFieldLabels.
			_fields = UseFieldLabels
				          ? form.GetFieldsByLabel().ToList()
				          : form.GetFieldsByName().ToList();
		}

		/// <summary>
		/// Gets an <see cref="IEnumerable{T}"/> of <see cref="HelixField"/> matching the supplied <paramref name="predicate"/>.
		/// </summary>
		/// <param name="predicate">The condition of the elements to return.</param>
		/// <returns>The elements from the form that meet the condition specified by the <paramref name="predicate"/>.</returns>
		public IEnumerable<HelixField> GetFields(Func<HelixField, bool> predicate)
		{
			// Deferred: the predicate runs each time the result is enumerated, against the
			// snapshot taken in the constructor.
			return _fields.Where(predicate);
		}

		/// <summary>
		/// Gets a <see cref="IEnumerable{T}" /> containing the names of the fields included in the form.
		/// </summary>
		/// <value>A <see cref="IEnumerable{T}" /> containing the names of the fields included in the form.</value>
		public IEnumerable<string> FieldNames
		{
			// The names follow the same label-or-name choice as the fields, so list browsers built
			// from this match what the visitors register.
			get { return _fields.Select(@field => UseFieldLabels ? @field.Label : @field.Name); }
		}

		/// <summary>
		/// Gets an <see cref="IHelixFormResource"/> containing information about the form.
		/// </summary>
		public IHelixFormResource Form { get; }

		/// <summary>
		/// Gets a <see cref="bool"/> indicating the activity uses field labels.
		/// </summary>
		public bool UseFieldLabels { get; }

		/// <summary>Adds correlation data information for another object.</summary>
		/// <param name="type">The type of object being saved for correlation.</param>
		public void AddCorellatedData(Type type)
		{
			_designer.AddCorellatedData(type);
		}

		/// <summary>Adds a filter to the activity.</summary>
		/// <param name="name">Name of the filter.</param>
		/// <returns>A new <see cref="T:Microsoft.SystemCenter.Orchestrator.Integration.IActivityFilter" /> object that represents the filter.</returns>
		public IActivityFilter AddFilter(string name)
		{
			return _designer.AddFilter(name);
		}

		/// <summary>Adds an input to the activity.</summary>
		/// <param name="name">Name of the input.</param>
		/// <returns>A <see cref="T:Microsoft.SystemCenter.Orchestrator.Integration.IActivityInput" /> object that represents the input.</returns>
		public IActivityInput AddInput(string name)
		{
			return _designer.AddInput(name);
		}

		/// <summary>Adds an output to the activity.</summary>
		/// <param name="name">Name of the output.</param>
		/// <returns>A <see cref="T:Microsoft.SystemCenter.Orchestrator.Integration.IActivityOutput" /> object that represents the output.</returns>
		public IActivityOutput AddOutput(string name)
		{
			return _designer.AddOutput(name);
		}

		/// <summary>
		/// Adds filters for all fields contained within the form.
		/// </summary>
		public void AddFiltersForAllFields()
		{
			// The visitor is handed the raw designer rather than this wrapper, and gets the label
			// setting copied over so filter names line up with the chosen field identifiers.
			var visitor = new DynamicFilterDesigner(_designer) { UseFieldLabels = UseFieldLabels };
			_fields.Accept(visitor);
		}

		/// <summary>
		/// Adds inputs for all fields contained within the form that are specified by the <paramref name="fieldTypes"/>.
		/// </summary>
		/// <param name="fieldTypes">The <see cref="FieldType"/> of fields that should be included.</param>
		public void AddInputsForCreate(params FieldType[] fieldTypes)
		{
			// Create inputs assert required fields, so fields the form marks as required must be
			// supplied when the activity is configured.
			var visitor = new DynamicPropertyDesigner(_designer, _request.RedesignInputs)
            {
                AssertRequired = true,
                UseFieldLabels = UseFieldLabels
            };
            // Fields protected at create are left out, and sorting by Name keeps input order
            // stable even when labels are displayed.
            _fields
				.Where(field => field.FieldType.IsOneOf(fieldTypes) && !field.IsProtectedAtCreate)
				.OrderBy(field => field.Name)
				.Accept(visitor);
		}

		/// <summary>
		/// Adds inputs for all fields contained within the form that are specified by the <paramref name="fieldTypes"/>.
		/// </summary>
		/// <param name="fieldTypes">The <see cref="FieldType"/> of fields that should be included.</param>
		public void AddInputsForUpdate(params FieldType[] fieldTypes)
		{
			// Update inputs do not assert required fields and include protected-at-create fields,
			// since an update may touch any subset.
			var visitor = new DynamicPropertyDesigner(_designer, _request.RedesignInputs) { UseFieldLabels = UseFieldLabels };
			_fields
				.Where(field => field.FieldType.IsOneOf(fieldTypes))
				.OrderBy(field => field.Name)
				.Accept(visitor);
		}

		/// <summary>
		/// Adds outputs for all fields contained within the form.
		/// </summary>
		public void AddOutputsForAllFields()
		{
			var visitor = new DynamicOutputDesigner(_designer) { UseFieldLabels = UseFieldLabels };
			_fields.Accept(visitor);
		}

		/// <summary>
		/// Gets a value with the specified <paramref name="name"/> from the redesign request context.
		/// </summary>
		/// <typeparam name="T">The type to return.</typeparam>
		/// <param name="name">The name of the redesign request value to retrieve.</param>
		/// <returns>The value with the specified <paramref name="name"/> for the redesign request casted as the specified type <typeparamref name="T"/>.</returns>
		public T GetValueOrDefault<T>(string name)
		{
			return _request.RedesignInputs.GetValueOrDefault<T>(name);
		}

		/// <summary>
		/// Gets a value with the specified <paramref name="name"/> from the redesign request context.
		/// </summary>
		/// <typeparam name="T">The type to return.</typeparam>
		/// <param name="name">The name of the redesign request value to retrieve.</param>
		/// <param name="defaultValue">A default value to return if no such value exists.</param>
		/// <returns>The value with the specified <paramref name="name"/> for the redesign request casted as the specified type <typeparamref name="T"/>; if the value does not exist, <paramref name="defaultValue"/> is returned.</returns>
		public T GetValueOrDefault<T>(string name, T defaultValue)
		{
			return _request.RedesignInputs.GetValueOrDefault(name, defaultValue);
		}

		/// <summary>
		/// Gets a value with the specified <paramref name="name" /> from the redesign request context.
		/// </summary>
		/// <param name="name">The name of the redesign request value to retrieve.</param>
		/// <param name="defaultValue">A default value to return if no such value exists.</param>
		/// <returns>The value with the specified <paramref name="name" /> for the redesign request; if the value does not exist, <paramref name="defaultValue" /> is returned.</returns>
		public string GetValueOrDefault(string name, string defaultValue)
		{
			return _request.RedesignInputs.GetValueOrDefault(name, defaultValue);
		}
    }
}
