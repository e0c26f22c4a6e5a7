using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Model;
using EnsureThat;

namespace Evmeto.ServiceDeskPlus.Exceptions
{
	/// <summary>
	/// Factory for ServiceDeskPlus-related exceptions.
	/// </summary>
	internal static class ExceptionFactory
	{
		/// <summary>
		/// Creates an exception thrown when the refresh token could not be generated
		/// </summary>
		public static Exception RefreshTokenException(string message)
		{
			return new ServiceDeskPlusException("Failed to generate refresh token. " + message);
		}

		/// <summary>
		/// Creates an exception thrown when the access token could not be generated.
		/// </summary>
		/// <param name="message">Details of the failure</param>
		public static Exception AccessTokenException(string message)
		{
			return new ServiceDeskPlusException($"Failed to genrate new access token. {message}");
		}

		/// <summary>
		/// Creates an exception thrown when an API response is missing expected values
		/// </summary>
		/// <param name="resourceType">The type of resource operated on by the request</param>
		public static Exception UnexpectedResponseException(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"Failed to read {resourceType} details from ServiceDesk Plus response.");
		}

		/// <summary>
		/// Creates an exception thrown when mandatory input fields are not found.
		/// </summary>
		/// <param name="names">The names of the missing fields</param>
		public static Exception MandatoryFieldNotFoundException(IEnumerable<string> names)
		{
			// The names are joined with commas and no spaces, and an empty list leaves the message
			// ending in ": ".
			return new ServiceDeskPlusException("You must provide values for these mandatory fields: " + string.Join(",", names));
		}

		/// <summary>
		/// Creates an exception thrown when a mandatory input field is not found.
		/// </summary>
		/// <param name="fieldName">The name of the missing field</param>
		public static Exception MandatoryFieldNotFoundException(string fieldName)
		{
			return new ServiceDeskPlusException("You must provide values for the '" + fieldName + "' field.");
		}

		/// <summary>
		/// Creates an exception thrown when a connection field has no value.
		/// </summary>
		/// <param name="name">The name of the connection field</param>
		public static Exception MissingConnectionFieldException(string name)
		{
			// This is an InvalidConnectionException and not a ServiceDeskPlusException, so catch
			// blocks for the latter will not catch it.
			return new InvalidConnectionException("You must provide a value for the connection field '" + name + "'");
		}

		/// <summary>
		/// Creates an exception thrown when a property specified by name cannot be found on an object.
		/// </summary>
		/// <param name="name">The name of the property</param>
		public static Exception PropertyNotFoundException(string name)
		{
			return new ServiceDeskPlusException("The object does not have a property with the name '" + name + "'");
		}

		/// <summary>
		/// Thrown when the provided field name does not exist on the specified resource type
		/// </summary>
		/// <param name="resourceType">The resource type</param>
		/// <param name="fieldName">The name of the field</param>
		public static Exception FieldNotFoundException(ResourceType resourceType, string fieldName)
		{
			// This returns the subtype ResourceFieldNotFoundException, so a handler for
			// ServiceDeskPlusException still catches it.
			return new ResourceFieldNotFoundException("The resource '" + resourceType.TypeName + "' does not have a field with name '" + fieldName + "'.");
		}

		/// <summary>
		/// Thrown when the default request template could not be found
		/// </summary>
		public static Exception DefaultRequestTemplateNotFoundException()
		{
			return new ServiceDeskPlusException("Unable to find default request template");
		}

		/// <summary>
		/// Thrown when the specified request template cannot be found in ServiceDesk Plus.
		/// </summary>
		/// <param name="idOrName">The ID or name of the request template</param>
		public static Exception RequestTemplateNotFoundException(string idOrName)
		{
			// The wording depends on the input: an integer string is reported as an ID and
			// anything else as a name, so "42" is reported as an ID.
			return new ServiceDeskPlusException(idOrName.IsIntegerNumber()
				? "Unable to find a request template with an ID of '" + idOrName + "'."
				: $"Unable to find a request template with a name of '{idOrName}'.");
		}

		/// <summary>Thrown when the requested resource does not match any known type in ServiceDesk Plus</summary>
		/// <param name="name">The name of the resource, or the name of the path for the resource in the API</param>
		public static Exception InvalidResourceTypeException(string name)
		{
			return new ServiceDeskPlusException($"Could not find resource information for the type '{name}'.");

		}

