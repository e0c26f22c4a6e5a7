using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.VisualC;
using msclr;
using std;

namespace std
{
	/// <summary>
	/// The layout is fixed at 28 bytes and its fields are reached by byte offset. Size and offsets
	/// must match the native type exactly.
	/// </summary>
	[UnsafeValueType]
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct NativeStringLayout
	{
		/// <summary>
		/// Puts target into the empty state first, then assigns from source starting at position 0.
		/// A count of uint.MaxValue takes the whole remainder of source.
		/// </summary>
		[SpecialName]
		public unsafe static void InitFromSource(NativeStringLayout* target, NativeStringLayout* source)
		{
			*(int*)((byte*)target + 20) = (int)7;
			*(int*)((byte*)target + 16) = 0;
			*(short*)target = 0;
			NativeRuntime.Assign(target, source, 0U, uint.MaxValue);
		}

		/// <summary>
		/// The buffer is deleted only when the value at offset 20 is 8 or more. Afterwards target
		/// is reset to the same empty state InitFromSource writes, so a second call frees nothing.
		/// </summary>
		[SpecialName]
		public unsafe static void ReleaseBuffer(NativeStringLayout* target)
		{
			if ((uint)*(int*)((byte*)target + 20) >= 8U)
			{
				NativeRuntime.delete(*(int*)target);
			}
			*(int*)((byte*)target + 20) = (int)7;
			*(int*)((byte*)target + 16) = 0;
			*(short*)target = 0;
		}
	}

	/// <summary>
	/// Copying this type does nothing.
	/// </summary>
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	[NativeCppClass]
	internal struct NativeCopyable
	{
		[SpecialName]
		public unsafe static void CopyFrom(NativeCopyable* destination, NativeCopyable* source)
		{
		}
	}

	/// <summary>
	/// Assigning this type does nothing.
	/// </summary>
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct NativeAssignable
	{
		[SpecialName]
		public unsafe static void CopyFrom(NativeAssignable* destination, NativeAssignable* source)
		{
		}
	}
}

namespace msclr
{
	namespace interop
	{
		internal class context_node_base
		{
			public context_node_base()
			{
			}

			public static bool _Needs_Context = true;
		}

		/// <summary>
		/// Owns every node added to _clean_up_list and releases them together.
		/// </summary>
		internal class marshal_context : IDisposable
		{
			public class CleanUpToken
			{
				public CleanUpToken()
				{
				}
			}

			internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

			public marshal_context()
			{
			}

