/*
 * Process-wide cache of vSphere data objects, keyed by the requested type, the managed object
 * reference and the server URL. Each entry stays valid for 60 seconds. Lookups and stores each
 * take _cacheAccess, but separately. This means two callers that miss at the same time can both
 * run their fetch delegate, and the later store overwrites the earlier one. Stale entries are not
 * removed; they are refreshed in place when the object is fetched again.
 */
using System;
using System.Collections.Generic;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
	public sealed class VsphereCache
	{
		private static readonly object InstanceAccess = new object();
		private readonly object _cacheAccess = new object();
		/// <summary>
		/// Volatile together with the second null check inside the lock ensures that only one
		/// instance is created and that other threads see it once it is assigned.
		/// </summary>
		private static volatile VsphereCache _instance;
		private volatile IDictionary<Key, CachedObj> _cachedObjects = new Dictionary<Key, CachedObj>();

		private VsphereCache() { }

		public static VsphereCache Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (InstanceAccess)
					{
						if (_instance == null) _instance = new VsphereCache();
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// The cached object of this type, reference and server, or else the one getObj fetches,
		/// which is then cached.
		/// </summary>
		public T GetObj<T>(ManagedObjectReference moRef, string serverUrl, Func<T> getObj)
			where T : DynamicData
		{
			var obj = (T)GetCachedObj<T>(moRef, serverUrl);
			if (obj != null) return obj;

			obj = getObj();
			if (obj != null) AddObjToCache<T>(moRef, serverUrl, obj);
			return obj;
		}

		private void AddObjToCache<T>(ManagedObjectReference moRef, string serverUrl, DynamicData obj)
			where T : DynamicData
		{
			lock (_cacheAccess)
			{
				var key = new Key(typeof(T), moRef, serverUrl);
				// An existing key, stale or not, keeps its entry, which gets the new object and a
				// fresh timestamp.
				if (_cachedObjects.ContainsKey(key))
				{
					_cachedObjects[key].Reset(obj);
				}
				else
				{
					_cachedObjects.Add(key, new CachedObj(obj));
				}
			}
		}

		private DynamicData GetCachedObj<T>(ManagedObjectReference moRef, string serverUrl)
			where T : DynamicData
		{
			lock (_cacheAccess)
			{
				var key = new Key(typeof(T), moRef, serverUrl);
				if (!_cachedObjects.ContainsKey(key)) return null;

				var item = _cachedObjects[key];

				return item.IsStale() ? null : item.Object;
			}
		}

		public void Reset()
		{
			lock (_cacheAccess)
			{
				// The dictionary is replaced rather than cleared; the field is volatile so other
				// threads see the new one.
				_cachedObjects = new Dictionary<Key, CachedObj>();
			}
		}

		/// <summary>
		/// References are compared with object.Equals, so whether two references to the same object
		/// match depends on ManagedObjectReference's own equality.
		/// </summary>
		private class Key
		{
			private readonly Type _type;
			private readonly ManagedObjectReference _moRef;
			private readonly string _serverUrl;

			public Key(Type type, ManagedObjectReference moRef, string serverUrl)
			{
				_type = type;
				_moRef = moRef;
				_serverUrl = serverUrl;
			}

			private bool Equals(Key other)
			{
				return _type == other._type && Equals(_moRef, other._moRef) && string.Equals(_serverUrl, other._serverUrl);
			}

			public override bool Equals(object obj)
			{
				if (ReferenceEquals(null, obj)) return false;
				if (ReferenceEquals(this, obj)) return true;
				if (obj.GetType() != this.GetType()) return false;
				return Equals((Key)obj);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					var hashCode = (_type != null ? _type.GetHashCode() : 0);
					hashCode = (hashCode * 397) ^ (_moRef != null ? _moRef.GetHashCode() : 0);
					hashCode = (hashCode * 397) ^ (_serverUrl != null ? _serverUrl.GetHashCode() : 0);
					return hashCode;
				}
			}
		}

		private class CachedObj
		{
			/// <summary>
			/// 60 seconds. IsStale uses a strict greater-than, so an entry exactly 60 seconds old
			/// still counts as fresh.
			/// </summary>
			private static readonly TimeSpan MaxLifetime = new TimeSpan(0, 0, 0, 60);
			private DateTime _timestamp;

			public DynamicData Object { get; private set; }

			public CachedObj(DynamicData obj)
			{
				Reset(obj);
			}

			public void Reset(DynamicData obj)
			{
				Object = obj;
				_timestamp = DateTime.UtcNow;
			}

			public bool IsStale()
			{
				var lifetime = DateTime.UtcNow - _timestamp;
				return lifetime > MaxLifetime;
			}
		}
	}
}
