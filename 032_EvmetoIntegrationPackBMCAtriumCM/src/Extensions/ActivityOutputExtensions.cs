/*
 * Declares how an Orchestrator activity output is typed, based on the Remedy data type of the
 * attribute it publishes, and returns the same output for chaining.
 */
using System;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions
{
    public static class ActivityOutputExtensions
    {
        public static IActivityOutput WithDataType(this IActivityOutput source, RemedyDataType dataType)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            switch (dataType)
            {
                case RemedyDataType.Integer:
                case RemedyDataType.Real:
                case RemedyDataType.Ulong:
                case RemedyDataType.Decimal:
                    source.AsNumber();
                    break;

                case RemedyDataType.DateTime:
                case RemedyDataType.DateOnly:
                    source.AsDateTime();
                    break;

                // Time, Currency, Enum, Character, Diary and any other type are all published as
                // strings.
                default:
                    source.AsString();
                    break;
            }

            return source;
        }
    }
}
