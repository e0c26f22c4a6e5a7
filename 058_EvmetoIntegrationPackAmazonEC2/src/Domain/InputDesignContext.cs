/*
 * Adapts the Orchestrator IActivityInput builder to the fluent IInputDesignContext used to design
 * one activity input. Each method configures the wrapped input and returns this, so calls chain,
 * as in Optional().WithDefault(true).WithBooleanBrowser(). The zone and region browsers call EC2
 * through the stored client at design time and sort the names before listing them. The category
 * and action browsers read from CommandFactory.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2;
using Amazon.EC2.Model;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain
{
    public class InputDesignContext : IInputDesignContext
    {
        private readonly IAmazonEC2 _amazonClient;
        private readonly IActivityInput _activityInput;
        /// <summary>
        /// Becomes true once a non-null default has been applied; later WithDefault calls are then
        /// ignored.
        /// </summary>
        private bool _hasDefaultValue;

        public InputDesignContext(IAmazonEC2 amazonClient, IActivityInput activityInput)
        {
            _amazonClient = amazonClient;
            _activityInput = activityInput;
        }
        
        public IInputDesignContext WithZoneBrowser()
        {
            var request = new DescribeAvailabilityZonesRequest();
            // A live DescribeAvailabilityZones request is made on each call, so the list holds the
            // zones the client's region reports, sorted by name.
            var zones = _amazonClient.DescribeAvailabilityZones(request).AvailabilityZones
                .Select(x => x.ZoneName)
                .ToList();

            zones.Sort();

            // The List<string> binds to the IEnumerable<object> overload through interface
            // covariance.
            return WithListBrowser(zones);
        }

        public IInputDesignContext WithRegionBrowser()
        {
            var request = new DescribeRegionsRequest();
            var regions = _amazonClient.DescribeRegions(request).Regions
                .Select(x => x.RegionName)
                .ToList();

            regions.Sort();

            return WithListBrowser(regions);
        }

        public IInputDesignContext WithCategoryBrowser()
        {
            return WithListBrowser(CommandFactory.Instance.AllCategories);
        }

        public IInputDesignContext WithActionBrowser(string categoryName)
        {
            return WithListBrowser(CommandFactory.Instance.GetActions(categoryName));
        }

        public IInputDesignContext WithDefault(object value)
        {
            // A null default is still passed on but leaves the flag false. So WithDefault(null)
            // followed by WithDefault("vpc") applies both values, while WithDefault("a") followed
            // by WithDefault("b") keeps "a".
            if (!_hasDefaultValue)
            {
                _activityInput.WithDefaultValue(value);
                _hasDefaultValue = (value != null);
            }
            
            return this;
        }

        public IInputDesignContext Optional()
        {
            _activityInput.NotRequired();
            return this;
        }

        public IInputDesignContext WithoutValue()
        {
            // Delegates to WithDefault, so the same first-default rule applies.
            return WithDefault(string.Empty);
        }

        public IInputDesignContext WithBooleanBrowser()
        {
            _activityInput.WithBooleanBrowser();
            return this;
        }

        public IInputDesignContext WithFileBrowser()
        {
            _activityInput.WithFileBrowser();
            return this;
        }

        public IInputDesignContext WithListBrowser(IEnumerable<object> values)
        {
            _activityInput.WithListBrowser(values);
            return this;
        }

        public IInputDesignContext WithArchitectureBrowser()
        {
            return WithListBrowser(Options.Architectures);
        }

        public IInputDesignContext WithListBrowser(params object[] values)
        {
            _activityInput.WithListBrowser(values);
            return this;
        }

        public IInputDesignContext WithVolumeTypeBrowser()
        {
            return WithListBrowser(Options.VolumeTypes);
        }

        public IInputDesignContext WithDefaultVolumeType()
        {
            // Passes the VolumeType object itself, while the instance-type default passes the
            // string from InstanceType.T2Micro.Value.
            return WithDefault(VolumeType.Gp2);
        }

        public IInputDesignContext WithDefaultInstanceType()
        {
            return WithDefault(InstanceType.T2Micro.Value);
        }

        public IInputDesignContext WithIntegerBrowser(int start, int count)
        {
            // Enumerable.Range(start, count) yields count consecutive integers, so (1, 4) lists 1,
            // 2, 3 and 4. A negative count throws ArgumentOutOfRangeException.
            _activityInput.WithListBrowser(Enumerable.Range(start, count));
            return this;
        }

        public IInputDesignContext WithInstanceTypeBrowser()
        {
            return WithListBrowser(Options.InstanceTypes);
        }

        public IInputDesignContext WithRedesign()
        {
            _activityInput.WithRedesign();
            return this;
        }
    }
}