		/// <summary>Thrown when the requested resource does not match any known type in ServiceDesk Plus</summary>
		/// <param name="resourceType">The resource type</param>
		public static Exception InvalidResourceTypeException(ResourceType resourceType)
		{
			return InvalidResourceTypeException(resourceType.TypeName);
		}

		/// <summary>Thrown when the requested resource cannot be found in ServiceDesk Plus</summary>
		/// <param name="resourceType">The resource type</param>
		/// <param name="idOrName">The ID or name of the resource (user, technician, request etc)</param>
		public static Exception ResourceNotFoundException(ResourceType resourceType, string idOrName)
		{
			// ResourceNotFoundException comes straight from Exception, so a handler for
			// ServiceDeskPlusException does not catch it.
			return new ResourceNotFoundException(idOrName.IsIntegerNumber()
				? $"Cound not find a {resourceType.TypeName} with an ID of '{idOrName}'.'"
				: $"Cound not find a {resourceType.TypeName} with a name of '{idOrName}'.'");
		}

		/// <summary>Thrown when the provided resource reference refers to an invalid resource type</summary>
		/// <param name="resourceType">The resource type</param>
		public static Exception InvalidResourceReference(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"The provided value is not a valid {resourceType.TypeName} reference.");
		}

		/// <summary>
		/// Thrown when a primary key field cannot be found in a response
		/// </summary>
		/// <param name="resourceType">The resource type</param>
		public static Exception PrimaryKeyFieldNotFoundException(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"Could not find a primary key field for the resource type {resourceType.TypeName}");
		}

		/// <summary>
		/// Thrown when a parent primary key field cannot be found in a response
		/// </summary>
		/// <param name="resourceType">The resource type</param>
		public static Exception ParentKeyFieldNotFoundException(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"Could not find a parent key field for the resource type {resourceType.TypeName}");
		}

		/// <summary>
		/// Thrown when a display value key field cannot be found in a response
		/// </summary>
		/// <param name="resourceType">The resource type</param>
		public static Exception DisplayValueFieldNotFoundException(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"Could not find a display value field the resource type {resourceType.TypeName}");
		}

		/// <summary>
		/// Thrown when a user cannot be located by ID or name
		/// </summary>
		/// <param name="idOrName">The ID or name of the user</param>
		public static Exception UserNotFoundException(string idOrName)
		{
			// This goes through ResourceNotFoundException, so the message and exception type are
			// the same as for any resource lookup.
			return ResourceNotFoundException(ResourceTypes.User, idOrName);
		}

		/// <summary>
		/// Thrown when a technician cannot be located by ID or name
		/// </summary>
		/// <param name="idOrName">The ID or name of the technician</param>
		public static Exception TechnicianNotFoundException(string idOrName)
		{
			return ResourceNotFoundException(ResourceTypes.Technician, idOrName);
		}

		/// <summary>
		/// Thrown when an input resource object is not of the expected resource type
		/// </summary>
		/// <param name="resourceType">The expected resource type</param>
		public static Exception InvalidInputObjectException(ResourceType resourceType)
		{
			return new ServiceDeskPlusException($"The input object is not a valid ServiceDeskPlus {resourceType.TypeName} object.");
		}

		/// <summary>
		/// Thrown when there's an exception while deserializing the 'AdditionalFields' connection field
		/// </summary>
		/// <param name="exception">The deserialization exception</param>
		public static Exception DeserializeAdditionalFieldsException(Exception exception)
		{
			Ensure.Any.IsNotNull(exception, nameof(exception));

			return new ServiceDeskPlusException("Failed to deserialize additional info from connection. " + exception.Message);
		}

		/// <summary>
		/// Throw when a required field is missing or empty while deserializing JSON from a response
		/// </summary>
		/// <param name="resourceType">The resource type</param>
		/// <param name="propertyName">The name of the missing property</param>
		public static Exception DeserializeResourceInfoException(ResourceType resourceType, string propertyName)
		{
			Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
			Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

			// The resource type is formatted with its ToString, not with TypeName as the other
			// messages here use.
			return new ServiceDeskPlusException($"Failed to deserialize JSON for resource {resourceType}. Mandatory field {propertyName} was null or empty.");
		}
	}
}
