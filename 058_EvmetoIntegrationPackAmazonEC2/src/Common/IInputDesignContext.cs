using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    /// <summary>
    /// Fluent builder over one designed input; every method returns the builder, so design calls
    /// can be chained.
    /// </summary>
    public interface IInputDesignContext
    {
        IInputDesignContext WithZoneBrowser();
        IInputDesignContext WithRegionBrowser();
        IInputDesignContext WithCategoryBrowser();
        IInputDesignContext WithActionBrowser(string categoryName);
        IInputDesignContext WithDefault(object value);
        IInputDesignContext Optional();
        IInputDesignContext WithoutValue();
        IInputDesignContext WithBooleanBrowser();
        IInputDesignContext WithFileBrowser();
        /// <summary>
        /// A single IEnumerable&lt;object&gt; argument binds here. Separately listed values bind to
        /// the params overload below.
        /// </summary>
        IInputDesignContext WithListBrowser(IEnumerable<object> values);
        IInputDesignContext WithArchitectureBrowser();
        IInputDesignContext WithListBrowser(params object[] values);
        IInputDesignContext WithVolumeTypeBrowser();
        IInputDesignContext WithDefaultVolumeType();
        IInputDesignContext WithDefaultInstanceType();
        IInputDesignContext WithIntegerBrowser(int start, int count);
        IInputDesignContext WithInstanceTypeBrowser();
        IInputDesignContext WithRedesign();
    }
}
