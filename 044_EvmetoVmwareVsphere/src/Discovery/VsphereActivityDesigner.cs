namespace Evmeto.Vmware.Vsphere.Discovery
{
    using System.Collections;
    using System.Collections.Generic;
    using global::Evmeto.IntegrationModule.Discovery;
    using global::Evmeto.IntegrationModule.Common.Extensions;

    using global::Evmeto.Vmware.Vsphere.Common;

    using global::Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
    using Evmeto.Vmware.Vsphere.Common.vSphereObject;

    /// <summary>
    /// Evmeto Integration Module activity designer.
    /// </summary>
    public abstract class VsphereActivityDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VsphereActivityDesigner"/> class.
        /// </summary>
        /// <param name="context">The design context.</param>
        /// <param name="provider">Provides vSphere utilities.</param>
        protected VsphereActivityDesigner(IDesignContext context, IVsphereProvider provider)
        {
            this.Context = context;
            this.Provider = provider;
        }

        /// <summary>
        /// Gets the design context.
        /// </summary>
        /// <value>The design context.</value>
        protected IDesignContext Context { get; }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>The provider.</value>
        protected IVsphereProvider Provider { get; }

        /// <summary>
        /// Designs the activity.
        /// </summary>
        public abstract void DesignActivity();

        /// <summary>
        /// Registers every field as an output, together with the filter it declares, if any.
        /// </summary>
        internal void DesignOutputsAndFilters(IEnumerable<FieldInfo> fields)
        {
            // Reuses the output loop with filters switched on, so outputs and filters are built in
            // one pass and keep the field order.
            this.DesignOutputs(fields, true);
        }

        internal void DesignOutputs(IEnumerable<FieldInfo> fields,
            bool withFilters = false)
        {
            // Each field always becomes an output, whether or not filters are requested; an empty
            // sequence adds nothing.
            foreach (var field in fields)
            {
                this.Context.AddOutput(field.Name)
                    .WithDisplayName(field.Label)
                    .WithDataType(field.Type);

                // With filters off, only outputs are added, so fields with filter info still get
                // no filter.
                if (!withFilters)
                    continue;

                var filterInfo = field.Filter;
                // A field without filter info is only an output; skipping it avoids dereferencing
                // a null filter below.
                if (filterInfo is null)
                {
                    continue;
                }

                var parameterBuilder = this.Context.AddFilter(filterInfo.Name)
                    .WithDisplayName(filterInfo.Label)
                    .WithDataType(filterInfo.Type)
                    .WithOperators(filterInfo.Operator);
                // Options are attached only when the filter lists values; otherwise the filter
                // stays free-form.
                if (filterInfo.Values.IsNotNull())
                {
                    parameterBuilder.WithOptions(filterInfo.Values);
                }
            }
        }
    }
}
