/*
 * Builds RestSharp requests for a REST API, with one static method per operation. Each method
 * returns a new request whose path is relative to the base URL of whichever client executes it.
 * Reads use GET on paths such as tickets/{id}. Creates, updates and plain notes send the caller's
 * dictionary as a JSON body. Notes carrying a file are sent as form fields plus a file part
 * instead. The methods share no state and send nothing themselves, so they can be called in any
 * order.
 */
using RestSharp;
using System;
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service
{
    public class RequestFactory
    {
        public static IRestRequest RequestForGetDepartment(long departmentId)
        {
            var request = new RestRequest($"departments/{departmentId}", Method.GET);
            return request;
        }

        public static IRestRequest RequestForCreateTicket(IDictionary<string, object> data)
        {
            var request = new RestRequest("tickets", Method.POST)
            {
                RequestFormat = DataFormat.Json
            };

            // The dictionary's keys become the JSON property names.
            request.AddJsonBody(data);
            return request;
        }

        public static IRestRequest RequestForGetTicket(long ticketId)
        {
            var request = new RestRequest($"tickets/{ticketId}", Method.GET);
            return request;
        }

        public static IRestRequest RequestForDeleteTicket(long ticketId)
        {
            var request = new RestRequest($"tickets/{ticketId}", Method.DELETE); 
            return request;
        }

        public static IRestRequest RequestForGetTicketFields()
        {
            var request = new RestRequest("ticket_form_fields", Method.GET);
            return request;
        }

        public static IRestRequest RequestForGetProblemFields()
        {
            var request = new RestRequest("problem_form_fields", Method.GET);
            return request;
        }

        /// <summary>
        /// Unlike RequestForCreateTicket, this does not set RequestFormat, because AddJsonBody
        /// alone marks the body as JSON. The return type is the concrete RestRequest.
        /// </summary>
        public static RestRequest RequestForUpdateTicket(long ticketId, IDictionary<string, object> data)
        {
            var request = new RestRequest($"tickets/{ticketId}", Method.PUT);
            request.AddJsonBody(data);
            return request;
        }

        internal static RestRequest RequestForAddTicketNote(long ticketId, IDictionary<string, object> noteData)
        {
            var request = new RestRequest($"tickets/{ticketId}/notes", Method.POST);
            request.AddJsonBody(noteData);
            return request;
        }
        
        public static RestRequest RequestForAddTicketNoteWithAttachment(long ticketId, IDictionary<string, object> noteData, string fileName, Byte[] bytes)
        {
            //Notes with attachments have to be sent as form data, not json
            var request = new RestRequest($"tickets/{ticketId}/notes", Method.POST);

            foreach (var item in noteData)
            {
                var value = item.Value;

                // Booleans become lowercase text, so true is sent as "true" rather than the "True"
                // that ToString gives.
                if (value is bool)
                {
                    value = value.ToString().ToLower();
                }

                // GetOrPost puts each field in the form body of this POST; an array goes as one
                // bracketed field per element, as the attachments do.
                if (value is Array array)
                {
                    foreach (var element in array)
                    {
                        request.AddParameter(item.Key + "[]", element, ParameterType.GetOrPost);
                    }
                    // continue skips the single-field add below, so the array is not also sent as
                    // one value.
                    continue;
                }

                request.AddParameter(item.Key, value, ParameterType.GetOrPost);
            }

            // The file bytes are added as one more attachments[] part after the note fields. With
            // a file attached, RestSharp sends the body as multipart form data.
            request.AddFileBytes("attachments[]", bytes, fileName, "application/octet-stream");

            return request;
        }

        public static IRestRequest RequestForGetRecords(string resource, params Parameter[] parameters)
        {
            var request = new RestRequest(resource, Method.GET);

            // Only an explicit null array lands here. Calling with no parameters passes an empty
            // array, and the loop then adds nothing.
            if (parameters == null)
            {
                return request;
            }

            foreach (Parameter p in parameters)
            {
                // Each Parameter keeps its own type, so the caller decides whether it becomes a
                // query-string value, a header or another part.
                request.AddParameter(p);
            }

            return request;
        }

        public static IRestRequest RequestForGetAgent(long agentId)
        {
            var request = new RestRequest($"agents/{agentId}", Method.GET);
            return request;
        }

        public static IRestRequest RequestForGetRequester(long requesterId)
        {
            var request = new RestRequest($"requesters/{requesterId}", Method.GET);
            return request;
        }

        public static IRestRequest RequestForGetAsset(long displayId)
        {
            var request = new RestRequest($"assets/{displayId}", Method.GET);
            return request;
        }

        public static IRestRequest RequestForGetWorkspaces()
        {
            var request = new RestRequest("workspaces", Method.GET);
            return request;
        }
    }
}
