/*
 * Locks a set of software update groups through gateway scripts and releases them when disposed.
 * Lock runs a Lock-CMObject script for each ID and records the ID only after its script returns,
 * so if one script throws, only the earlier IDs are released later. Dispose unlocks the recorded
 * IDs in their given order, after reading each group's lock details. The finalizer only marks the
 * object disposed. Call Lock, then Dispose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Commands.Sccm
{
    public sealed class SoftwareUpdateGroupLock : IDisposable
    {
        private readonly IEnumerable<string> _ids;
        private readonly IList<string> _locked;
        private readonly IExecuteContext _ctx;
        private bool _isDisposed;

        public SoftwareUpdateGroupLock( IExecuteContext ctx,
                                        IEnumerable<string> ids )
        {
            _ctx = ctx;
            _ids = ids;
            _locked = new List<string>();
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// The _isDisposed guard makes a second Dispose do nothing, so the unlock scripts never run
        /// twice.
        /// </summary>
        private void Dispose( bool disposing )
        {
            if ( _isDisposed )
            {
                return;
            }

            if ( disposing )
            {
                Unlock();
            }

            _isDisposed = true;
        }

        ~SoftwareUpdateGroupLock()
        {
            Dispose( false );
        }

        public void Lock()
        {
            foreach ( string id in _ids )
            {
                Lock( id );
                _locked.Add( id );
            }
        }

        private void Lock( string id )
        {
            _ctx.PsGateway.ExecuteScript( MakeScript( "Lock", id ) );
        }

        private void Unlock()
        {
            foreach ( string id in _ids.Where( _locked.Contains ) )
            {
                if ( ShouldUnlock( id ) )
                {
                    Unlock( id );
                }
            }
        }

        /// <summary>
        /// When no lock details come back, the state is unknown and the group is unlocked anyway.
        /// Unassigned, TimedOut and NotFound skip the unlock; every other state, including unlisted
        /// numbers, unlocks.
        /// </summary>
        private bool ShouldUnlock( string id )
        {
            IPsObject details = GetLockDetails( id );

            if ( details == null )
            {
                return true;
            }
            
            LockState state = GetLockState( details.GetValue( "LockState" ) );

            switch ( state )
            {
                case LockState.Unassigned:
                case LockState.TimedOut:
                case LockState.NotFound:
                    return false;
                case LockState.Assigned:
                case LockState.Requested:
                case LockState.PendingAssignment:
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Converts the raw number to the enum: 1 gives Assigned and 4 gives TimedOut. A number
        /// outside 0 to 5 gives an unnamed value, which falls to the default case in ShouldUnlock.
        /// </summary>
        private static LockState GetLockState( object lockState )
        {
            return (LockState)Enum.ToObject( typeof ( LockState ), lockState );
        }

        private IPsObject GetLockDetails( string id )
        {
            string script = string.Format( CultureInfo.InvariantCulture, "$group = Get-CMSoftwareUpdateGroup -Id {0}; Get-CMObjectLockDetails $group;", QuoteLiteral( id ) );
            return _ctx.PsGateway.ExecuteScript( script ).PsObjects.FirstOrDefault();
        }

        private void Unlock( string id )
        {
            _ctx.PsGateway.ExecuteScript( MakeScript( "Unlock", id ) );
        }

        /// <summary>
        /// Example: MakeScript with Unlock and 42 gives $group = Get-CMSoftwareUpdateGroup -Id
        /// '42'; Unlock-CMObject $group;
        /// </summary>
        private static string MakeScript( string lockActionType, string id )
        {
            return string.Format( CultureInfo.InvariantCulture, "$group = Get-CMSoftwareUpdateGroup -Id {0}; {1}-CMObject $group;", QuoteLiteral( id ), lockActionType );
        }

        /// <summary>
        /// Builds a PowerShell single-quoted literal by doubling every ASCII or typographic single
        /// quote, since PowerShell also accepts the typographic ones as quote marks. Example: a'b
        /// becomes 'a''b', and null gives ''.
        /// </summary>
        private static string QuoteLiteral( string value )
        {
            var builder = new StringBuilder( "'" );

            foreach ( char c in value ?? string.Empty )
            {
                if ( c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B' )
                {
                    builder.Append( c );
                }

                builder.Append( c );
            }

            return builder.Append( '\'' ).ToString();
        }

        private enum LockState
        {
            Unassigned,
            Assigned,
            Requested,
            PendingAssignment,
            TimedOut,
            NotFound,
        }
    }
}
