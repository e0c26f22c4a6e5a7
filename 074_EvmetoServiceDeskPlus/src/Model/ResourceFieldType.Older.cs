/*
 * Lists the kinds of value a resource field can hold, from scalars such as Boolean, Long and
 * DateTime to composite kinds such as Reference, ClosureInfo and OnHoldScheduler.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    public enum ResourceFieldType
    {
        Boolean,
        String,
        Integer,
        Long,
        Double,
        DateTime,
        TimeDiff,
        Html,
        Reference,
        Resolution,
        ClosureInfo,
        LinkedToRequest,
        OnHoldScheduler,
        ServiceApprovers
    }
}
