/*
 * Read access to one record's values by element name, as a raw string, as a DateTime, or converted
 * to a generic or runtime-given type.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface IDataTransferObject
    {
        IEnumerable<string> Elements { get; }

        string GetValue(string name);

        DateTime GetDateTimeValue(string name);

        T GetValue<T>(string name);

        object GetValue(string name, Type type);
    }
}
