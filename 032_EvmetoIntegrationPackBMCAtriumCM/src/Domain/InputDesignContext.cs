/*
 * Configures how an Orchestrator activity input is edited at design time, through chained calls
 * that each return the same context. Several methods pass straight to the wrapped IActivityInput.
 * Others build browser option lists from CMDB metadata that loads lazily on first use: the
 * namespaces and classes from the class list, dataset names from the dataset list, and attribute
 * names for the chosen class. The class and attribute browsers depend on NamespaceName and
 * ClassId, so WithNamespace and WithClassName must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public class InputDesignContext : IInputDesignContext
    {
        /// <summary>
        /// These two fields are static, so all instances share them, and each constructor call
        /// replaces them with new lazies bound to the latest client.
        /// </summary>
        private static Lazy<List<InstanceInfo>> _datasets;
        private static Lazy<List<ClassInfo>> _classNames;
        /// <summary>
        /// The attribute list is per instance and is computed on first access. Values of
        /// NamespaceName and ClassId set after that access do not change it.
        /// </summary>
        private Lazy<List<AttributeInfo>> _attributes;
        private readonly IAtriumClient _atriumClient;
        private readonly IActivityInput _activityInput;

        public InputDesignContext(IAtriumClient atriumClient, IActivityInput activityInput)
        {
            _atriumClient = atriumClient;
            _activityInput = activityInput;

            _classNames = new Lazy<List<ClassInfo>>(() => atriumClient.GetClassList().ToList());
            _datasets = new Lazy<List<InstanceInfo>>(() => atriumClient.GetDatasetList().ToList());
            _attributes = new Lazy<List<AttributeInfo>>(GetAttributes);
        }

        public string NamespaceName { get; set; }
        public string ClassId { get; set; }

        public IInputDesignContext WithOptional()
        {
            _activityInput.NotRequired();
            return this;
        }

        public IInputDesignContext WithRedesign()
        {
            _activityInput.WithRedesign();
            return this;
        }

        public IInputDesignContext WithListBrowser(IEnumerable<object> options)
        {
            _activityInput.WithListBrowser(options);
            return this;
        }

        public IInputDesignContext WithBooleanBrowser()
        {
            _activityInput.WithBooleanBrowser();
            return this;
        }

        public IInputDesignContext WithDateTimeBrowser()
        {
            _activityInput.WithDateTimeBrowser();
            return this;
        }

        public IInputDesignContext WithNamespace(string namespaceName)
        {
            NamespaceName = namespaceName;
            return this;
        }

        public IInputDesignContext WithClassName(string value)
        {
            ClassId = value;
            return this;
        }

        public IInputDesignContext WithNamespaceBrowser()
        {
            // Namespaces are taken from the class list, duplicates are removed, and the result is
            // sorted before it is shown.
            var namespaceNames = _classNames.Value.Select(x => x.NamespaceName).Distinct().ToList();
            namespaceNames.Sort();

            _activityInput.WithListBrowser(namespaceNames);
            return this;
        }

        public IInputDesignContext WithClassBrowser()
        {
            // Keeps only classes whose namespace exactly equals NamespaceName. If that was never
            // set, the match is against null.
            var classNames = _classNames.Value.Where(x => x.NamespaceName == NamespaceName).Select(x => x.ClassName).ToList();
            classNames.Sort();

            _activityInput.WithListBrowser(classNames);

            return this;
        }

        public IInputDesignContext WithDatasetBrowser()
        {
            // Reads each dataset's "Name" value. The list is passed unsorted and its projection is
            // deferred, so it is enumerated only when the input consumes it.
            IEnumerable<object> datasetsNames = _datasets.Value.Select(x => (object)x.GetValue("Name").Value);
            _activityInput.WithListBrowser(datasetsNames);
            return this;
        }

        public IInputDesignContext WithAttributeBrowser()
        {
            var attributeNames = _attributes.Value.OrderBy(x => x.Name).Select(x => x.Name);
            _activityInput.WithListBrowser(attributeNames);
            return this;
        }

        public IInputDesignContext WithDefaultValue(object value)
        {
            _activityInput.WithDefaultValue(value);
            return this;
        }

        private List<AttributeInfo> GetAttributes()
        {
            // Without both a namespace and a class, this returns an empty list. Because the lazy
            // caches that empty result, the attribute browser then stays empty for this instance.
            if (string.IsNullOrEmpty(NamespaceName) || string.IsNullOrEmpty(ClassId))
            {
                return new List<AttributeInfo>();
            }

            var classInfo = new ClassInfo(NamespaceName, ClassId);
            return _atriumClient.GetAttributeList(classInfo).ToList();
        }
    }
}
