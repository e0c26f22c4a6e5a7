using System;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
	/// <summary>
	/// Enumerator class for <see cref="SlotDefinitions"/>.
	/// </summary>
	public class SlotEnumerator : EnumeratorBase<Slot>
	{
		/// <summary>
		/// Constructor.  Instantiates a new <see cref="SlotEnumerator"/>.
		/// </summary>
		/// <param name="slotDefinitions">The <see cref="SlotDefinitions"/> to enumerate.</param>
		public SlotEnumerator(SlotDefinitions slotDefinitions)
			: base(slotDefinitions.Count)
		{
			_slotDefinitions = slotDefinitions;
		}

		/// <summary>
		/// Returns the enumerated <see cref="Slot"/> at the current position.
		/// </summary>
		public override Slot Current
		{
			get
			{
				try
				{
					// The indexer throws IndexOutOfRangeException before MoveNext or after the
					// end, and this maps it to the exception the enumerator contract expects.
					return _slotDefinitions[Position];
				}
				catch (IndexOutOfRangeException)
				{
					throw new InvalidOperationException();
				}
			}
		}

		private readonly SlotDefinitions _slotDefinitions;
	}
}
