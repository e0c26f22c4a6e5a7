/*
 * Enumerations for acknowledgement, check, state type, object type and downtime scope values;
 * ObjectType and DowntimeScope fix explicit numbers starting at 1, while the others count from 0.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Activities.ActivityData.Common
{
	public enum AcknowledgementType
	{
		NONE,
		NORMAL,
		STICKY,
	}

	public enum CheckType
	{
		ACTIVE,
		PASSIVE,
		PARENT,
		FILE,
		OTHER,
	}

	public enum StateType
	{
		SOFT,
		HARD,
	}

	public enum ObjectType
	{
		HOST = 1,
		SERVICE = 2,
	}

	public enum DowntimeScope
	{
		HOST = 1,
		SERVICE = 2,
		HOSTGROUP_HOST = 3,
		HOSTGROUP_SERVICE = 4,
		SERVICEGROUP_HOST = 5,
		SERVICEGROUP_SERVICE = 6
	}
}