			private void CleanUp()
			{
				LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
				// An empty list does nothing. Entries that are not IDisposable are skipped.
				if (enumerator.MoveNext())
				{
					do
					{
						IDisposable disposable = enumerator.Current as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					while (enumerator.MoveNext());
				}
			}

			/// <summary>
			/// Cleanup runs only on explicit disposal. With disposing false, nothing is released.
			/// </summary>
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					CleanUp();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				// Cleanup has already run, so finalization is suppressed.
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Owns _ptr, which is released with DeleteArray on both disposal paths.
		/// </summary>
		internal class NativeBufferHandle : context_node_base, IDisposable
		{
			private unsafe sbyte* _ptr;

			private unsafe void DestroyBuffer()
			{
				NativeRuntime.DeleteArray(_ptr);
			}

			private unsafe void FinalizeBuffer()
			{
				NativeRuntime.DeleteArray(_ptr);
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					NativeRuntime.DeleteArray(_ptr);
				}
				else
				{
					FinalizeBuffer();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		internal class UnicodeStringHandle : context_node_base, IDisposable
		{
			private IntPtr _ip;

			/// <summary>
			/// Copies the string into HGlobal memory as UTF-16 and passes the pointer out through
			/// _to_object. The pointer stays valid only until this handle frees it.
			/// </summary>
			public unsafe UnicodeStringHandle(char** _to_object, string _from_object)
			{
				_ip = Marshal.StringToHGlobalUni(_from_object);
				*_to_object = (char*)_ip.ToPointer();
			}

			private void DestroyString()
			{
				// Marshal.StringToHGlobalUni returns IntPtr.Zero for a null string, and in that
				// case nothing is freed.
				if (!(_ip == IntPtr.Zero))
				{
					Marshal.FreeHGlobal(_ip);
				}
			}

			private void FinalizeString()
			{
				if (!(_ip == IntPtr.Zero))
				{
					Marshal.FreeHGlobal(_ip);
				}
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
				{
					if (!(_ip == IntPtr.Zero))
					{
						Marshal.FreeHGlobal(_ip);
					}
				}
				else
				{
					FinalizeString();
				}
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
	/// <summary>
	/// Utilities for managing native memory
	/// </summary>
	public partial class RemedyMemory
	{
		/// <summary>
		/// All four allocator pointers start null. The Check methods below turn a pointer that is
		/// still null into a RemedyMemoryException instead of a call through null.
		/// </summary>
		static unsafe RemedyMemory()
		{
			malloc_func = null;
			calloc_func = null;
			realloc_func = null;
			free_func = null;
		}

		/// <summary>
		/// Duplicate a string
		/// </summary>
		/// <param name="source">Source</param>
		/// <param name="sourceLength">Length of source in bytes</param>
		/// <returns>Destination</returns>
		public unsafe static sbyte* Strdup(sbyte* source, int sourceLength)
		{
			sbyte* ptr;
			// One byte is added for the terminator, so sourceLength must be the byte length without
			// it. For example, "abc" gives 3 and allocates 4. strcpy_s fails if source is longer
			// than sourceLength.
			int bufferSize = sourceLength + 1;
			ptr = (sbyte*)Malloc((uint)bufferSize);
			NativeRuntime.strcpy_s(ptr, (uint)bufferSize, source);
			return ptr;
		}

		/// <summary>
		/// Check if the malloc_func was initialized
		/// </summary> 
		private unsafe static void CheckMallocFunc()
		{
			if (malloc_func == null)
			{
				throw RemedyServiceExceptionFactory.RemedyMemoryException("maloc_func");
			}
		}

		/// <summary>
		/// Check if the calloc_func was initialized  
		/// </summary>
		private unsafe static void CheckCallocFunc()
		{
			if (calloc_func == null)
			{
				throw RemedyServiceExceptionFactory.RemedyMemoryException("calloc_func");
			}
		}

		/// <summary>
		/// Check if the realloc_func was initialized  
		/// </summary> 
		private unsafe static void CheckReallocFunc()
		{
			if (realloc_func == null)
			{
				throw RemedyServiceExceptionFactory.RemedyMemoryException("realloc_func");
			}
		}

		/// <summary>
		/// Check if the free_func was initialized  
		/// </summary> 
		private unsafe static void CheckFreeFunc()
		{
			if (free_func == null)
			{
				throw RemedyServiceExceptionFactory.RemedyMemoryException("free_func");
			}
		}
	}
}

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
	/// <summary>
	/// Factory for creating and describing Remedy exceptions
	/// </summary> 
	internal class RemedyServiceExceptionFactory
	{
		/// <summary>
		/// Create an exception for loading Remedy runtime error
		/// </summary>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException LoadRemedyRuntimeException()
		{
			return new RemedyServiceException("Error loading Remedy runtime");
		}

		/// <summary>
		/// Create an exception for string that exceeds allowted length
		/// </summary>
		/// <param name="str">String</param>
		/// <param name="maxLength">Max length</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException StringExceedsMaxLength(string str, int maxLength)
		{
			// The message includes the whole offending string and the size limit it broke.
			return new RemedyServiceException(string.Format(CultureInfo.InvariantCulture, "String '{0}' exceeds max allowed length of {1}", str, maxLength));
		}

		/// <summary>
		/// Create an exception for when Remedy memory functions are not properly initilized
		/// </summary>
		/// <param name="memoryFunction">Memory function that was not properly initilized</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException RemedyMemoryException(string memoryFunction)
		{
			return new RemedyServiceException(string.Format(CultureInfo.InvariantCulture, "Remedy runtime memory function '{0}' was not properly initlized.", memoryFunction));
		}

		/// <summary>
		/// Create an exception for when Remedy session fails somewhere during operation
		/// </summary>
		/// <param name="contextInfo">Context information for exception</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException RemedySessionException(string contextInfo, Exception innerEx)
		{
			// Only innerEx.Message is kept, and the inner exception is not attached. A null
			// innerEx throws NullReferenceException.
			return new RemedyServiceException(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", contextInfo, innerEx.Message));
		}

		/// <summary>
		/// Create an exception for when Remedy session initilization fails
		/// </summary>
		/// <param name="server">Server for session</param>
		/// <param name="userName">User name</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException InitializeException(string server, string userName, Exception innerEx)
		{
			// The message includes the server and user name, but not the password.
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to initialize Remedy API with server {0} and user name {1}", server, userName), innerEx);
		}

		/// <summary>
		/// Create an exception for when we fail to retrieve form data
		/// </summary>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetDataFormsException(Exception innerEx)
		{
			return RemedySessionException("Error while trying to retrieve Remedy data forms", innerEx);
		}

		/// <summary>
		/// Create an exception for when we fail to retrieve regular forms
		/// </summary>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetRegularFormsException(Exception innerEx)
		{
			return RemedySessionException("Error while trying to retrieve Remedy regular forms", innerEx);
		}

		/// <summary>
		/// Create an exception for when we are not able to retrieve fields for a form
		/// </summary>
		/// <param name="formName">Form name</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetFieldsException(string formName, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to retrieve Remedy fields for form '{0}'", formName), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are not able to create a request
		/// </summary>
		/// <param name="form">Form name</param>
		/// <param name="request">Request</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException CreateRequestException(string form, RemedyRequest request, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to create a new request for form '{0}' with fields {1}", form, FieldsString(request)), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are not able to update a request
		/// </summary>
		/// <param name="form">Form name</param>
		/// <param name="request">Request</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException UpdateRequestException(string form, RemedyRequest request, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to update an existing request for form '{0}' with fields {1}", form, FieldsString(request)), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are unable to delete a request
		/// </summary>
		/// <param name="form">Form name</param>
		/// <param name="requestId">Request ID</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException DeleteRequestException(string form, string requestId, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to delete request with ID '{0}' for form '{1}'", requestId, form), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are unable to retrieve requests
		/// </summary>
		/// <param name="form">Form name</param>
		/// <param name="query">Query</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetRequestsException(string form, string query, Exception innerEx)
		{
			// The query text goes into the message as it is, without quotes.
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to retrieve requests for form '{0}' using query {1}", form, query), innerEx);
		}

		/// <summary>
		/// Create an exception for failure to retrieve a list of Remedy 7 applications
		/// </summary>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetApplicationsException(Exception innerEx)
		{
			return RemedySessionException("Error while trying to retrieve Remedy applications", innerEx);
		}

		/// <summary>
		/// Create an exception for failure to retrieve a list of forms for a Remedy 7 application
		/// </summary>
		/// <param name="appName">Application name</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException GetApplicationFormsException(string appName, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to retrieve Remedy forms for application '{0}'", appName), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are unable to download an attachment from a specific Remedy request
		/// </summary>
		/// <param name="form">Form name</param>
		/// <param name="requestId">Request ID</param>
		/// <param name="innerEx">Inner exception</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException DownloadAttachmentException(string form, string requestId, Exception innerEx)
		{
			return RemedySessionException(string.Format(CultureInfo.InvariantCulture, "Error while trying to download attachment from request with ID '{0}' for form '{1}'", requestId, form), innerEx);
		}

		/// <summary>
		/// Create an exception for when we are unable to read a file
		/// </summary>
		/// <param name="filePath">Path to file</param>
		/// <returns>An exception instance</returns>
		public static RemedyServiceException FileReadException(string filePath)
		{
			return new RemedyServiceException(string.Format(CultureInfo.InvariantCulture, "Error while trying to read file located at '{0}'", filePath));
		}

		/// <summary>
		/// Creates a string representation of request fields
		/// </summary>
		/// <param name="request">Remedy request</param>
		/// <returns>A string representation of request fields</returns>
		private static string FieldsString(RemedyRequest request)
		{
			// Builds "{field=value;field=value;}" using each item's ToString, for example
			// "{8=Hello;7=1;}". A request with no fields gives "{}".
			var strBuilder = new StringBuilder();

			strBuilder.Append("{");

			foreach (var field in request.Fields)
			{
				strBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0}={1};", field, request.GetValue(field)));
			}

			strBuilder.Append("}");

			return strBuilder.ToString();
		}
	}
}
