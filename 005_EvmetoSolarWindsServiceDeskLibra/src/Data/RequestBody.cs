/*
 * Wraps a record's field values in one top-level member named for the record kind, such as change,
 * comment, incident or problem, so that serializing the wrapper gives an object whose single
 * member holds those values. The Update classes and RequestBodyCreateServiceRequest add nothing
 * but a type name, so a service request body also uses the incident member.
 */
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class RequestBodyCreateChange
    {
        public RequestBodyCreateChange(IDictionary<string, object> values)
        {
            // The caller's dictionary is kept by reference, so later changes to it show up in the
            // body.
            change = values;
        }

        public IDictionary<string, object> change { get; set; }
    }

    public class RequestBodyUpdateChange : RequestBodyCreateChange
    {
        public RequestBodyUpdateChange(IDictionary<string, object> values) : base(values)
        {
        }
    }

    public class RequestBodyCreateComment
    {
        public RequestBodyCreateComment(string value, bool isPrivate)
        {
            // The dictionary is new, so each Add sets its key once, and the body text and privacy
            // flag are the comment's only two members.
            comment.Add("body", value);
            comment.Add("is_private", isPrivate);
        }

        public IDictionary<string, object> comment { get; set; } = new Dictionary<string, object>();
    }

    public class RequestBodyCreateIncident
    {
        public RequestBodyCreateIncident(IDictionary<string, object> values)
        {
            incident = values;
        }

        public IDictionary<string, object> incident { get; set; }
    }

    public class RequestBodyUpdateIncident : RequestBodyCreateIncident
    {
        public RequestBodyUpdateIncident(IDictionary<string, object> values) : base(values)
        {
        }
    }

    public class RequestBodyCreateProblem
    {
        public RequestBodyCreateProblem(IDictionary<string, object> values)
        {
            problem = values;
        }

        public IDictionary<string, object> problem { get; set; }
    }

    public class RequestBodyUpdateProblem : RequestBodyCreateProblem
    {
        public RequestBodyUpdateProblem(IDictionary<string, object> values) : base(values)
        {
        }
    }
    
    public class RequestBodyCreateServiceRequest : RequestBodyCreateIncident
    {
        public RequestBodyCreateServiceRequest(IDictionary<string, object> values) : base(values)
        {
        }
    }
}
